/*
 * Sets a user or machine environment variable from the command line, either replacing it (NEW) or
 * putting a value in front of its current list (APPEND). For APPEND the current value is read raw
 * from the registry, written back through Environment.SetEnvironmentVariable, and then rewritten
 * as an expandable string if it was one.
 */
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
                default:
                    // Any target other than "USER", including a misspelling, selects the machine
                    // key, matching GetTarget.
                    return Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment\");
            }
        }

        static string GetVarValue(RegistryKey key,string name)
        {
            if( key == null)
            {
                return "";
            }
            // A missing key or value gives "", which APPEND treats as empty, and %VAR% references
            // stay unexpanded so they are written back unchanged.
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
                // Every caret is removed from the value before it is used.
                string value = args[3].Replace("^","");
                string expandable = null;

                // APPEND actually prepends: the new value goes before the existing one, separated
                // by ";". Example: value "C:\bin", current "C:\a" gives "C:\bin;C:\a". It is skipped
                // when already an entry. An expandable string stays one.
                if (action == "APPEND")
                {
                    RegistryKey key = GetRegistryTarget(target);
                    string current = GetVarValue(key, name);
                    // The kind check runs only when current is non-empty, so a null key is never
                    // queried, and key.Name is the full path Registry.SetValue needs.
                    if (current != "" && key.GetValueKind(name) == RegistryValueKind.ExpandString) expandable = key.Name;
                    key?.Dispose();

                    // Entries are compared whole and case-sensitively.
                    if( Array.IndexOf(current.Split(';'), value) < 0 )
                    {
                        value = current == "" ? value : value + ";" + current;
                    } else
                    {
                        value = current;
                    }
                }

                Environment.SetEnvironmentVariable(name, value, GetTarget(target));
                if (expandable != null)
                {
                    // This must follow the plain-string write so the expandable kind is restored.
                    Registry.SetValue(expandable, name, value, RegistryValueKind.ExpandString);
                }
            }
            else
            {
                Console.WriteLine(@"set-env.exe {USER | MACHINE} {NEW | APPEND} {name} {value}");
            }
        }
    }
}
