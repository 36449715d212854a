using System;
using System.Runtime.InteropServices;

namespace Telviren.Tools.PositionFixer {
    internal static class NativeMethods {
        /// <summary>
        /// Sends a window message through Win32. Other systems (Mono's Windows Forms) have no
        /// user32: there the message is not sent and zero is returned.
        /// </summary>
        internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) {
            return Environment.OSVersion.Platform == PlatformID.Win32NT
                ? SendMessageW(hWnd, msg, wParam, lParam)
                : IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
