/*
 * Declares the user32 entry points needed to send window messages, such as the read-only toggle
 * for edit controls, and to walk a window's child windows through a callback.
 */
using System;
using System.Runtime.InteropServices;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    internal static class NativeMethods
    {
        /// <summary>Edit control message: sets or clears the read-only style.</summary>
        internal const int EM_SETREADONLY = 0x00CF;

        #region API-Function definition

        /// <summary>
        /// CharSet.Auto resolves to SendMessageW on Unicode platforms, and the IntPtr parameters
        /// stay pointer-sized in both 32- and 64-bit processes.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd,
                                                 int    msg,
                                                 IntPtr wParam,
                                                 IntPtr lParam);

        /// <summary>
        /// Returning false stops the enumeration early, while returning true moves on to the next
        /// child.
        /// </summary>
        internal delegate bool EnumChildWindowsCallBack(IntPtr hwnd, IntPtr lParam);

        /// <summary>
        /// Visits descendants at every depth and hands lParam unchanged to each callback.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int EnumChildWindows(IntPtr                 hWndParent,
                                                   EnumChildWindowsCallBack lpEnumFunc,
                                                   IntPtr                 lParam);

        #endregion API-Function definition
    }
}
