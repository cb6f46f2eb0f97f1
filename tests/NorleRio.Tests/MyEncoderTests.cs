using NorleRio;
using Xunit;

namespace NorleRio.Tests
{
    public class MyEncoderTests
    {
        [Fact]
        public void DecryptReversesEncryptAndAWrongPasswordGivesInputBack()
        {
            string secret = myEncoder.Encrypt("pa;ss word");
            Assert.NotEqual("pa;ss word", secret);
            Assert.Equal("pa;ss word", myEncoder.Decrypt(secret));
            Assert.Equal("pa;ss word", myEncoder.Decrypt(myEncoder.Encrypt("pa;ss word", "other"), "other"));
            Assert.Equal(secret, myEncoder.Decrypt(secret, "wrong password"));
        }
    }
}
