/*
 * Runs the console and launcher executables under mono against message files written to a fresh
 * temporary directory, and checks their standard output, error text and exit code. Each test
 * builds its arguments with Messages and passes them to Run, which drains both output streams
 * before reading the exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class ProgramTests : IDisposable
{
    static readonly string Bin = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../bin"));
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own directory, which
    /// Dispose deletes recursively.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(dir, true);

    static (string Out, string Err, int Code) Run(string exe, params string[] args)
    {
        var info = new ProcessStartInfo("mono") { RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(exe);
        foreach (var arg in args)
            info.ArgumentList.Add(arg);
        using var process = Process.Start(info);
        // Standard error is read asynchronously while standard output is read synchronously, so a
        // child that fills one pipe cannot stall waiting on the other.
        var err = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (output, err.Result, process.ExitCode);
    }

    string[] Messages(params string[] more)
    {
        File.WriteAllText(Path.Combine(dir, "first mail.eml"), "From: a\n\nBody a\n");
        File.WriteAllText(Path.Combine(dir, "second mail.eml"), "From: b\n\nBody b\n");
        // The second path carries literal quote characters, and the expected outputs require it to
        // be read just like the first.
        return [Path.Combine(dir, "first mail.eml"), "\"" + Path.Combine(dir, "second mail.eml") + "\"", .. more];
    }

    [Fact]
    public void ConsoleRelaysViewerLinesWithoutBlanksAndExitsWithItsCode()
    {
        var (output, err, code) = Run(Path.Combine(Bin, "ZaltenorMessageViewerConsole.exe"), Messages(Path.Combine(dir, "missing.eml")));
        // The message bodies contain blank lines, so this expects the console to drop them while
        // relaying every other line in order.
        Assert.Equal("MailDex.exe\nFrom: a\nBody a\nFrom: b\nBody b\n", output);
        Assert.Matches("^[^\n]*missing\\.eml[^\n]*\n$", err);
        Assert.Equal(1, code);
    }

    [Fact]
    public void LauncherStartsTheBuildForThisOsWithEachName()
    {
        // The expected first line is the executable name, which depends on the operating system's
        // bitness.
        var build = Environment.Is64BitOperatingSystem ? "MailDex.exe" : "MailDex32.exe";
        Assert.Equal((build + "\nFrom: a\n\nBody a\nFrom: b\n\nBody b\n", "", 0), Run(Path.Combine(Bin, "MailDexStub.exe"), Messages()));
    }

    [Fact]
    public void WithNoViewerBesideThemConsoleExitsWithOneAndLauncherIsSilent()
    {
        // Only these files are copied, so no viewer executable sits beside them in the temporary
        // directory.
        foreach (var file in new[] { "ZaltenorMessageViewerConsole.exe", "log4net.dll", "MailDexStub.exe" })
            File.Copy(Path.Combine(Bin, file), Path.Combine(dir, file));
        var console = Run(Path.Combine(dir, "ZaltenorMessageViewerConsole.exe"), "x.eml");
        Assert.NotEqual("", console.Out.Trim());
        Assert.Equal(1, console.Code);
        Assert.Equal(("", "", 0), Run(Path.Combine(dir, "MailDexStub.exe"), "x.eml"));
    }
}
