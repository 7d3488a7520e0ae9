using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ElnoLix.Common;

namespace ElnoLix
{
    public static class Utility
    {
        #region Process

        /// <summary>
        /// Ends every running process whose name contains the given text.
        /// </summary>
        public static void KillProcessLikeName(string processName)
        {
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    if (process.ProcessName.IndexOf(processName, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                }
                catch (Exception)
                {
                    // The process ended meanwhile or may not be ended by this user.
                }
            }
        }

        /// <summary>
        /// Runs the file of that folder. True only when it ran and, if it is waited for, ended
        /// with exit code 0; a missing file gives false.
        /// </summary>
        public static bool ExecuteFile(string folder, string fileName, string arguments, bool useShellExecute, bool waitForExit, bool hidden)
        {
            string filePath = folder + Folder.SYSTEM32 + fileName;
            if (!File.Exists(filePath))
                return false;
            //-------------------------------------
            var startInfo = new ProcessStartInfo(filePath, arguments ?? string.Empty)
            {
                WorkingDirectory = folder,
                UseShellExecute = useShellExecute,
                CreateNoWindow = hidden,
                WindowStyle = hidden ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal
            };
            using (var process = Process.Start(startInfo))
            {
                if (process == null)
                    return false;
                if (!waitForExit)
                    return true;
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }

        #endregion

        #region ActiveX

        /// <summary>
        /// Registers the file with regsvr32 of the system folder, as Windows does it.
        /// </summary>
        public static bool RegisterActiveX(string filePath)
        {
            return Regsvr32("/s \"" + filePath + "\"");
        }

        /// <summary>
        /// Unregisters the file with regsvr32, then deletes it.
        /// </summary>
        public static bool UnRegisterAndDeleteActiveX(string filePath, bool silent)
        {
            bool unregistered = Regsvr32("/u " + (silent ? "/s " : "") + "\"" + filePath + "\"");
            if (File.Exists(filePath))
                File.Delete(filePath);
            return unregistered;
        }

        private static bool Regsvr32(string arguments)
        {
            return ExecuteFile(Environment.GetFolderPath(Environment.SpecialFolder.System), "regsvr32.exe", arguments, false, true, true);
        }

        #endregion

        #region Data

        public static byte[] GetBytesFromFile(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Up to count items from start on; the slice stops at the end of the data.
        /// </summary>
        public static List<byte> GetBytes(List<byte> data, int start, int count)
        {
            return data.Skip(start).Take(count).ToList();
        }

        /// <summary>
        /// Writes Arabic Yeh and Kaf as the Persian letters that Windows' Persian keyboard uses.
        /// </summary>
        public static string ToWindowsLanguage(this string text)
        {
            return text.Replace('\u064A', '\u06CC').Replace('\u0643', '\u06A9');
        }

        #endregion
    }
}
