/*
 * Declares the shell32 SHChangeNotify import, which the installer calls with the
 * association-changed event to make Explorer refresh.
 */
using System;
using System.Runtime.InteropServices;

namespace SetUpAfterCommand
{
    public static class Win32Api
    {
        [DllImport("shell32.dll",EntryPoint="SHChangeNotify")]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);
    }

}
