/*
 * Gives MessageBox-like Show overloads that all forward to the shared MessageDialog, so every
 * message appears in its right-to-left form. Overloads without buttons use OK, overloads without
 * an icon use none, and overloads without an owner pass null. Only the two-string and title
 * overloads set a title, and the others leave it empty. The two-string overload takes the text
 * first and the caption second, while the three-argument one takes the title first.
 */
using System.Windows.Forms;

namespace TaskVision
{
    /// <summary>
    /// The program's right-to-left Hebrew message box.
    /// </summary>
    public class HebMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return fenbeMex.MessageDialog.Instance.Show(owner, "", text, buttons, icon);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, MessageBoxIcon icon)
        {
            return Show(owner, text, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(string text, MessageBoxIcon icon)
        {
            return Show(null, text, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(string text)
        {
            return Show(null, text, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption)
        {
            return fenbeMex.MessageDialog.Instance.Show(null, caption, text, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string title, string text, MessageBoxIcon icon)
        {
            return fenbeMex.MessageDialog.Instance.Show(null, title, text, MessageBoxButtons.OK, icon);
        }
    }
}
