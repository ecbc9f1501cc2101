/*
 * A wizard page whose texts come from the localized resources on Load. Next hides it, runs the
 * ChangeLanguage page modally and closes this page once that page has closed, while Cancel just
 * closes it.
 */
using System;
using System.Windows.Forms;

namespace PostInstall
{
    public partial class PrinterOptions : Form
    {
        #region Constructor
        public PrinterOptions()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handling

        private void PrinterOptions_Load(object sender, EventArgs e)
        {
            lblTitle1.Text = AppLocalization.Globals.GetString("Dialog_Title_PrinterOptions1");
            lblTitle2.Text = AppLocalization.Globals.GetString("Dialog_Title_PrinterOptions2");
            lblInfo1.Text = AppLocalization.Globals.GetString("Dialog_Label_PrinterOptions");
            btnNext.Text = AppLocalization.Globals.GetString("Dialog_Button_Next");
            btnCancel.Text = AppLocalization.Globals.GetString("Dialog_Button_Cancel");
            // The window caption uses the same key, Dialog_Title_PostSetupTasks, as FinishPage's
            // caption.
            this.Text = AppLocalization.Globals.GetString("Dialog_Title_PostSetupTasks");
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Hide keeps this form alive and out of sight while ChangeLanguage runs. ShowDialog
            // blocks until that page closes, and only then does Close end this page.
            Hide();
            Form changeLanguage = new ChangeLanguage();
            changeLanguage.ShowDialog();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
