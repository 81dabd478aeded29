using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace QuameRen.Controls.BalloonControl
{
    /// <summary>
    /// NotifyBalloon class that encapsulates the native NOTIFYICONDATA
    /// Windows structure.  This class provides a mechanism to display a balloon 
    /// tooltip style message within the system tray.
    /// 
    /// This code requires that the system tray icon be of type NotifyIcon.
    /// 
    /// </summary>
    public sealed class NotifyBalloon
    {
        [FlagsAttribute]
        public enum NotifyStyle
        {
            None      = 0x0000,
            Info      = 0x0001,
            Warning   = 0x0002,
            ErrorMsg  = 0x0003
        }

        [FlagsAttribute]
        private enum NotifyCommand
        {
            Add        = 0x0000,
            Modify     = 0x0001,
            Delete     = 0x0002,
            SetFocus   = 0x0003,
            SetVersion = 0x0004,
        }

        [FlagsAttribute]
        private enum NotifyFlags
        {
            Message    = 0x00000001,
            Icon       = 0x00000002,
            Tip        = 0x00000004,
            State      = 0x0000008,
            Info       = 0x00000010,
            Guid       = 0x00000020
        }

        /// <summary>
        /// Constructor for our object
        /// </summary>
        public NotifyBalloon()
        {
            
        }
        

        /// <summary>
        /// Display a balloon tooltip on the system tray
        /// </summary>
        /// <param name="Title">A message title</param>
        /// <param name="Message">A message to be displayed</param>
        /// <param name="Timeout">A timeout in ms (not guaranteed display time)</param>
        /// <param name="Style">A style for the balloon tooltip</param>
        /// <param name="trayIcon">The NotifyIcon instance in which to display</param>
        public void ShowBalloon(NotifyIcon trayIcon,string Title, string Message, int Timeout, NotifyStyle Style)
        {
            // Reads the private "id" field by reflection; the balloon can only attach to an icon
            // the shell already knows, identified by this window handle plus id pair. A field
            // rename in the framework makes this throw.
            int icoId = (int)trayIcon.GetType().InvokeMember("id",System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.GetField,null,trayIcon,new string[]{});
            // The hidden window that owns the tray icon; its handle must match the one used when
            // the icon was added, or Modify finds no icon.
            NativeWindow icoWindow = (NativeWindow)trayIcon.GetType().InvokeMember("window",System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.GetField,null,trayIcon,new string[]{});
            NotifyIconData data = new NotifyIconData();
            // cbSize lets the shell tell which structure layout it was given, so it must be the
            // marshaled size of this struct.
            data.cbSize             = Marshal.SizeOf(typeof(NotifyIconData));
            data.hwnd               = icoWindow.Handle;
            data.uID                = icoId;
            // Only the Info flag is set, so the tip, icon and callback fields are ignored and the
            // icon keeps its current state.
            data.uFlags             = (int)NotifyFlags.Info;
            // Treated as a timeout here because Modify is sent; the same field carries a version
            // only with SetVersion.
            data.uTimeoutOrVersion  = Timeout;
            data.szInfo             = Message;
            data.szInfoTitle        = Title; 
            data.dwInfoFlags        = (int)Style;
            // Modify alters an existing icon; if no icon is registered for this handle and id,
            // nothing is shown.
            Shell_NotifyIcon(NotifyCommand.Modify, ref data );
        }

       #region Interop Def 
        [DllImport("shell32.dll",EntryPoint="Shell_NotifyIcon")]
        private static extern bool Shell_NotifyIcon(NotifyCommand cmd,ref NotifyIconData data);

        /// <summary>
        /// Field order and the fixed string lengths (128, 256, 64 characters) must match the native
        /// layout exactly; longer text is cut off when marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NotifyIconData
        {
            public int cbSize;
            public IntPtr hwnd;
            public int uID;
            public int uFlags;
            public IntPtr uCallbackMessage;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szTip;
            public int dwState;
            public int dwStateMask;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] 
            public string szInfo;
            public int uTimeoutOrVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szInfoTitle;
            public int dwInfoFlags;
        }
        #endregion
    }
}
