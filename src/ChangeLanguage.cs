/*
 * Switches a connected printer's command language and then makes the Windows printer entries match
 * the device the printer comes back as. On load the form localizes its text and starts a 3-second
 * timer. The first tick sends a language-change command and a reboot command over USB or a
 * parallel port. Later ticks only move the progress bar, until the tick at REBOOT_TIME_COUNT calls
 * UpdateDriver. UpdateDriver lists present USBPRINT devices through SetupAPI and keeps the USB
 * ports whose hardware ID pairs with the current printer's PnP ID, then uses WMI and a helper
 * executable to install, remove and rename printers so one carries Globals.PrinterName. It reports
 * through the printerConnected, switchCommandLanguage and updateDriverComplete fields, which the
 * next tick reads to either enable Next, moving on to the finish page, or offer Back.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Management;
using System.Threading;
using System.Diagnostics;

namespace PostInstall
{
    public partial class ChangeLanguage : Form
    {
        /// <summary>
        /// Timeouts are kept as text and parsed with int.Parse each time ChangePrinterLanguage
        /// opens the USB port; a non-numeric value would throw there and be reported by that
        /// method's catch block.
        /// </summary>
        private static string SEND_TIME_OUT = "8000";
        private static string RECEIVE_START_TIME_OUT = "5000";
        private static string RECEIVE_INTERVAL_TIME_OUT = "5000";

        /// <summary>
        /// ChangePrinterLanguage sends this pair in order, the language change first and the reboot
        /// second, as plain text ending in CR LF, over whichever port is in use.
        /// </summary>
        private static string IPL_COMMAND_CHANGE_LANGUAGE = "<STX><ESC>.x,setlanguage DP<ETX>\r\n";
        private static string IPL_COMMAND_REBOOT = "<STX><ESC>.x,reboot<ETX>\r\n";

        /// <summary>
        /// Same pair for printers whose current language is ESim; unlike the IPL pair, these
        /// strings carry no bracketed control tokens.
        /// </summary>
        private static string ESIM_COMMAND_CHANGE_LANGUAGE = "run \"setlanguage DP\"\r\n";
        private static string ESIM_COMMAND_REBOOT = "run \"reboot\"\r\n";

        /// <summary>
        /// UpdateDriver combines DIGCF_ALLCLASSES with DIGCF_PRESENT, so it lists devices of any
        /// setup class under the USBPRINT enumerator, but only those attached now.
        /// </summary>
        private const uint DIGCF_PRESENT = 0x02;
        private const uint DIGCF_DEVICEINTERFACE = 0x00000010;
        private const uint DIGCF_ALLCLASSES = 0x00000004;

        /// <summary>
        /// Property codes for SetupDiGetDeviceRegistryProperty; GetDevicePNPID asks for
        /// SPDRP_HARDWAREID.
        /// </summary>
        private const uint SPDRP_DEVICEDESC = 0x00000000;
        private const uint SPDRP_HARDWAREID = 0x00000001;
        private const uint SPDRP_MFG = 0x0000000B;

        /// <summary>
        /// Arguments for SetupDiOpenDevRegKey in GetDevicePortName: the device's hardware key in
        /// the global profile, opened only for reading values.
        /// </summary>
        private const uint DICS_FLAG_GLOBAL = 0x00000001;
        private const uint DIREG_DEV = 0x00000001;
        private const uint KEY_QUERY_VALUE = 0x0001;

        /// <summary>
        /// Frees the set built by SetupDiGetClassDevs; UpdateDriver calls it in a finally block, so
        /// the set is released even when reading a device throws.
        /// </summary>
        [DllImport("setupapi.dll")]
        static extern int SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        /// <summary>
        /// Fills deviceInfoData for the device at MemberIndex and returns false past the last
        /// device, which is how UpdateDriver's loop ends.
        /// </summary>
        [DllImport("setupapi.dll")]
        static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, int MemberIndex, ref SP_DEVINFO_DATA DeviceInterfaceData);

        /// <summary>
        /// Reads one device property into a StringBuilder whose size the caller passes;
        /// requiredSize reports how much space the property needs.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint property, out UInt32 propertyRegDataType, System.Text.StringBuilder propertyBuffer, uint propertyBufferSize, out UInt32 requiredSize);

        /// <summary>
        /// Builds the device set that UpdateDriver walks; ClassGuid is an IntPtr, so IntPtr.Zero
        /// can stand for no class filter.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        static extern IntPtr SetupDiGetClassDevs(IntPtr ClassGuid, string Enumerator, IntPtr hParent, uint nFlags);

        [DllImport("Setupapi", SetLastError = true, CharSet = CharSet.Auto)]
        static extern IntPtr SetupDiOpenDevRegKey(IntPtr hDeviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint scope, uint hwProfile, uint parameterRegistryValueKind, uint samDesired);

        /// <summary>
        /// Reads a registry value into a StringBuilder; lpcbData goes in as the buffer size and
        /// comes back as the size of the data read.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, System.Text.StringBuilder lpData, ref uint lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegCloseKey(IntPtr hKey);

        [DllImport("kernel32.dll")]
        static extern int GetLastError();

        /// <summary>
        /// Only on version 5.1, which Windows XP reports, does the Load handler show the extra
        /// instruction label.
        /// </summary>
        private const int WINDOWSXP_MAJORVERSION_NUMBER = 5;
        private const int WINDOWSXP_MINORVERSION_NUMBER = 1;

        /// <summary>
        /// Tick number at which UpdateDriver runs. With the 3000 ms interval set in the Load
        /// handler, the send happens on tick 1, and tick 31 comes 30 intervals, about 90 s, later.
        /// The bar then reads 31 × 2 = 62.
        /// </summary>
        private static int REBOOT_TIME_COUNT = 31;

        /// <summary>
        /// Port name and hardware ID read for one enumerated USB printer device.
        /// </summary>
        public struct DeviceInfo
        {
            public string portName;
            public string pnpID;
        }

        /// <summary>
        /// Managed layout of SetupAPI's SP_DEVINFO_DATA. Reserved is pointer-sized, so the struct's
        /// size differs between 32- and 64-bit processes. UpdateDriver therefore sets cbSize from
        /// Marshal.SizeOf at run time before each enumeration call.
        /// </summary>
        private struct SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public UIntPtr Reserved;
        }

        /// <summary>
        /// Created once with the form and reused by each send; the catch block in
        /// ChangePrinterLanguage closes it whatever port type was used.
        /// </summary>
        USBPort usbPort = new USBPort();
        /// <summary>
        /// Stays true unless UpdateDriver finds USB printer devices but none pairs with the current
        /// printer; false makes the final tick report that the switch failed and enable Back.
        /// </summary>
        private bool switchCommandLanguage = true;
        /// <summary>
        /// Cleared only when the USBPRINT enumeration returns no devices at all; the final tick
        /// then shows a lost-connection message and leaves Back disabled.
        /// </summary>
        private bool printerConnected = true;
        /// <summary>
        /// Set at the end of UpdateDriver, even when its printer changes failed and were reported
        /// there; the tick after that stops the timer and reads the two flags above.
        /// </summary>
        private bool updateDriverComplete;
        /// <summary>
        /// Tick counter starting at 1; each tick moves it forward once, and the bar shows counter ×
        /// 2 percent.
        /// </summary>
        private int counter = 1;

        /// <summary>
        /// Built and opened in ChangePrinterLanguage for LPT ports only; it stays null otherwise,
        /// which the catch block checks.
        /// </summary>
        private ParallelPort parallelPort;

        #region Constructor
        public ChangeLanguage()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Nothing is sent to the printer on load; the first send waits for the first timer tick,
        /// one interval after the form loads.
        /// </summary>
        private void ChangeLanguage_Load(object sender, EventArgs e)
        {
            lblTitle1.Text = AppLocalization.Globals.GetString("Dialog_Title_ChangeLanguage1");
            lblTitle2.Text = AppLocalization.Globals.GetString("Dialog_Title_ChangeLanguage2");
            lblInfo1.Text = AppLocalization.Globals.GetString("Dialog_Label_ChangeLanguage");
            lblInfo2.Text = AppLocalization.Globals.GetString("Dialog_Label_WaitRestart");
            btnBack.Text = AppLocalization.Globals.GetString("Dialog_Button_Back");
            btnNext.Text = AppLocalization.Globals.GetString("Dialog_Button_Next");
            btnCancel.Text = AppLocalization.Globals.GetString("Dialog_Button_Cancel");
            this.Text = AppLocalization.Globals.GetString("Dialog_Title_PostSetupTasks");

            OperatingSystem osInfo = Environment.OSVersion;
            if (osInfo.Version.Major == WINDOWSXP_MAJORVERSION_NUMBER && osInfo.Version.Minor == WINDOWSXP_MINORVERSION_NUMBER)
            {
                lblInstruction.Visible = true;
                lblInstruction.Text = AppLocalization.Globals.GetString("Dialog_Label_Instruction");
            }

            // This interval sets the pace of the whole page: the wait between the send and
            // UpdateDriver is REBOOT_TIME_COUNT − 1 ticks of this length.
            timerProgress.Interval = 3000;
            timerProgress.Start();
        }

        /// <summary>
        /// Returns false after showing the error if any step throws. A port that starts with
        /// neither USB nor LPT, or a language other than IPL or ESim, sends nothing and still
        /// returns true, so the timer goes on to the reboot wait.
        /// </summary>
        private bool ChangePrinterLanguage()
        {
            try
            {
                // This comparison is case-sensitive, while UpdateDriver upper-cases the port name
                // first.
                if (Globals.PrinterPort.StartsWith("USB"))
                {
                    // The USB port is opened by printer name, not by port name, and the timeouts
                    // are set only after it is open.
                    usbPort.Open(Globals.PrinterName);
                    usbPort.SendTimeout = int.Parse(SEND_TIME_OUT);
                    usbPort.ReceiveStartTimeout = int.Parse(RECEIVE_START_TIME_OUT);
                    usbPort.ReceiveIntervalTimeout = int.Parse(RECEIVE_INTERVAL_TIME_OUT);
                    //Patch for IPL printer to change the language
                    usbPort.ResponsePattern = ".*";
                    if (Globals.PrinterLanguage == "IPL")
                    {
                        usbPort.Send(IPL_COMMAND_CHANGE_LANGUAGE);
                        // The pattern is set again before the reboot command, so both sends use
                        // the same pattern.
                        usbPort.ResponsePattern = ".*";
                        usbPort.Send(IPL_COMMAND_REBOOT);
                    }
                    else if (Globals.PrinterLanguage == "ESim")
                    {
                        usbPort.Send(ESIM_COMMAND_CHANGE_LANGUAGE);
                        usbPort.ResponsePattern = ".*";
                        usbPort.Send(ESIM_COMMAND_REBOOT);
                    }
                    Thread.Sleep(500);
                    usbPort.Close();
                }
                else if (Globals.PrinterPort.StartsWith("LPT"))
                {
                    // The colon is stripped, so a port named LPT1: is opened as LPT1.
                    parallelPort = new ParallelPort(Globals.PrinterPort.Replace(":", ""));
                    parallelPort.Open();

                    if (Globals.PrinterLanguage == "IPL")
                    {
                        parallelPort.Send(IPL_COMMAND_CHANGE_LANGUAGE);
                        parallelPort.Send(IPL_COMMAND_REBOOT);
                    }
                    else if (Globals.PrinterLanguage == "ESim")
                    {
                        parallelPort.Send(ESIM_COMMAND_CHANGE_LANGUAGE);
                        parallelPort.Send(ESIM_COMMAND_REBOOT);
                    }
                    
                    Thread.Sleep(500);
                    parallelPort.Close();
                }
            }
            catch (Exception exp)
            {
                // A failed send skips the Close above, so the port is closed here.
                usbPort.Close();
                if (parallelPort != null)
                {
                    parallelPort.Close();
                }
                // The user sees the exception text; returning false makes the first tick stop the
                // timer and enable Back.
                CustomMessageBox1.ShowBox(AppLocalization.Globals.GetString("General_String_Error") + ": " + exp.Message, AppLocalization.Globals.GetString("General_String_Error"),
                    AppLocalization.Globals.GetString("Dialog_Button_OK"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the UI thread from the tick at REBOOT_TIME_COUNT, so the form stays unresponsive
        /// during its sleeps and WMI polls. For USB ports it finds the ports where the rebooted
        /// printer reappeared and moves the existing printer name onto them; for any other port it
        /// only marks completion. Errors in the printer changes are shown here, while errors in
        /// reading devices reach the caller.
        /// </summary>
        private void UpdateDriver()
        {
            #region Detect USBPRINT port regardless of IPL/ESim/DP
            if (Globals.PrinterPort.ToUpper().StartsWith("USB"))
            {
                ArrayList partnerPortList = new ArrayList();

                // Lists every present device under the USBPRINT enumerator, whatever its setup
                // class.
                IntPtr hDeviceInfoSetPorts = SetupDiGetClassDevs(IntPtr.Zero, "USBPRINT", IntPtr.Zero, DIGCF_ALLCLASSES | DIGCF_PRESENT);
                // On failure it returns INVALID_HANDLE_VALUE.
                if (hDeviceInfoSetPorts == new IntPtr(-1))
                {
                    throw new Exception(AppLocalization.Globals.GetString("MsgBox_Message_FailedGetDeviceInfo"));
                }
                try
                {
                    // iPorts is the enumeration index; iAvailablePorts counts the devices actually
                    // returned, so zero after the loop means no USB printer device is attached.
                    int iPorts = 0;
                    int iAvailablePorts = 0;
                    while (true)
                    {
                        SP_DEVINFO_DATA deviceInfoData = new SP_DEVINFO_DATA();
                        deviceInfoData.cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));

                        if (!SetupDiEnumDeviceInfo(hDeviceInfoSetPorts, iPorts, ref deviceInfoData))
                        {
                            if (iAvailablePorts == 0)
                            {
                                printerConnected = false;
                            }
                            break;
                        }
                        iAvailablePorts++;
                        string pnpID = "";
                        DeviceInfo devInfo = new DeviceInfo();
                        devInfo.portName = GetDevicePortName(hDeviceInfoSetPorts, deviceInfoData);
                        devInfo.pnpID = GetDevicePNPID(hDeviceInfoSetPorts, deviceInfoData);

                        // Only devices whose PortName starts with USB are candidates; others are
                        // skipped without error.
                        if (devInfo.portName.ToUpper().StartsWith("USB"))
                        {
                            // The hardware ID must contain one of two vendor markers; when both
                            // appear, the first marker checked wins.
                            if (devInfo.pnpID.Contains("Honeywell") || devInfo.pnpID.Contains("Intermec"))
                            {
                                int i = 0;
                                if( devInfo.pnpID.Contains("Honeywell") )
                                    i = devInfo.pnpID.IndexOf("Honeywell");
                                else if  (devInfo.pnpID.Contains("Intermec") )
                                    i = devInfo.pnpID.IndexOf("Intermec");

                                // Everything before the marker is dropped, so the lists below are
                                // matched against the ID from the vendor name onward.
                                pnpID = devInfo.pnpID.Substring(i);

                                //Check for both IPL 2300 and IPL130
                                if (Globals.PrinterLanguage == "IPL")
                                {
                                    // IPLPnPIDList and DPPnPIDList are used as parallel arrays. A
                                    // device qualifies when the IPL entry at index j equals the
                                    // current printer's PnP ID and the DP entry at the same j
                                    // equals the trimmed device ID. For example, if PrinterPnPID
                                    // equals IPLPnPIDList[2], only a device reporting
                                    // DPPnPIDList[2] adds its port. The IPL list's length bounds
                                    // j.
                                    for (int j = 0; j < Globals.IPLPnPIDList.GetLength(0); j++)
                                    {
                                        if (Globals.IPLPnPIDList[j] == Globals.PrinterPnPID && Globals.DPPnPIDList[j] == pnpID)
                                        {
                                            partnerPortList.Add(devInfo.portName);
                                            break;
                                        }
                                    }
                                }
                                else if (Globals.PrinterLanguage == "ESim")
                                {
                                    //Check for both ESim 2300 and ESim 130
                                    for (int j = 0; j < Globals.ESimPnPIDList.GetLength(0); j++)
                                    {
                                        // Same pairing as above, with ESimPnPIDList in place of
                                        // the IPL list.
                                        if (Globals.ESimPnPIDList[j] == Globals.PrinterPnPID && Globals.DPPnPIDList[j] == pnpID)
                                        {
                                            partnerPortList.Add(devInfo.portName);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        iPorts++;
                    }
                }
                finally
                {
                    SetupDiDestroyDeviceInfoList(hDeviceInfoSetPorts);
                }
                #endregion

                // An empty list means either no devices at all or devices that don't pair with the
                // current printer; printerConnected tells these two cases apart below.
                if (partnerPortList.Count > 0)
                {
                    #region Check for any temp/copy printer
                    // isTemp marks a partner port with no matching online printer in WMI, and
                    // tempPort keeps the first such port. copyList gathers the DeviceIDs of
                    // printers found on the ports checked before it.
                    bool isTemp = false;
                    ArrayList copyList = new ArrayList();
                    string tempPort = "";

                    for (int i = 0; i < partnerPortList.Count; i++)
                    {   
                        bool isFoundInstalledPrinter = false;
                        // Each partner port runs its own full Win32_Printer query. A printer
                        // matches when it is on a USB port, is not set to work offline, has a
                        // DeviceID containing the model name, and uses that partner port.
                        ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Printer");

                        foreach (ManagementObject mo in moSearcher.Get())
                        {
                            // The WMI values are turned into text, so WorkOffLine is compared with
                            // the boolean's text form "False".
                            String strDeviceID = mo["DeviceID"].ToString();
                            String strPort = mo["PortName"].ToString();
                            String strIsOnlineStatus = mo["WorkOffLine"].ToString();

                            if (strPort.StartsWith("USB") && strIsOnlineStatus == "False" && strDeviceID.Contains(Globals.PrinterModel) && partnerPortList[i].ToString() == strPort)
                            {
                                isFoundInstalledPrinter = true;
                                copyList.Add(strDeviceID);
                                break;
                            }
                        }

                        //If it is a temp printer, it will not be listed in WMI
                        if (!isFoundInstalledPrinter)
                        {
                            isTemp = true;
                            tempPort = partnerPortList[i].ToString();
                            // The scan stops at the first unmatched port; ports after it are not
                            // checked.
                            break;
                        }
                    }
                    #endregion

                    try
                    {
                        #region Remove any existing temp/copy printer with different language
                        // Installs a new printer named after the model on the unmatched port and
                        // waits for it to show up online in WMI. It then removes the old printer
                        // named Globals.PrinterName and renames the new one to that name.
                        if (isTemp && tempPort != "")
                        {
                            // The working directory is set to the application folder before each
                            // helper start, and the helper is also named by its full path.
                            Directory.SetCurrentDirectory(Application.StartupPath);
                            string newPrinter = Globals.PrinterModel + " (temp)";
                            string args = "install /name:\"" + newPrinter + "\" /model:\"" + Globals.PrinterModel + "\" /port:\"" + tempPort + "\"";

                            System.Diagnostics.Process printerManagement = new System.Diagnostics.Process();
                            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            processStartInfo.FileName = Path.Combine(Application.StartupPath, "DriverWizard.exe");
                            processStartInfo.Arguments = args;
                            printerManagement.StartInfo = processStartInfo;
                            // The install process is not waited on; the WMI polling below detects
                            // when it has finished.
                            printerManagement.Start();

                            //Polling from WMI to ensure new printer installation is completed and being able to remove existing one.
                            Thread.Sleep(5000);
                            bool isFound = false;
                            // After the 5 s wait, the loop polls WMI at most five times, one
                            // second apart. That is about 10 s in all.
                            for (int i = 0; i < 5; i++)
                            {
                                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Printer");

                                foreach (ManagementObject mo in moSearcher.Get())
                                {
                                    String strDeviceID = mo["DeviceID"].ToString();
                                    String strPort = mo["PortName"].ToString();
                                    String strIsOnlineStatus = mo["WorkOffLine"].ToString();

                                    if (strPort == tempPort && strIsOnlineStatus == "False" && strDeviceID == newPrinter)
                                    {
                                        isFound = true;
                                        break;
                                    }
                                }
                                if (isFound) {
                                    break;
                                }
                                Thread.Sleep(1000);
                            }
                            if (!isFound)
                            {
                                // Thrown before the old printer is removed, so when the new one
                                // never appears the old printer stays and the catch block below
                                // reports the error.
                                throw new Exception("The printer " + newPrinter + " was not installed on " + tempPort);
                            }

                            // The removal is awaited, and 3 s more pass before the new printer is
                            // looked up by name.
                            string args2 = "remove /printer:\"" + Globals.PrinterName + "\"";

                            System.Diagnostics.Process printerManagement2 = new System.Diagnostics.Process();
                            System.Diagnostics.ProcessStartInfo processStartInfo2 = new System.Diagnostics.ProcessStartInfo();
                            processStartInfo2.WindowStyle = ProcessWindowStyle.Hidden;
                            processStartInfo2.FileName = Path.Combine(Application.StartupPath, "DriverWizard.exe");
                            processStartInfo2.Arguments = args2;
                            printerManagement2.StartInfo = processStartInfo2;
                            printerManagement2.Start();
                            printerManagement2.WaitForExit();

                            Thread.Sleep(3000);
                            // Backslashes and single quotes in the name are escaped so that it
                            // stays one quoted WQL literal; a name A'B becomes A\'B.
                            ManagementObjectSearcher objMOS = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Printer WHERE Name = '" + newPrinter.Replace("\\", "\\\\").Replace("'", "\\'") + "'");
                            
                            ManagementObjectCollection objMOC = objMOS.Get();

                            if (objMOC.Count != 0)
                            {
                                foreach (ManagementObject objMO in objMOC)
                                {
                                    // RenamePrinter returns 0 on success; any other code throws,
                                    // and the catch block below shows it to the user.
                                    if (Convert.ToUInt32(objMO.InvokeMethod("RenamePrinter", new Object[] { Globals.PrinterName })) != 0)
                                    {
                                        throw new Exception("Can not rename printer " + objMO["DeviceID"] + " to " + Globals.PrinterName);
                                    }
                                }
                            }

                            //All new installed printer is pure DP printer
                            Globals.PrinterLanguage = "FP";
                            // Both values change only after the rename loop has finished without
                            // throwing.
                            Globals.PrinterPnPID = "";
                        }
                        #endregion

                        #region Remove any existing copy printer with same language
                        else
                        {
                            //User should be uninstalled another DP printer
                            if (copyList.Count == 1)
                            {
                                // With one copy, the original printer is removed and that copy,
                                // looked up in WMI by name, takes over the original name.
                                Directory.SetCurrentDirectory(Application.StartupPath);
                                string args2 = "remove /printer:\"" + Globals.PrinterName + "\"";

                                System.Diagnostics.Process printerManagement2 = new System.Diagnostics.Process();
                                System.Diagnostics.ProcessStartInfo processStartInfo2 = new System.Diagnostics.ProcessStartInfo();
                                processStartInfo2.WindowStyle = ProcessWindowStyle.Hidden;
                                processStartInfo2.FileName = Path.Combine(Application.StartupPath, "DriverWizard.exe");
                                processStartInfo2.Arguments = args2;
                                printerManagement2.StartInfo = processStartInfo2;
                                printerManagement2.Start();
                                printerManagement2.WaitForExit();
                                Thread.Sleep(3000);
                                ManagementObjectSearcher objMOS = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Printer WHERE Name = '" + copyList[0].ToString().Replace("\\", "\\\\").Replace("'", "\\'") + "'");

                                ManagementObjectCollection objMOC = objMOS.Get();

                                if (objMOC.Count != 0)
                                {
                                    foreach (ManagementObject objMO in objMOC)
                                    {
                                        if (Convert.ToUInt32(objMO.InvokeMethod("RenamePrinter", new Object[] { Globals.PrinterName })) != 0)
                                        {
                                            throw new Exception("Can not rename printer " + objMO["DeviceID"] + " to " + Globals.PrinterName);
                                        }
                                    }
                                }
                            }
                            //User might be installed DP printers more than one
                            else if (copyList.Count > 1)
                            {
                                //Look for suffix "()" and find the highest number
                                string highestCopy = "";
                                // Only names containing Copy are parsed. A copy list with none
                                // leaves highestCopy empty and nothing is removed, though the
                                // language below is still changed.
                                int highestCopyNumber = 0;

                                for (int i = 0; i < copyList.Count; i++)
                                {
                                    int digitNumber = 0;
                                    if (copyList[i].ToString().Contains("Copy")) //If the installed temp name is "XXXCopy", count = 0
                                    {
                                        int j = copyList[i].ToString().IndexOf("(");
                                        // Trace for a DeviceID ending in "(Copy 3)": j points at
                                        // "(", the first Substring drops the final ")", and
                                        // starting at j + 6 skips "(Copy " to leave "3", so
                                        // digitNumber is 3. Because the test is strictly
                                        // greater-than, the first name wins on a tie.
                                        digitNumber = Convert.ToInt16(copyList[i].ToString().Substring(0, copyList[i].ToString().Length - 1).Substring(j + 6));
                                        if (digitNumber > highestCopyNumber)
                                        {
                                            highestCopyNumber = digitNumber;
                                            highestCopy = copyList[i].ToString();
                                        }
                                    }
                                }

                                // The original printer is removed and the highest-numbered copy is
                                // renamed to its name, as in the single-copy case.
                                if (highestCopy != "")
                                {
                                    Directory.SetCurrentDirectory(Application.StartupPath);
                                    string args2 = "remove /printer:\"" + Globals.PrinterName + "\"";

                                    System.Diagnostics.Process printerManagement2 = new System.Diagnostics.Process();
                                    System.Diagnostics.ProcessStartInfo processStartInfo2 = new System.Diagnostics.ProcessStartInfo();
                                    processStartInfo2.WindowStyle = ProcessWindowStyle.Hidden;
                                    processStartInfo2.FileName = Path.Combine(Application.StartupPath, "DriverWizard.exe");
                                    processStartInfo2.Arguments = args2;
                                    printerManagement2.StartInfo = processStartInfo2;
                                    printerManagement2.Start();
                                    printerManagement2.WaitForExit();

                                    Thread.Sleep(3000);
                                    ManagementObjectSearcher objMOS = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Printer WHERE Name = '" + highestCopy.Replace("\\", "\\\\").Replace("'", "\\'") + "'");

                                    ManagementObjectCollection objMOC = objMOS.Get();

                                    if (objMOC.Count != 0)
                                    {
                                        foreach (ManagementObject objMO in objMOC)
                                        {
                                            if (Convert.ToUInt32(objMO.InvokeMethod("RenamePrinter", new Object[] { Globals.PrinterName })) != 0)
                                            {
                                                throw new Exception("Can not rename printer " + objMO["DeviceID"] + " to " + Globals.PrinterName);
                                            }
                                        }
                                    }
                                }
                            }
                            //All new installed printer is pure DP printer
                            Globals.PrinterLanguage = "FP";
                            // In this branch both values are set whether or not a copy was
                            // renamed.
                            Globals.PrinterPnPID = "";
                        }
                        #endregion
                    }
                    catch (Exception exp)
                    {
                        // The error is shown but not rethrown, so updateDriverComplete is still
                        // set and, with both flags still true, the next tick enables Next.
                        CustomMessageBox1.ShowBox(AppLocalization.Globals.GetString("MsgBox_Message_UpdateDriverError") + " " + exp.Message,
                        AppLocalization.Globals.GetString("General_String_Error"), AppLocalization.Globals.GetString("Dialog_Button_OK"));
                    }
                }
                else if (printerConnected)
                {
                    //Printer being reboot, touch monitor disconnected and reconnected. Port not detected.
                    //Did not change to FP language
                    switchCommandLanguage = false;
                }
            }
            // Reached on every path that does not throw out of the method, including ports that
            // are not USB.
            updateDriverComplete = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enabling Next already leads to the finish page through btnNext_EnabledChanged; a click
        /// does the same thing: hide this form, show FinishPage modally, then close this form once
        /// that dialog returns.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            Hide();
            Form finishPage = new FinishPage();
            finishPage.ShowDialog();
            Close();
        }

        /// <summary>
        /// Tick 1 sends the commands, ticks 2 to 30 only fill the bar, tick 31 runs UpdateDriver,
        /// and the first tick after that finds updateDriverComplete set and ends the sequence.
        /// Every tick runs on the UI thread, so a long UpdateDriver delays the next one.
        /// </summary>
        private void timerProgress_Tick(object sender, EventArgs e)
        {
            if (counter == 1)
            {
                proBarReboot.Value = counter * 2;
                counter++;

                // On failure the timer stops for good and only Back and Cancel remain;
                // ChangePrinterLanguage has already shown the error.
                if (!ChangePrinterLanguage())
                {
                    timerProgress.Stop();
                    btnBack.Enabled = true;
                    return;
                }
            }
            else if (counter == REBOOT_TIME_COUNT)
            {
                // The bar reads 62 here; counter moves to 32 before UpdateDriver runs, so the next
                // tick takes the else branch.
                proBarReboot.Value = counter * 2;
                counter++;
                try
                {
                    UpdateDriver();
                }
                catch (Exception exp)
                {
                    // The USB printer devices could not be read. As after a failed send, the bar
                    // stops and only Back or Cancel remain.
                    timerProgress.Stop();
                    CustomMessageBox1.ShowBox(AppLocalization.Globals.GetString("MsgBox_Message_UpdateDriverError") + " " + exp.Message,
                        AppLocalization.Globals.GetString("General_String_Error"), AppLocalization.Globals.GetString("Dialog_Button_OK"));
                    btnBack.Enabled = true;
                }
            }
            else
            {
                // The guard keeps Value inside the bar's default range of 0 to 100, since a value
                // above Maximum would throw. In practice the sequence ends at counter 32, or 64
                // percent, and then jumps to 100 below.
                if (proBarReboot.Value < 100)
                {
                    proBarReboot.Value = counter * 2;
                }
                counter++;

                if (updateDriverComplete)
                {
                    timerProgress.Stop();
                    // No USB printer devices were enumerated. The timer is already stopped and
                    // Back stays disabled, so Cancel is the only way out.
                    if (!printerConnected)
                    {
                        CustomMessageBox1.ShowBox(AppLocalization.Globals.GetString("MsgBox_Message_PrinterLostConnection"), AppLocalization.Globals.GetString("General_String_Error"),
                            AppLocalization.Globals.GetString("Dialog_Button_OK"));
                        return;
                    }
                    if (switchCommandLanguage)
                    {
                        // Fills the bar, pauses 2 s on the UI thread, then enables Next, whose
                        // EnabledChanged handler moves straight to the finish page.
                        proBarReboot.Value = 100;
                        Thread.Sleep(2000);
                        btnNext.Enabled = true;
                    }
                    else
                    {
                        // Reached when devices were found but none paired with the current
                        // printer; Back returns to the printer options page.
                        CustomMessageBox1.ShowBox(AppLocalization.Globals.GetString("MsgBox_Message_SwitchCommandLanguageFailed"), AppLocalization.Globals.GetString("General_String_Error"),
                            AppLocalization.Globals.GetString("Dialog_Button_OK"));
                        btnBack.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the PortName value from the device's hardware registry key into a 256-character
        /// buffer. A non-zero status from RegQueryValueEx throws, and once the key is open it is
        /// closed in every case.
        /// </summary>
        private static string GetDevicePortName(IntPtr pDevInfoSet, SP_DEVINFO_DATA deviceInfoData)
        {
            //Extract port name
            IntPtr hDeviceRegistryKey = SetupDiOpenDevRegKey(pDevInfoSet, ref deviceInfoData, DICS_FLAG_GLOBAL, 0, DIREG_DEV, KEY_QUERY_VALUE);
            // This exception is not caught in UpdateDriver but in timerProgress_Tick. Its finally
            // still destroys the device info list.
            if (hDeviceRegistryKey == IntPtr.Zero)
            {
                throw new Exception("Failed to open a registry key for device-specific configuration information");
            }

            var sbPortName = new System.Text.StringBuilder(256);

            try
            {
                uint lpRegKeyType;

                uint sbPortNameSize = (uint)sbPortName.Capacity;
                int result = RegQueryValueEx(hDeviceRegistryKey, "PortName", 0, out lpRegKeyType, sbPortName, ref sbPortNameSize);
                if (result != 0)
                {
                    throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid);
                }
            }
            finally
            {
                RegCloseKey(hDeviceRegistryKey);
            }
            return sbPortName.ToString();
        }

        /// <summary>
        /// Reads the hardware ID property into a 256-character buffer and throws if the call fails.
        /// The property holds strings separated by nulls, and the StringBuilder is read up to its
        /// first null, so only the first hardware ID is returned.
        /// </summary>
        private static string GetDevicePNPID(IntPtr hDeviceInfoSet, SP_DEVINFO_DATA deviceInfoData)
        {
            //Extract PNP ID
            System.Text.StringBuilder sbPnPId = new System.Text.StringBuilder(256);
            UInt32 PropertyRegDataType;
            uint sbPnPIdSize = (uint)sbPnPId.Capacity;
            if (!SetupDiGetDeviceRegistryProperty(hDeviceInfoSet, ref deviceInfoData, SPDRP_HARDWAREID, out PropertyRegDataType, sbPnPId, sbPnPIdSize, out sbPnPIdSize))
            {
                throw new Exception("Can not read registry value PNPID/HardwareID for device " + deviceInfoData.ClassGuid);
            }
            return sbPnPId.ToString();
        }

        /// <summary>
        /// Fires on any change of Enabled but acts only when Next becomes enabled, which the timer
        /// does after a successful switch. It then hides this form, shows FinishPage modally and
        /// closes this form after that dialog returns.
        /// </summary>
        private void btnNext_EnabledChanged(object sender, EventArgs e)
        {
            if (btnNext.Enabled)
            {
                Hide();
                Form finishPage = new FinishPage();
                finishPage.ShowDialog();
                Close();
            }
        }

        /// <summary>
        /// Returns to the printer options page. Back is enabled only after a failed send, a failed
        /// device read or a failed pairing.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            Hide();
            Form printerOptions = new PrinterOptions();
            printerOptions.ShowDialog();
            Close();
        }
        #endregion
    }
}
