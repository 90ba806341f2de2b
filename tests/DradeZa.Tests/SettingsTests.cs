/*
 * These tests write each Settings property and read it back, including the derived
 * ServerInitialized, NeedCredentials and PrintersStr. They also check the 300000 timeout fallback
 * for a bad or missing value under HKCU SOFTWARE\KT.
 */
using Microsoft.Win32;
using Xunit;

namespace DradeZa.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void EverySettingComesBackAsStored()
        {
            Settings.Server = "10.1.2.3";
            Settings.Port = "8080";
            Settings.UserId = "комірник";
            Settings.Password = "p@ss";
            Settings.SaveLogin = false;
            Settings.SavePassword = true;
            Settings.HttpRequestTimeout = 1500;
            Settings.Printers = new[] { @"\\srv\p", "Zebra" };
            Settings.DefaultPrinter = "Zebra";
            Settings.SelectedPrinter = @"\\srv\p";
            Settings.EW_ScanWithAdd = true;

            Assert.Equal("10.1.2.3", Settings.Server);
            Assert.True(Settings.ServerInitialized);
            Assert.Equal("8080", Settings.Port);
            Assert.Equal("комірник", Settings.UserId);
            Assert.Equal("p@ss", Settings.Password);
            Assert.False(Settings.NeedCredentials);
            Assert.False(Settings.SaveLogin);
            Assert.True(Settings.SavePassword);
            Assert.Equal(1500, Settings.HttpRequestTimeout);
            Assert.Equal(new[] { @"\\srv\p", "Zebra" }, Settings.Printers);
            // PrintersStr keeps the backslashes of "\\srv\p" unescaped inside the JSON array text.
            Assert.Equal("[\"\\\\srv\\p\",\"Zebra\"]", Settings.PrintersStr);
            Assert.Equal("Zebra", Settings.DefaultPrinter);
            Assert.Equal(@"\\srv\p", Settings.SelectedPrinter);
            Assert.True(Settings.EW_ScanWithAdd);

            Settings.Password = "";
            // An empty password makes NeedCredentials true.
            Assert.True(Settings.NeedCredentials);
            Settings.Printers = new string[0];
            Assert.Empty(Settings.Printers);
            Settings.Server = "127.0.0.1";
        }

        [Fact]
        public void TimeoutFallsBackWhereAbsentOrNotANumber()
        {
            using (var key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\KT"))
            {
                // A value that does not parse as a number, such as "soon", gives the same 300000
                // as a deleted value.
                key.SetValue("HttpRequestTimeout", "soon");
                Assert.Equal(300000, Settings.HttpRequestTimeout);
                key.DeleteValue("HttpRequestTimeout");
                Assert.Equal(300000, Settings.HttpRequestTimeout);
            }
        }
    }
}
