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
    }
}
