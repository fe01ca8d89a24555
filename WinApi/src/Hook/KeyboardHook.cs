using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace WinApi.Hook
{
    /// <summary>
    /// A low-level keyboard hook (WH_KEYBOARD_LL) for the whole desktop. VCode and ScanCode hold
    /// the last key: VCode is 1 for an extended key and 0 otherwise.
    /// </summary>
    public class KeyboardHook
    {
        public const int WH_KEYBOARD_LL = 13;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        public const int WM_SYSKEYDOWN = 0x0104;
        public const int WM_SYSKEYUP = 0x0105;
        public const int LLKHF_EXTENDED = 0x01;

        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);
        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);
        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        public event KeyEventHandler OnKeyDown;
        public event KeyEventHandler OnKeyUp;
        public int VCode;
        public int ScanCode;

        private IntPtr hHook = IntPtr.Zero;
        // Kept in a field so the collector does not free the delegate that Windows calls.
        private HookProc hookProc;
        private SynchronizationContext context;

        /// <summary>
        /// Installs the hook. The events are raised on the thread that calls Install.
        /// </summary>
        public void Install()
        {
            if (hHook != IntPtr.Zero)
            {
                return;
            }
            context = SynchronizationContext.Current;
            hookProc = new HookProc(KeyboardProc);
            hHook = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, Marshal.GetHINSTANCE(Assembly.GetExecutingAssembly().GetModules()[0]), 0);
        }

        public void Uninstall()
        {
            if (hHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hHook);
                hHook = IntPtr.Zero;
            }
        }

        private IntPtr KeyboardProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                KBDLLHOOKSTRUCT key = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));
                int msg = wParam.ToInt32();
                if (context != null)
                {
                    context.Send(delegate { Raise(key, msg); }, null);
                }
                else
                {
                    Raise(key, msg);
                }
            }
            return CallNextHookEx(hHook, nCode, wParam, lParam);
        }

        private void Raise(KBDLLHOOKSTRUCT key, int msg)
        {
            VCode = ((key.flags & LLKHF_EXTENDED) != 0) ? 1 : 0;
            ScanCode = key.scanCode;
            KeyEventArgs e = new KeyEventArgs((Keys)key.vkCode);
            if (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN)
            {
                if (OnKeyDown != null)
                {
                    OnKeyDown(this, e);
                }
            }
            else if (msg == WM_KEYUP || msg == WM_SYSKEYUP)
            {
                if (OnKeyUp != null)
                {
                    OnKeyUp(this, e);
                }
            }
        }
    }
}
