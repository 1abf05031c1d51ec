// Stand-in for Windows: off it, Mono stores no User or Machine variables, so this class keeps them
// in the registry as Windows does. Inside namespace set_env it is found before System.Environment.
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
