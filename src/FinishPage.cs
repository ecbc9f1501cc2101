/*
 * The last wizard page. On Load it fills its two titles, its text, its button and its window
 * caption from the localized resources, and its one button closes it.
 */
using System;
using System.Windows.Forms;

namespace PostInstall
{
    public partial class FinishPage : Form
    {
        #region Constructor
        public FinishPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handling

        private void FinishPage_Load(object sender, EventArgs e)
        {
            // A key that Globals.resx lacks makes ResourceManager return null, which leaves that
            // control's text empty.
            lblTitle1.Text = AppLocalization.Globals.GetString("Dialog_Title_Finish1");
            lblTitle2.Text = AppLocalization.Globals.GetString("Dialog_Title_Finish2");
            lblInfo1.Text = AppLocalization.Globals.GetString("Dialog_Label_Finish");
            btnFinish.Text = AppLocalization.Globals.GetString("Dialog_Button_Finish");
            this.Text = AppLocalization.Globals.GetString("Dialog_Title_PostSetupTasks");
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
