using System;
using System.Diagnostics;
using Xunit;

public class ProgramTests
{
    // Each run is its own mono process, as a user runs it.
    static string Run(string arguments)
    {
        var start = new ProcessStartInfo("mono", "set-env.exe " + arguments)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
        };
        using (Process process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void WrongArgumentCountPrintsUsage()
    {
        Assert.Equal("set-env.exe {USER | MACHINE} {NEW | APPEND} {name} {value}", Run("USER NEW FOO").Trim());
    }
}
