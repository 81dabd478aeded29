// A stand-in for the Crownwood Magic menus, written on Windows Forms menus: commands with their
// shortcuts and submenus, a popup menu that returns the chosen command, and a menu control
// whose commands' shortcuts work while it is enabled and the focus is in its holder, though it
// is not shown.
using System;
using System.Collections;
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
        /// The enabled command here or in a submenu with this shortcut, or null. Visible says
        /// only whether a popup menu shows the command.
        /// </summary>
        internal MenuCommand FindShortcut(Keys keys)
        {
            foreach (MenuCommand command in List)
            {
                if (!command.Enabled)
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
            // The menu opens for the control that holds the mouse, as the callers open it from a
            // MouseUp: the menu's modal loop takes the mouse from that control, so the first click
            // on an item chooses it, and Escape or a click outside the menu closes it.
            Control source = null;
            foreach (Form form in Application.OpenForms)
                source = source ?? Captured(form);
            source = source ?? Form.ActiveForm;
            // Mono's menu reads the keys that reach its form: the form gets the focus if it lacks
            // it, and has no cancel button while the menu is open, as the Escape that closes the
            // menu goes on to the form and would close it too.
            Form owner = source.FindForm();
            if (!owner.ContainsFocus)
                source.Focus();
            using (ContextMenu menu = new ContextMenu())
            {
                menu.RightToLeft = RightToLeft.Yes;
                AddItems(menu.MenuItems, m_MenuCommands, delegate(MenuCommand command) { chosen = command; });
                IButtonControl cancel = owner.CancelButton;
                owner.CancelButton = null;
                try
                {
                    menu.Show(source, source.PointToClient(screenPos));
                }
                finally
                {
                    owner.CancelButton = cancel;
                }
            }
            if (chosen != null)
                chosen.PerformClick();
            return chosen;
        }

        private static Control Captured(Control control)
        {
            if (control.Capture)
                return control;
            foreach (Control child in control.Controls)
            {
                Control captured = Captured(child);
                if (captured != null)
                    return captured;
            }
            return null;
        }

        private static void AddItems(Menu.MenuItemCollection items, MenuCommandCollection commands, Action<MenuCommand> choose)
        {
            foreach (MenuCommand command in commands)
            {
                if (!command.Visible)
                    continue;
                MenuItem item = items.Add(command.Text);
                item.Enabled = command.Enabled;
                item.Shortcut = command.Shortcut;
                MenuCommand current = command;
                if (command.MenuCommands.Count > 0)
                    AddItems(item.MenuItems, command.MenuCommands, choose);
                else
                    item.Click += delegate { choose(current); };
            }
        }
    }

    /// <summary>
    /// Holds commands whose shortcuts raise their Click while the control is enabled and the
    /// focus is in the control that holds it, whether or not the control is shown.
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
            // Keys reach the focused control, so a key for a control inside the holder means the
            // focus is there.
            Control target = Control.FromChildHandle(m.HWnd);
            if (Parent == null || target == null || (target != Parent && !Parent.Contains(target)))
                return false;
            MenuCommand command = m_MenuCommands.FindShortcut((Keys)(int)m.WParam | Control.ModifierKeys);
            if (command == null)
                return false;
            command.PerformClick();
            return true;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (Parent != null)
                Parent.ControlRemoved += new ControlEventHandler(Parent_ControlRemoved);
            base.OnParentChanged(e);
        }

        // Under Mono a focused box that the holder removes (a page's ID panel) takes the focus
        // with it, and no control of the form gets it back; it goes to the holder's next control.
        private void Parent_ControlRemoved(object sender, ControlEventArgs e)
        {
            ContainerControl holder = Parent as ContainerControl;
            if (holder == null || (holder.ActiveControl != e.Control && !e.Control.Contains(holder.ActiveControl)))
                return;
            holder.SelectNextControl(null, true, true, true, true);
            if (holder.ActiveControl != null)
                holder.ActiveControl.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }
    }
}
