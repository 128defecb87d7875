/*
 * Runs the installer's Install with an AUTH parameter and checks what it leaves. It expects a
 * machine ID in the registry that is written once and kept on a second install, and the agreement
 * marker file under the user's application data. AUTH "3" is expected to raise an
 * InstallException.
 */
using System;
using System.Collections;
using InstallContext = System.Configuration.Install.InstallContext;
using InstallException = System.Configuration.Install.InstallException;
using System.IO;
using System.Text.RegularExpressions;
using CytoDetectViewer.installer;
using Microsoft.Win32;
using Xunit;

namespace CytoDetectViewer.Tests
{
    public class InstallerTests
    {
        private static void Install(string auth)
        {
            var installer = new Installer();
            installer.Context = new InstallContext();
            // Install gets AUTH through Context.Parameters; the fresh InstallContext holds nothing
            // else.
            installer.Context.Parameters["AUTH"] = auth;
            installer.Install(new Hashtable());
        }

        private static string MachineId()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Installer.REGISTRY_KEY_NAME))
            {
                return (string)key.GetValue(Installer.REGISTY_KEY);
            }
        }

        [Fact]
        public void InstallWritesOneMachineIdAndTheAgreeMarker()
        {
            Install("1");
            string id = MachineId();
            Install("1");

            // The ID must be 32 lowercase hex digits and must survive the second Install
            // unchanged.
            Assert.Matches(new Regex("^[0-9a-f]{32}$"), id);
            Assert.Equal(id, MachineId());
            Assert.True(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Installer.InstallInfo, Installer.AgreeFile)));
            Assert.Throws<InstallException>(() => Install("3"));
        }
    }
}
