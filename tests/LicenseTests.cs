/*
 * Exercises FileCipher. ReadLicense must refuse both a missing license file and one holding the
 * bare UUID as plain text. FileDecrypt must return the encrypted text, then report a corrupted
 * file and leave no output.
 */
using System.IO;
using CytoDetectViewer.common;
using CytoDetectViewer.core.util;
using Xunit;

namespace CytoDetectViewer.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void ReadLicenseRefusesMissingAndForeignFiles()
        {
            const string uuid = "0123456789abcdef0123456789abcdef";
            string licenseFile = Path.Combine(Globals.AppLicenseFolder, "License");
            File.Delete(licenseFile);
            Assert.False(FileCipher.ReadLicense(uuid));

            Directory.CreateDirectory(Globals.AppLicenseFolder);
            // The UUID is written unencrypted, and ReadLicense is expected to reject it.
            File.WriteAllText(licenseFile, uuid);
            try
            {
                Assert.False(FileCipher.ReadLicense(uuid));
            }
            finally
            {
                File.Delete(licenseFile);
            }
        }

        [Fact]
        public void DecryptToFileReportsACorruptFile()
        {
            string plain = Path.GetTempFileName();
            string cipher = Path.GetTempFileName();
            // GetTempFileName creates this file, so the final Exists check shows that the failing
            // FileDecrypt removed it.
            string output = Path.GetTempFileName();
            File.WriteAllText(plain, "request");
            FileCipher.FileEncrypt(plain, cipher, "password");
            Assert.True(FileCipher.FileDecrypt(cipher, output, "password"));
            Assert.Equal("request", File.ReadAllText(output));

            // Content this short is one cipher block, so a changed last IV byte spoils its padding.
            byte[] bytes = File.ReadAllBytes(cipher);
            bytes[31] ^= 0xFF;
            File.WriteAllBytes(cipher, bytes);
            Assert.False(FileCipher.FileDecrypt(cipher, output, "password"));
            Assert.False(File.Exists(output));
        }
    }
}
