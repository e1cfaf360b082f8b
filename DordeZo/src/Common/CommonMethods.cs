/*
 * Static helpers that do separate jobs: copying strings to raw UTF-16 bytes and back, warning when
 * there is no network, checking for digit-only text, AES encryption to Base64, SHA-256 and MD5 hex
 * digests, and random letter strings. The hash helpers all print each byte as two uppercase hex
 * digits. No method keeps state or depends on another.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Plugin.Connectivity;
using System.Linq;
using System.Security.Cryptography;
using PCLCrypto;

namespace DordeZo.Common
{
    class CommonMethods
    {
        /// <summary>
        /// Copies the UTF-16 code units as is, two bytes per char, so "AB" yields 4 bytes;
        /// BytesToString reverses it.
        /// </summary>
        public static byte[] StringToBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }
        public static string BytesToString(byte[] bytes)
        {
            // With an odd byte count the char array holds one byte fewer than BlockCopy copies, so
            // the copy throws.
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        /// <summary>
        /// Only shows an alert when the device is offline; DisplayAlert is not awaited, so the
        /// method returns before the user closes it.
        /// </summary>
        public static void IsConnected(ContentPage page)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                page.DisplayAlert("Error", "Please check your internet connection.", "OK");
            }
        }
        public static bool IsNumeric(string value)
        {
            // .NET's \d also matches non-ASCII Unicode digits; an empty string returns false, and
            // a null value makes Regex.IsMatch throw.
            return Regex.IsMatch(value, @"^\d+$");
        }
        /// <summary>
        /// The key text is turned into UTF-8 bytes, and the AES-CBC result with PKCS7 padding is
        /// returned as Base64.
        /// </summary>
        public static string EncryptToAES(string str)
        {
            String sKey = "YOUR_AES_KEY_16B";
            byte[] sKeyBytes = Encoding.UTF8.GetBytes(sKey);
            var csp = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.SymmetricAlgorithm.AesCbcPkcs7);
            var cspsk = csp.CreateSymmetricKey(sKeyBytes);

            byte[] bytesEncrypted2 = WinRTCrypto.CryptographicEngine.Encrypt(cspsk, Encoding.UTF8.GetBytes(str), null);
            var encoded2 = Convert.ToBase64String(bytesEncrypted2);
            return encoded2;
        }
        /// <summary>
        /// A SHA-256 digest is 32 bytes, so the result is 64 hex characters.
        /// </summary>
        public static string CalculateSha256Hash(String input)
        {
            IHashAlgorithmProvider objHashProvider = WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(PCLCrypto.HashAlgorithm.Sha256);
            byte[] inputByte = Encoding.UTF8.GetBytes(input);
            byte[] result = objHashProvider.HashData(inputByte);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                sb.Append(result[i].ToString("X2"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// The salt goes before the input: salt "ab" with input "12" hashes "ab12". The result is
        /// 32 hex characters.
        /// </summary>
        public static string CalculateMD5Hash(String input, String salt)
        {
            IHashAlgorithmProvider objHashProvider = WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(PCLCrypto.HashAlgorithm.Md5);
            string inputsalt = salt + input;
            byte[] inputByte = Encoding.UTF8.GetBytes(inputsalt);
            byte[] result = objHashProvider.HashData(inputByte);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                sb.Append(result[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// ASCII encoding turns each non-ASCII character into '?', so for such input the digest
        /// differs from CalculateMD5Hash with an empty salt.
        /// </summary>
        public static string ConvertMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hash = md5.ComputeHash(inputBytes);
                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Each character takes four random bytes as a uint, mod 26, plus 65, giving 'A' to 'Z'; a
        /// value of 27 gives 1, so 'B'. A size of zero or less returns an empty string.
        /// </summary>
        public static String RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();
            char ch;
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < size; i++)
                {
                    random.GetBytes(buffer);
                    ch = Convert.ToChar(65 + (int)(BitConverter.ToUInt32(buffer, 0) % 26));
                    builder.Append(ch);
                }
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }
    }
}
