// Stand-in for Windows, which this machine lacks. Off Windows, Mono's System.Environment stores
// nothing for the User and Machine targets; this class keeps them where Windows does, in the
// registry, which Mono keeps in files. Inside namespace set_env it is found before System.Environment.
using System;
using Microsoft.Win32;

namespace set_env
{
    static class Environment
    {
        public static void SetEnvironmentVariable(string name, string value, EnvironmentVariableTarget target)
        {
            RegistryKey root = target == EnvironmentVariableTarget.User ? Registry.CurrentUser : Registry.LocalMachine;
            string path = target == EnvironmentVariableTarget.User ? "Environment" : @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
            using (RegistryKey key = root.CreateSubKey(path))
            {
                if (string.IsNullOrEmpty(value))
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value);
                }
            }
        }
    }
}
