/*
 * Starts MailDex.exe on a 64-bit OS, else MailDex32.exe, from this program's own folder, passing
 * its arguments along; nothing happens if that file is missing.
 */
using System;
using System.IO;

namespace MailDexStub
{
    class Program
    {
        static void Main(string[] args)
        {
            string binFileName = String.Empty;
            // This checks the OS, not this process, so a 32-bit stub on 64-bit Windows still picks
            // MailDex.exe.
            if (Environment.Is64BitOperatingSystem)
                binFileName = "MailDex.exe";
            else
                binFileName = "MailDex32.exe";

            // Element zero is this program's own path, so the target is looked up beside the stub.
            string binPath = Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), binFileName);

            if (File.Exists(binPath))
            {
                string commandLine = String.Empty;
                foreach (string arg in args)
                {
                    if (commandLine.Length > 0)
                        commandLine += " ";

                    // If the argument is already quoted, then leave the quotes as is
                    // Otherwise, escape arguments with quotes
                    if (!arg.StartsWith("\"") || !arg.EndsWith("\""))
                        commandLine += "\"" + arg + "\"";
                    else
                        commandLine += arg;
                }

                System.Diagnostics.Process.Start(binPath, commandLine);
            }
        }
    }
}
