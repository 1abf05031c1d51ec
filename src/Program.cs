using System;
using Microsoft.Win32;

namespace set_env
{
    class Program
    {
        static RegistryKey GetRegistryTarget(string target)
        {
            switch(target)
            {
                case "USER":
                    return Registry.CurrentUser.OpenSubKey("Environment\\");
                // Any target other than "USER" falls through to the machine-wide key.
                default:
                    return Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment\");
            }
        }

        static string GetVarValue(RegistryKey key,string name)
        {
            if( key == null)
            {
                return "";
            }
            // Reads the raw stored text so %VAR% references are written back unexpanded instead of
            // being frozen to their current values.
            return key.GetValue(name,"",RegistryValueOptions.DoNotExpandEnvironmentNames).ToString();
        }

        static EnvironmentVariableTarget GetTarget(string target)
        {
            switch(target)
            {
                case "USER":
                    return EnvironmentVariableTarget.User;
                default:
                    return EnvironmentVariableTarget.Machine;
            }
        }

        static void Main(string[] args)
        {
            if (args.Length == 4)
            {
                string target = args[0];
                string action = args[1];
                string name = args[2];
                // Strips every caret from the value.
                string value = args[3].Replace("^","");

                // APPEND actually prepends: the new value goes before the existing one, separated
                // by ";". Example: value "C:\bin", current "C:\a" gives "C:\bin;C:\a". A substring
                // match counts as present, so "C:\b" is skipped when "C:\bin" exists.
                if (action == "APPEND")
                {
                    string current = GetVarValue(GetRegistryTarget(target), name);

                    if( !current.Contains(value) )
                    {
                        value = value + ";" + current;
                    } else
                    {
                        value = current;
                    }
                }

                Environment.SetEnvironmentVariable(name, value, GetTarget(target));
            }
            else
            {
                Console.WriteLine(@"set-env.exe {USER | MACHINE} {NEW | APPEND} {name} {value}");
            }
        }
    }
}
