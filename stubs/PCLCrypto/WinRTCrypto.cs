// Stand-in for the PCLCrypto package, which is not served here: the providers CommonMethods
// opens, handing the work on to System.Security.Cryptography.
using System.Security.Cryptography;

namespace PCLCrypto
{
    /// <summary>
    /// Only these members of PCLCrypto's SymmetricAlgorithm and HashAlgorithm enums exist here; the
    /// package offers many more algorithms.
    /// </summary>
    public enum SymmetricAlgorithm { AesCbcPkcs7 }

    public enum HashAlgorithm { Sha256, Md5 }

    /// <summary>
    /// This stub's key has no members, so its size cannot be read and it cannot be exported, both
    /// of which PCLCrypto's ICryptographicKey allows.
    /// </summary>
    public interface ICryptographicKey
    {
    }

    public interface IHashAlgorithmProvider
    {
        byte[] HashData(byte[] data);
    }

    public static class WinRTCrypto
    {
        public static SymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new SymmetricKeyAlgorithmProviderFactory();
        public static CryptographicEngine CryptographicEngine { get; } = new CryptographicEngine();
        public static HashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new HashAlgorithmProviderFactory();
    }

    public class SymmetricKeyAlgorithmProviderFactory
    {
        public SymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => new SymmetricKeyAlgorithmProvider();
    }

    public class SymmetricKeyAlgorithmProvider
    {
        public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new AesKey { Material = keyMaterial };
    }

    class AesKey : ICryptographicKey
    {
        public byte[] Material;
    }

    public class CryptographicEngine
    {
        /// <summary>AES in CBC mode with PKCS#7 padding; a null iv is all zeros.</summary>
        public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = ((AesKey)key).Material;
                aes.IV = iv ?? new byte[aes.BlockSize / 8];
                using (var encryptor = aes.CreateEncryptor())
                {
                    return encryptor.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }
    }

    public class HashAlgorithmProviderFactory
    {
        public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm) => new HashAlgorithmProvider(algorithm);
    }

    class HashAlgorithmProvider : IHashAlgorithmProvider
    {
        readonly HashAlgorithm algorithm;

        public HashAlgorithmProvider(HashAlgorithm algorithm)
        {
            this.algorithm = algorithm;
        }

        public byte[] HashData(byte[] data)
        {
            using (System.Security.Cryptography.HashAlgorithm hash = algorithm == HashAlgorithm.Md5 ? (System.Security.Cryptography.HashAlgorithm)MD5.Create() : SHA256.Create())
            {
                return hash.ComputeHash(data);
            }
        }
    }
}
