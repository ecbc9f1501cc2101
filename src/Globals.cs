using System.Configuration;

namespace PostInstall
{
    /// <summary>
    /// What the wizard pages share: the printer given on the command line, and the PnP ID lists
    /// from App.config.
    /// </summary>
    public static class Globals
    {
        public static string PrinterName;
        public static string PrinterPort;
        public static string PrinterLanguage;
        public static string PrinterModel;
        public static string PrinterPnPID;

        /// <summary>
        /// Entry j of IPLPnPIDList and of ESimPnPIDList pairs with entry j of DPPnPIDList.
        /// </summary>
        public static string[] IPLPnPIDList = ReadPnPIDList("IPLPnPIDList");
        public static string[] ESimPnPIDList = ReadPnPIDList("ESimPnPIDList");
        public static string[] DPPnPIDList = ReadPnPIDList("DPPnPIDList");

        private static string[] ReadPnPIDList(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(',');
        }
    }
}
