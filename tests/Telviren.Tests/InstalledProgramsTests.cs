using System;
using Microsoft.Win32;
using Telviren.SDK.Utils.InstalledPrograms;
using Xunit;

namespace Telviren.Tests
{
    public class InstalledProgramsTests
    {
        [Fact]
        public void FindsAnInstallRegisteredUnderTheUninstallKey()
        {
            var keyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TelvirenTest-" + Guid.NewGuid();
            var name = "Hugin 2019.2.0 " + Guid.NewGuid();
            using (var key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                key.SetValue("DisplayName", name);
                key.SetValue("InstallLocation", @"C:\Program Files\Hugin\");
            }
            try
            {
                var programs = InstalledPrograms.Instance();
                Assert.Contains(name, programs.Search("hUGIN"));
                Assert.Equal(@"C:\Program Files\Hugin\", programs.InstallDir(name));
                Assert.Equal("", programs.InstallDir("Hugin"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyName);
            }
            Assert.DoesNotContain(name, InstalledPrograms.Instance().Search("Hugin"));
        }
    }
}
