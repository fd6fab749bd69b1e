// Stand-in for the message viewer that both programs start, built as MailDex.exe and MailDex32.exe:
// it names the file it was started as, prints each message file's lines and exits with the count
// of arguments that name no readable file.
using System;
using System.IO;

namespace MailDex
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine(Path.GetFileName(Environment.GetCommandLineArgs()[0]));
            int unread = 0;
            foreach (string arg in args)
            {
                try
                {
                    foreach (string line in File.ReadAllLines(arg))
                        Console.WriteLine(line);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    unread++;
                }
            }
            return unread;
        }
    }
}
