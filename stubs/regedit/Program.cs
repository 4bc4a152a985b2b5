// Stand-in for Windows' regedit, as SlaveToAzure runs it: "regedit.exe /s FILE" imports a .reg
// file's keys with their string and dword values into the registry.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace regedit
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2 || args[0].ToLower() != "/s")
            {
                Console.WriteLine("usage: regedit.exe /s FILE.reg");
                return 2;
            }
            try
            {
                Import(args[1]);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 1;
            }
        }

        static void Import(string file)
        {
            RegistryKey key = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                Match m;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (key != null)
                        key.Close();
                    // A "[-HKEY_…]" header reaches OpenKey with its dash and throws for an unknown
                    // hive, which makes Main return 1. Windows' regedit deletes that key instead.
                    key = OpenKey(line.Substring(1, line.Length - 2));
                }
                else if (key != null && (m = Regex.Match(line, "^(@|\"((?:[^\"\\\\]|\\\\.)*)\")=(.*)$")).Success)
                {
                    string name = m.Groups[1].Value == "@" ? "" : Unescape(m.Groups[2].Value);
                    string data = m.Groups[3].Value;
                    // Only dword and quoted string data are written. Lines such as hex:, hex(2):,
                    // hex(7): or "=-" are skipped here, while Windows' regedit imports those
                    // values or deletes them.
                    if (data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
                        key.SetValue(name, unchecked((int)Convert.ToUInt32(data.Substring(6), 16)), RegistryValueKind.DWord);
                    else if (data.StartsWith("\"") && data.EndsWith("\"") && data.Length >= 2)
                        key.SetValue(name, Unescape(data.Substring(1, data.Length - 2)), RegistryValueKind.String);
                }
            }
            if (key != null)
                key.Close();
        }

        static RegistryKey OpenKey(string path)
        {
            int slash = path.IndexOf('\\');
            string hive = slash < 0 ? path : path.Substring(0, slash);
            string sub = slash < 0 ? "" : path.Substring(slash + 1);
            RegistryKey root;
            switch (hive.ToUpper())
            {
                case "HKEY_LOCAL_MACHINE": root = Registry.LocalMachine; break;
                case "HKEY_CURRENT_USER": root = Registry.CurrentUser; break;
                case "HKEY_CLASSES_ROOT": root = Registry.ClassesRoot; break;
                case "HKEY_USERS": root = Registry.Users; break;
                default: throw new FormatException("Unknown hive: " + hive);
            }
            return sub.Length == 0 ? root : root.CreateSubKey(sub);
        }

        static string Unescape(string s)
        {
            return Regex.Replace(s, "\\\\(.)", "$1");
        }
    }
}
