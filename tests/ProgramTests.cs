/*
 * Runs set-env.exe under mono and checks what it prints or leaves in the registry: usage text,
 * carets dropped from a new User variable, and prepending to a Machine variable. A fresh
 * GUID-based name per test keeps runs apart.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using Xunit;

public class ProgramTests
{
    // Each run is its own mono process, as a user runs it: Mono's registry caches keys per process.
    // Mono splits the argument string like a shell, so a backslash is doubled.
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
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    static string NewName() => "SET_ENV_TEST_" + Guid.NewGuid().ToString("N");

    [Fact]
    public void WrongArgumentCountPrintsUsage()
    {
        // Three arguments instead of four gets the usage line; Trim drops the trailing newline.
        Assert.Equal("set-env.exe {USER | MACHINE} {NEW | APPEND} {name} {value}", Run("USER NEW FOO").Trim());
    }

    [Fact]
    public void NewStoresUserVariableWithoutCarets()
    {
        string name = NewName();
        Run("USER NEW " + name + " a^b");
        Assert.Equal("ab", Registry.CurrentUser.OpenSubKey("Environment").GetValue(name));
    }

    [Fact]
    public void AppendPutsValueInFrontOfMachineVariableOnce()
    {
        string name = NewName(), path = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
        // Seeded as ExpandString holding %SystemRoot%, so the check below shows that kind and text
        // survive.
        using (RegistryKey created = Registry.LocalMachine.CreateSubKey(path)) created.SetValue(name, @"%SystemRoot%\a", RegistryValueKind.ExpandString);
        Run("MACHINE APPEND " + name + @" C:\\bin");
        Run("MACHINE APPEND " + name + @" C:\\bin");
        Run("MACHINE APPEND " + name + @" C:\\b");
        RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
        // The repeated C:\bin stays once, while C:\b counts as a separate entry and goes in front.
        Assert.Equal(@"C:\b;C:\bin;%SystemRoot%\a", key.GetValue(name, "", RegistryValueOptions.DoNotExpandEnvironmentNames));
        Assert.Equal(RegistryValueKind.ExpandString, key.GetValueKind(name));
    }
}
