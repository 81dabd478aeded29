/*
 * Shows a right-to-left dialog that asks for a user name and a password, and keeps asking until
 * the data layer's Login accepts them. Run makes a new dialog on each pass, so the fields are
 * empty again after a refusal. OK passes the two texts to Login. A refused sign-in shows a warning
 * and loops back, while Cancel returns false. Program.Main opens the main window only when Run
 * returns true.
 */
using System.Drawing;
using System.Windows.Forms;
using EvnoFen;

namespace TaskVision
{
    /// <summary>
    /// The right-to-left sign-in dialog: a user name and a password.
    /// </summary>
    public class SignIn : Form
    {
        private TextBox txtUserName = new TextBox();
        private TextBox txtPassword = new TextBox();

        public SignIn()
        {
            Text = "כניסה למערכת";
            RightToLeft = RightToLeft.Yes;
            // With RightToLeft.Yes, this mirrors the form, so X positions are counted from the
            // right edge: the labels at x 10 sit at the right and the boxes at x 100 sit to their
            // left.
            RightToLeftLayout = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(280, 120);

            AddRow("שם משתמש:", txtUserName, 12);
            AddRow("סיסמה:", txtPassword, 44);
            // This masks the typed characters with the system's password character.
            txtPassword.UseSystemPasswordChar = true;

            Button ok = new Button();
            ok.Text = "כניסה";
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(110, 80);
            Button cancel = new Button();
            cancel.Text = "ביטול";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(190, 80);
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter presses OK and Escape presses Cancel. Because each button has a DialogResult,
            // either key closes the dialog with that result.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void AddRow(string caption, TextBox box, int top)
        {
            Label label = new Label();
            label.Text = caption;
            // The label sits 3 pixels lower than its box so that its text lines up with the text
            // in the box. The rows start at 12 and 44.
            label.Location = new Point(10, top + 3);
            label.AutoSize = true;
            box.Location = new Point(100, top);
            box.Width = 170;
            Controls.Add(label);
            Controls.Add(box);
        }

        public string UserName
        {
            get { return txtUserName.Text; }
            set { txtUserName.Text = value; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        /// <summary>
        /// Asks until the data layer accepts the sign-in; a refusal is said and asked again, and
        /// Cancel gives false.
        /// </summary>
        public static bool Run(DataLayer dataLayer)
        {
            while (true)
            {
                // The using block disposes each dialog before the next pass. The dialog is hidden
                // once ShowDialog returns, so its fields can still be read until then.
                using (SignIn signIn = new SignIn())
                {
                    // Any result other than OK ends sign-in with false. Closing the dialog with
                    // the title bar's X gives Cancel.
                    if (signIn.ShowDialog() != DialogResult.OK)
                        return false;
                    DataLayerResult result = dataLayer.Login(signIn.UserName, signIn.Password);
                    if (result.ResultType == DataLayerResultType.Success)
                        return true;
                    // When the result carries no ErrorMessage, a fixed message is shown instead of
                    // the translated one.
                    HebMessageBox.Show(result.ErrorMessage != null ? dataLayer.TranslateErrorMessage(result) : "שם המשתמש או הסיסמה שגויים.", MessageBoxIcon.Warning);
                }
            }
        }
    }
}
