/*
 * Registers or unregisters a COM server in-process, as regsvr32 does. The DLL is loaded, its named
 * export is looked up and called with no arguments, and a failing HRESULT from that call becomes
 * an exception. Load and lookup failures throw Win32Exception, which reads the error code that
 * SetLastError = true keeps.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ElnoLix
{
    /// <summary>
    /// Calls a COM server's own DllRegisterServer or DllUnregisterServer, as Windows does it.
    /// </summary>
    public static class ComRegistar
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// GetProcAddress exists only in an ANSI form, because export names are ANSI strings.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr module);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int ServerEntryPoint();

        public static void RegisterCom(string filePath)
        {
            CallServer(filePath, "DllRegisterServer");
        }

        public static void UnregisterCom(string filePath)
        {
            CallServer(filePath, "DllUnregisterServer");
        }

        private static void CallServer(string filePath, string entryPoint)
        {
            IntPtr module = LoadLibrary(filePath);
            if (module == IntPtr.Zero)
                throw new Win32Exception();
            try
            {
                IntPtr address = GetProcAddress(module, entryPoint);
                if (address == IntPtr.Zero)
                    throw new Win32Exception();
                var server = (ServerEntryPoint)Marshal.GetDelegateForFunctionPointer(address, typeof(ServerEntryPoint));
                // A negative HRESULT throws; S_OK and other success codes return normally.
                Marshal.ThrowExceptionForHR(server());
            }
            finally
            {
                // Runs both on success and when anything above throws, so the module is not left
                // loaded.
                FreeLibrary(module);
            }
        }
    }
}
