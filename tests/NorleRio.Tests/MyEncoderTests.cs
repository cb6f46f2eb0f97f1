/*
 * Checks that Decrypt undoes Encrypt under the default and an explicit password, that a wrong
 * password throws a CryptographicException, that plain text passed to Decrypt throws a
 * FormatException, and that a null third argument to Encrypt throws an ArgumentException.
 */
using System;
using System.Security.Cryptography;
using NorleRio;
using Xunit;

namespace NorleRio.Tests
{
    public class MyEncoderTests
    {
        [Fact]
        public void DecryptReversesEncryptAndFailuresThrow()
        {
            string secret = myEncoder.Encrypt("pa;ss word");
            Assert.NotEqual("pa;ss word", secret);
            Assert.Equal("pa;ss word", myEncoder.Decrypt(secret));
            Assert.Equal("pa;ss word", myEncoder.Decrypt(myEncoder.Encrypt("pa;ss word", "other"), "other"));
            Assert.ThrowsAny<CryptographicException>(() => myEncoder.Decrypt(secret, "wrong password"));
            Assert.Throws<FormatException>(() => myEncoder.Decrypt("pa;ss word"));
            Assert.ThrowsAny<ArgumentException>(() => myEncoder.Encrypt("pa;ss word", "other", null));
        }
    }
}
