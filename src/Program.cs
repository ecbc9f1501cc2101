using System;
using System.Windows.Forms;

namespace PostInstall
{
    static class Program
    {
        /// <summary>
        /// PostInstall.exe NAME PORT LANGUAGE MODEL PNPID: the installed printer, its port, its
        /// command language (IPL or ESim), its model and its PnP ID.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Globals.PrinterName = args[0];
            Globals.PrinterPort = args[1];
            Globals.PrinterLanguage = args[2];
            Globals.PrinterModel = args[3];
            Globals.PrinterPnPID = args[4];

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ChangeLanguage());
        }
    }
}
