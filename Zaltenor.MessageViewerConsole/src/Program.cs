/*
 * Runs MailDex.exe from this executable's directory as a child process, passing on its own
 * arguments, and acts as a console front end for it. Main first loads the log4net setup from an
 * embedded resource and rebuilds the argument string. It then starts the child and relays each
 * non-empty line of the child's output and error streams to its own console through two event
 * handlers. Its exit code becomes the child's, or 1 if starting or waiting fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace Zaltenor.MessageViewerConsole
{
    class Program
    {
        static string TargetProgram = "MailDex.exe";

        static void Main(string[] args)
        {
            using (var streamLog4netConfig = Assembly.GetExecutingAssembly().GetManifestResourceStream("MailDexConsole.config.log4net"))
            {
                XmlConfigurator.Configure(streamLog4netConfig);
            }
            var proc = new Process();
            var commandLine = string.Empty;
            // Each argument is wrapped in quotes unless it already starts and ends with one, so
            // spaces survive. For example, a b and "c" become "a b" "c".
            foreach (string arg in args)
            {
                if (commandLine.Length > 0)
                    commandLine += " ";

                if (arg.StartsWith("\"") && arg.EndsWith("\""))
                    commandLine = commandLine + arg;
                else
                    commandLine = commandLine + "\"" + arg + "\"";
            }

            // Uses the directory of the invoked executable, so the child is found beside it rather
            // than in the working directory.
            string sDir = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]);


            proc.StartInfo.FileName = Path.Combine(sDir, TargetProgram);
            proc.StartInfo.Arguments = commandLine;
            // Shell execution must be off for stream redirection to work.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.RedirectStandardOutput = true;

            proc.OutputDataReceived += _Process_OutputDataReceived;
            proc.ErrorDataReceived += _Process_ErrorDataReceived;

            try
            {
                proc.Start();
                // Asynchronous reads can only begin after Start, and they feed the two handlers
                // below until the child exits.
                proc.BeginErrorReadLine();
                proc.BeginOutputReadLine();
                proc.WaitForExit();
                Environment.ExitCode = proc.ExitCode;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // Reports failure, such as a missing target executable, with exit code 1.
                Environment.ExitCode = 1;
            }
        }

        private static void _Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null value marks the end of the stream. Empty lines are dropped as well.
            if (!string.IsNullOrEmpty(e.Data))
            {
                Console.Error.WriteLine(e.Data);
                Console.Error.Flush();
            }
        }

        private static void _Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if(!string.IsNullOrEmpty(e.Data))
            {
                Console.Out.WriteLine(e.Data);
                Console.Out.Flush();
            }
        }
    }
}
