// A stand-in for the Crownwood Magic menus, written on Windows Forms menus: commands with their
// shortcuts and submenus, a popup menu that returns the chosen command, and a menu control
// whose commands' shortcuts work while it is enabled, though it is not shown.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Common
{
    public enum VisualStyle { IDE, Plain }

    public enum Direction { Vertical, Horizontal }
}

namespace Crownwood.Magic.Menus
{
    public enum Animation { None, System, SystemDefault, Slide, Blend }

    public class MenuCommandCollection : CollectionBase
    {
        public MenuCommand this[int index]
        {
            get { return (MenuCommand)List[index]; }
        }

        public MenuCommand Add(MenuCommand command)
        {
            List.Add(command);
            return command;
        }

        public void AddRange(MenuCommand[] commands)
        {
            foreach (MenuCommand command in commands)
                Add(command);
        }

        /// <summary>
        /// The visible, enabled command here or in a submenu with this shortcut, or null.
        /// </summary>
        internal MenuCommand FindShortcut(Keys keys)
        {
            foreach (MenuCommand command in List)
            {
                if (!command.Visible || !command.Enabled)
                    continue;
                if (command.Shortcut != Shortcut.None && (Keys)command.Shortcut == keys)
                    return command;
                MenuCommand child = command.MenuCommands.FindShortcut(keys);
                if (child != null)
                    return child;
            }
            return null;
        }
    }

    public class MenuCommand
    {
        private MenuCommandCollection m_MenuCommands = new MenuCommandCollection();

        public string Text;
        public object Tag;
        public Shortcut Shortcut = Shortcut.None;
        public bool Visible = true;
        public bool Enabled = true;
        public ImageList ImageList;
        public int ImageIndex = -1;

        public event EventHandler Click;

        public MenuCommand(string text)
        {
            Text = text;
        }

        public MenuCommand(string text, ImageList imageList, int imageIndex)
        {
            Text = text;
            ImageList = imageList;
            ImageIndex = imageIndex;
        }

        public MenuCommand(string text, EventHandler clickHandler)
        {
            Text = text;
            Click += clickHandler;
        }

        public MenuCommandCollection MenuCommands
        {
            get { return m_MenuCommands; }
        }

        public void PerformClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class PopupMenu
    {
        private MenuCommandCollection m_MenuCommands = new MenuCommandCollection();

        public VisualStyle Style;

        public MenuCommandCollection MenuCommands
        {
            get { return m_MenuCommands; }
        }

        /// <summary>
        /// Shows the visible commands at the screen point and waits until the menu closes; raises
        /// the chosen command's Click and returns it, or null when none was chosen.
        /// </summary>
        public MenuCommand TrackPopup(Point screenPos)
        {
            MenuCommand chosen = null;
            bool closed = false;
            using (ContextMenuStrip menu = new ContextMenuStrip())
            {
                menu.RightToLeft = RightToLeft.Yes;
                AddItems(menu.Items, m_MenuCommands, delegate(MenuCommand command) { chosen = command; });
                menu.Closed += delegate { closed = true; };
                menu.Show(screenPos);
                while (!closed)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            }
            if (chosen != null)
                chosen.PerformClick();
            return chosen;
        }

        private static void AddItems(ToolStripItemCollection items, MenuCommandCollection commands, Action<MenuCommand> choose)
        {
            foreach (MenuCommand command in commands)
            {
                if (!command.Visible)
                    continue;
                if (command.Text == "-")
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(command.Text);
                item.Enabled = command.Enabled;
                item.RightToLeft = RightToLeft.Yes;
                if (command.Shortcut != Shortcut.None)
                    item.ShortcutKeyDisplayString = TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)command.Shortcut);
                if (command.ImageList != null && command.ImageIndex >= 0 && command.ImageIndex < command.ImageList.Images.Count)
                    item.Image = command.ImageList.Images[command.ImageIndex];
                MenuCommand current = command;
                if (command.MenuCommands.Count > 0)
                    AddItems(item.DropDownItems, command.MenuCommands, choose);
                else
                    item.Click += delegate { choose(current); };
                items.Add(item);
            }
        }
    }

    /// <summary>
    /// Holds commands whose shortcuts raise their Click while the control is enabled and its
    /// form is the active one, whether or not the control is shown.
    /// </summary>
    public class MenuControl : Control, IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;

        private MenuCommandCollection m_MenuCommands = new MenuCommandCollection();

        // Settings only the designer sets, kept without effect.
        public Animation AnimateStyle;
        public int AnimateTime;
        public Direction Direction;
        public Color HighlightTextColor;
        public VisualStyle Style;

        public MenuControl()
        {
            Application.AddMessageFilter(this);
        }

        public MenuCommandCollection MenuCommands
        {
            get { return m_MenuCommands; }
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) || !Enabled || IsDisposed)
                return false;
            // Keys reach the active form's focused control, so a key for a control of this form
            // means the form is the active one.
            Form form = FindForm();
            Control target = Control.FromChildHandle(m.HWnd);
            if (form == null || target == null || target.FindForm() != form)
                return false;
            MenuCommand command = m_MenuCommands.FindShortcut((Keys)(int)m.WParam | Control.ModifierKeys);
            if (command == null)
                return false;
            command.PerformClick();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }
    }
}
