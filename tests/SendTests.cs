/*
 * Runs the wizard pages and the USB port against a machine folder. Each test passes Machine lines
 * in the printers.txt layout and sets the printer with Printer. It then calls a page's handlers or
 * timer ticks and checks which forms appeared, what reached the port files and the state of the
 * page's controls. The assertions expect each text from CloseForms to start with the form's class
 * and title, with control texts following after " | ".
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static PostInstall.Tests.Wizard;

namespace PostInstall.Tests
{
    public class SendTests
    {
        [Fact]
        public void StartOpensThePageWithItsTexts()
        {
            // An empty printer list is enough here, since starting the program only opens the
            // first page.
            Machine("");

            // Program is internal and Main private, so the test reaches Main by reflection. The
            // five arguments are NAME, PORT, LANGUAGE, MODEL and PNPID, in that order.
            var seen = CloseForms(() => Call(typeof(ChangeLanguage).Assembly.GetType("PostInstall.Program"), "Main",
                (object)new[] { "PX4 IPL", "COM1", "IPL", "PX4", "IntermecPX4iIPL" }));

            Assert.Equal(new[] { "PX4 IPL", "COM1", "IPL", "PX4", "IntermecPX4iIPL" },
                new[] { Globals.PrinterName, Globals.PrinterPort, Globals.PrinterLanguage, Globals.PrinterModel, Globals.PrinterPnPID });
            // Exactly one form appears, because Main runs ChangeLanguage and nothing else.
            string page = Assert.Single(seen);
            Assert.StartsWith("ChangeLanguage: " + Text("Dialog_Title_PostSetupTasks"), page);
            foreach (string key in new[] { "Dialog_Title_ChangeLanguage1", "Dialog_Title_ChangeLanguage2", "Dialog_Label_ChangeLanguage",
                "Dialog_Label_WaitRestart", "Dialog_Button_Back", "Dialog_Button_Next", "Dialog_Button_Cancel" })
            {
                // IsType<string> fails the test if a resource key is missing, since GetString then
                // returns null.
                Assert.Contains(" | " + Assert.IsType<string>(Text(key)), page);
            }
            // Not Windows XP: no extra instruction.
            Assert.DoesNotContain(Text("Dialog_Label_Instruction"), page);
        }

        [Theory]
        [InlineData("USB001", "IPL", "<STX><ESC>.x,setlanguage DP<ETX>\r\n<STX><ESC>.x,reboot<ETX>\r\n")]
        [InlineData("USB001", "ESim", "run \"setlanguage DP\"\r\nrun \"reboot\"\r\n")]
        [InlineData("LPT1:", "IPL", "<STX><ESC>.x,setlanguage DP<ETX>\r\n<STX><ESC>.x,reboot<ETX>\r\n")]
        [InlineData("LPT1:", "ESim", "run \"setlanguage DP\"\r\nrun \"reboot\"\r\n")]
        public void FirstTickSendsTheChangeThenTheReboot(string port, string language, string sent)
        {
            // Lists one online printer, PX4, on the port under test.
            string machine = Machine("PX4\t" + port + "\tFalse\tPX4\n");
            // ParallelPort opens with OPEN_EXISTING, so LPT1 must exist before the tick. The USB
            // cases leave this file unused.
            File.WriteAllText(Path.Combine(machine, "LPT1"), "");
            Printer("PX4", port, language);

            var seen = CloseForms(() => Tick(new ChangeLanguage(), 1));

            // When both sends succeed, the first tick opens no form.
            Assert.Empty(seen);
            // The file name drops the colon, so "LPT1:" is checked in LPT1. Both commands land in
            // one file, the language change first and then the reboot, each in the chosen
            // language's syntax.
            Assert.Equal(sent, File.ReadAllText(Path.Combine(machine, port.Replace(":", ""))));
        }

        [Fact]
        public void SendErrorShowsABoxStopsTheBarAndEnablesBack()
        {
            Machine("PX4\tUSB001\tFalse\tPX4\n");
            // The page's printer, Unknown, differs from the only listed printer, PX4, and the test
            // expects the first tick's send to fail.
            Printer("Unknown", "USB001", "IPL");
            ChangeLanguage page = new ChangeLanguage();
            // The page is never shown, so its Load handler is called by hand.
            Call(page, "ChangeLanguage_Load", null, EventArgs.Empty);

            var seen = CloseForms(() => Tick(page, 1));

            // The box's title and the start of its message both use the General_String_Error text,
            // and the failure's detail follows the ": ".
            Assert.StartsWith("CustomMessageBox1: " + Text("General_String_Error"), Assert.Single(seen));
            Assert.Contains(" | " + Text("General_String_Error") + ": ", seen[0]);
            // After the failure the timer is stopped, Back works again and the bar shows 2.
            Assert.False(Field<Timer>(page, "timerProgress").Enabled);
            Assert.True(Field<Button>(page, "btnBack").Enabled);
            Assert.Equal(2, Field<ProgressBar>(page, "proBarReboot").Value);
        }

        [Fact]
        public void UsbPortWaitsForAnAnswerThatMatches()
        {
            string machine = Machine("PX4\tUSB001\tFalse\tPX4\n");
            // Short receive timeouts keep the failing send below to about 300 ms.
            USBPort port = new USBPort { SendTimeout = 1000, ReceiveStartTimeout = 300, ReceiveIntervalTimeout = 300 };
            port.Open("PX4");

            // The reply "Ok\r\n" matches "^Ok" at its start, so Send returns, and the answer file
            // is gone afterward because the read consumed it.
            File.WriteAllText(Path.Combine(machine, "USB001.answer"), "Ok\r\n");
            port.ResponsePattern = "^Ok";
            port.Send("a");
            Assert.False(File.Exists(Path.Combine(machine, "USB001.answer")));

            File.WriteAllText(Path.Combine(machine, "USB001.answer"), "Error\r\n");
            // "Error\r\n" never matches "^Ok", so the 300 ms interval timeout runs out after its
            // last chunk and Send throws.
            Assert.Throws<TimeoutException>(() => port.Send("b"));
            port.Close();
            // Both commands were written in order, without framing, including the failed one,
            // because the write finishes before the answer is awaited.
            Assert.Equal("ab", File.ReadAllText(Path.Combine(machine, "USB001")));
        }

        [Fact]
        public void SwitchThatSucceededOpensFinishPageAtTick32()
        {
            Machine("");
            Printer("PX4", "COM1", "IPL");
            ChangeLanguage page = new ChangeLanguage();

            // Thirty-one ticks open nothing. The 32nd opens FinishPage as the only form, fills the
            // bar to 100 and disposes this page.
            var seen = CloseForms(() => Tick(page, 31));
            Assert.Empty(seen);
            seen = CloseForms(() => Tick(page, 1));

            Assert.StartsWith("FinishPage: " + Text("Dialog_Title_PostSetupTasks"), Assert.Single(seen));
            Assert.Contains(Text("Dialog_Button_Finish"), seen[0]);
            Assert.Equal(100, Field<ProgressBar>(page, "proBarReboot").Value);
            Assert.True(page.IsDisposed);
        }

        [Fact]
        public void BackOpensPrinterOptionsAndCancelCloses()
        {
            Machine("");
            Printer("PX4", "COM1", "IPL");
            ChangeLanguage page = new ChangeLanguage();

            // Back opens PrinterOptions as the only form and disposes this page.
            var seen = CloseForms(() => Call(page, "btnBack_Click", null, EventArgs.Empty));

            Assert.StartsWith("PrinterOptions: " + Text("Dialog_Title_PostSetupTasks"), Assert.Single(seen));
            Assert.Contains(Text("Dialog_Label_PrinterOptions"), seen[0]);
            Assert.True(page.IsDisposed);

            page = new ChangeLanguage();
            page.Show();
            // Closing a form that was shown modelessly disposes it, which is why the page is shown
            // first.
            Call(page, "btnCancel_Click", null, EventArgs.Empty);
            Assert.True(page.IsDisposed);
        }
    }
}
