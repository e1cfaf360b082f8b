/*
 * Checks that the app's MD5 and SHA-256 helpers return uppercase hex, and that CalculateMD5Hash
 * hashes its second argument followed by its first.
 */
using DordeZo.Common;
using Xunit;

namespace DordeZo.Tests
{
    public class CommonMethodsTests
    {
        [Fact]
        public void HashesAreUppercaseHex()
        {
            Assert.Equal("5F9706BFAF87B74CDA08AE7B830DC6D0", CommonMethods.ConvertMD5("password"));
            Assert.Equal("5F9706BFAF87B74CDA08AE7B830DC6D0", CommonMethods.CalculateMD5Hash("word", "pass"));
            Assert.Equal("5E8DDF12003E1C1FC108FB4E290AF17B4E8CD79624D726B1235E18835931F661", CommonMethods.CalculateSha256Hash("password"));
        }
    }
}
