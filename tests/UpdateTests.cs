using System.Collections.Generic;
using System.IO;
using Xunit;
using static PostInstall.Tests.Wizard;

namespace PostInstall.Tests
{
    /// <summary>
    /// The whole switch over USB: tick 1 sends, the printer restarts (devices.txt is rewritten),
    /// tick 31 updates the installed printer and tick 32 reports. The PnP ID lists come from
    /// App.config.
    /// </summary>
    public class UpdateTests
    {
        private static List<string> Switch(ChangeLanguage page, string machine, string devicesAfterRestart)
        {
            return CloseForms(() =>
            {
                Tick(page, 1);
                File.WriteAllText(Path.Combine(machine, "devices.txt"), devicesAfterRestart);
                Tick(page, 31);
            });
        }

        [Fact]
        public void NewPortWithNoPrinterGetsTheOldPrinterByWayOfATempOne()
        {
            string machine = Machine("PX4 IPL\tUSB001\tFalse\tPX4\n", "USB001\tUSBPRINT\\IntermecPX4iIPL\n");
            Printer("PX4 IPL", "USB001", "IPL");

            var seen = Switch(new ChangeLanguage(), machine, "USB002\tUSBPRINT\\IntermecPX4iDP\n");

            Assert.StartsWith("FinishPage: ", Assert.Single(seen));
            Assert.Equal("PX4 IPL\tUSB002\tFalse\tPX4\n", File.ReadAllText(Path.Combine(machine, "printers.txt")).Replace("\r", ""));
            Assert.Equal("FP", Globals.PrinterLanguage);
            Assert.Equal("<STX><ESC>.x,setlanguage DP<ETX>\r\n<STX><ESC>.x,reboot<ETX>\r\n", File.ReadAllText(Path.Combine(machine, "USB001")));

            // The temp printer is not installed (an offline one left over holds its name): the old
            // printer stays, and the error is shown.
            string printers = "PX4 IPL\tUSB001\tFalse\tPX4\nPX4 (temp)\tUSB009\tTrue\tPX4\n";
            machine = Machine(printers, "USB001\tUSBPRINT\\IntermecPX4iIPL\n");
            Printer("PX4 IPL", "USB001", "IPL");

            seen = Switch(new ChangeLanguage(), machine, "USB002\tUSBPRINT\\IntermecPX4iDP\n");

            Assert.Contains(Text("MsgBox_Message_UpdateDriverError"), seen[0]);
            Assert.Equal(printers, File.ReadAllText(Path.Combine(machine, "printers.txt")).Replace("\r", ""));
            Assert.Equal("IPL", Globals.PrinterLanguage);
        }

        [Theory]
        // One online copy on the new port (an offline one beside it is passed over).
        [InlineData("PX4 (Copy 1)\tUSB002\tTrue\tPX4\nPX4 (Copy 2)\tUSB002\tFalse\tPX4\n", "USB002\tUSBPRINT\\IntermecPX4iDP\n",
            "PX4 (Copy 1)\tUSB002\tTrue\tPX4\nPX4 IPL\tUSB002\tFalse\tPX4\n")]
        // Several: the highest "(Copy N)" takes the name.
        [InlineData("PX4 (Copy 2)\tUSB002\tFalse\tPX4\nPX4 (Copy 10)\tUSB003\tFalse\tPX4\n", "USB002\tUSBPRINT\\IntermecPX4iDP\nUSB003\tUSBPRINT\\IntermecPX4iDP\n",
            "PX4 (Copy 2)\tUSB002\tFalse\tPX4\nPX4 IPL\tUSB003\tFalse\tPX4\n")]
        public void InstalledCopyTakesTheOldName(string copies, string devices, string printers)
        {
            string machine = Machine("PX4 IPL\tUSB001\tFalse\tPX4\n" + copies);
            Printer("PX4 IPL", "USB001", "IPL");

            var seen = Switch(new ChangeLanguage(), machine, devices);

            Assert.StartsWith("FinishPage: ", Assert.Single(seen));
            Assert.Equal(printers, File.ReadAllText(Path.Combine(machine, "printers.txt")).Replace("\r", ""));
            Assert.Equal("FP", Globals.PrinterLanguage);
        }

        [Fact]
        public void NoDeviceLosesTheConnectionAndNoPartnerFailsTheSwitch()
        {
            string machine = Machine("PX4 ESim\tUSB001\tFalse\tPX4\n");
            Printer("PX4 ESim", "USB001", "ESim", "IntermecPX4iESim");

            var seen = Switch(new ChangeLanguage(), machine, "");

            Assert.Contains(Text("MsgBox_Message_PrinterLostConnection"), Assert.Single(seen));

            // The DP partner of another printer, and this printer still in ESim.
            ChangeLanguage page = new ChangeLanguage();
            seen = Switch(page, machine, "USB002\tUSBPRINT\\HoneywellPM43DP\nUSB003\tUSBPRINT\\IntermecPX4iESim\n");

            Assert.Contains(Text("MsgBox_Message_SwitchCommandLanguageFailed"), Assert.Single(seen));
            Assert.True(Field<System.Windows.Forms.Button>(page, "btnBack").Enabled);
            Assert.Equal("PX4 ESim\tUSB001\tFalse\tPX4\n", File.ReadAllText(Path.Combine(machine, "printers.txt")));
            Assert.Equal("ESim", Globals.PrinterLanguage);
        }
    }
}
