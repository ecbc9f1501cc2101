/*
 * A fixed-size modal dialog that shows a message under a title with one button whose caption the
 * caller chooses. ShowBox builds, fills, shows and disposes it in one call.
 */
using System;
using System.Windows.Forms;

namespace PostInstall
{
    public partial class CustomMessageBox1 : Form
    {
        #region Constructor
        public CustomMessageBox1()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Shows the message modally, with one button labelled buttonText that closes it.
        /// </summary>
        public static void ShowBox(string message, string title, string buttonText)
        {
            // The using block disposes the form after ShowDialog returns, because closing a form
            // that was shown modally only hides it.
            using (CustomMessageBox1 messageBox = new CustomMessageBox1())
            {
                messageBox.lblMessage.Text = message;
                messageBox.Text = title;
                messageBox.btnOK.Text = buttonText;
                messageBox.ShowDialog();
            }
        }
    }
}
