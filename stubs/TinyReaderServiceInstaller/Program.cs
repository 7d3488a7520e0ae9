// Stand-in for the lock service's installer, an outside program that cannot be had here. It
// installs nothing: it leaves a trace that it ran (TinyReaderServiceInstaller.log in the folder it
// is run in, which ElnoLix sets to the installer's own) and ends with success.
using System;
using System.IO;

namespace TinyReaderServiceInstaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            File.AppendAllText(Path.Combine(Environment.CurrentDirectory, "TinyReaderServiceInstaller.log"), DateTime.Now.ToString("s") + " ran" + Environment.NewLine);
            return 0;
        }
    }
}
