/*
 * Builds and shows a modal right-to-left message form by hand, in place of the system message box,
 * through one shared instance. Show lays out an optional system icon and the wrapped text in a
 * two-column table. Beneath them a row of buttons spans both columns, one button per result that
 * the chosen MessageBoxButtons value implies. ShowMessage turns Question into Yes/No with a
 * question icon and Error into OK with an error icon. After the form closes, focus is walked back
 * to the control that held it before, and the chosen result is returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace fenbeMex
{
    public enum MessageDialogType
    {
        Error,
        Question
    }

    /// <summary>
    /// The shared right-to-left message box: the title in its caption, the text beside its icon.
    /// </summary>
    public class MessageDialog
    {
        /// <summary>
        /// Created once when the type is first used; the class keeps no other state, so every
        /// caller shares it.
        /// </summary>
        private static MessageDialog m_instance = new MessageDialog();

        public static MessageDialog Instance
        {
            get { return m_instance; }
        }

        public DialogResult ShowMessage(string title, string text, MessageDialogType type)
        {
            if (type == MessageDialogType.Question)
                return Show(null, title, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return Show(null, title, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public DialogResult Show(IWin32Window owner, string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The form and its child controls are disposed when the using block ends, after
            // ShowDialog has returned the result.
            using (Form form = new Form())
            {
                form.Text = title;
                form.RightToLeft = RightToLeft.Yes;
                form.RightToLeftLayout = true;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                // The chained assignment turns off all three: no minimize box, no maximize box and
                // no taskbar entry.
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                // With GrowAndShrink the form sizes itself to the layout, so no fixed size is set.
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                TableLayoutPanel layout = new TableLayoutPanel();
                layout.AutoSize = true;
                layout.ColumnCount = 2;
                layout.Padding = new Padding(10);
                // Icons not listed in IconOf, None among them, give null; then the first cell
                // stays empty while the text keeps column 1.
                Icon image = IconOf(icon);
                if (image != null)
                {
                    PictureBox picture = new PictureBox();
                    picture.Image = image.ToBitmap();
                    picture.SizeMode = PictureBoxSizeMode.AutoSize;
                    layout.Controls.Add(picture, 0, 0);
                }
                Label label = new Label();
                label.Name = "lblText";
                label.Text = text;
                label.AutoSize = true;
                // A height of 0 means no height limit: the text wraps at 400 pixels and the label
                // grows downward.
                label.MaximumSize = new Size(400, 0);
                label.Margin = new Padding(10);
                layout.Controls.Add(label, 1, 0);

                FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
                buttonPanel.AutoSize = true;
                buttonPanel.Anchor = AnchorStyles.None;
                foreach (DialogResult result in ResultsOf(buttons))
                {
                    Button button = new Button();
                    button.Text = TextOf(result);
                    button.DialogResult = result;
                    buttonPanel.Controls.Add(button);
                    // The first button becomes the accept button and, because each later one
                    // overwrites CancelButton, the last becomes the cancel button. With YesNo,
                    // Enter answers Yes and Escape answers No; a lone OK button is both.
                    if (form.AcceptButton == null)
                        form.AcceptButton = button;
                    form.CancelButton = button;
                }
                layout.Controls.Add(buttonPanel, 0, 1);
                layout.SetColumnSpan(buttonPanel, 2);
                form.Controls.Add(layout);

                // Under Mono the focus stays with the closed box; it goes back to the control that
                // the form it came from holds as the active one.
                Control focused = null;
                // Recorded before the dialog opens, because the dialog takes the focus; if several
                // forms report it, the last one in the list is kept.
                foreach (Form open in Application.OpenForms)
                    if (open.ContainsFocus)
                        focused = open;
                DialogResult answer = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                // Walks down nested containers through ActiveControl to the innermost active
                // control; a form with no active control is focused itself.
                while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
                    focused = ((ContainerControl)focused).ActiveControl;
                // Skipped when no form had the focus or the recorded control was disposed while
                // the dialog was open.
                if (focused != null && !focused.IsDisposed)
                    focused.Focus();
                return answer;
            }
        }

        private static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
            }
            // None and any value not listed give no icon.
            return null;
        }

        private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new DialogResult[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel: return new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel: return new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
            }
            // OK and any value not listed give a single OK button.
            return new DialogResult[] { DialogResult.OK };
        }

        /// <summary>
        /// The caption for each result's button; OK and any result not listed get the default
        /// caption.
        /// </summary>
        private static string TextOf(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Cancel: return "ביטול";
                case DialogResult.Yes: return "כן";
                case DialogResult.No: return "לא";
                case DialogResult.Retry: return "נסה שוב";
                case DialogResult.Abort: return "הפסק";
                case DialogResult.Ignore: return "התעלם";
            }
            return "אישור";
        }
    }
}
