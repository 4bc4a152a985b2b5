using System;
using System.Collections;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Utility
{
    public static class UsefulFunctions
    {
        private static readonly IntPtr HWND_BROADCAST = (IntPtr)0xffff;

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode)]
        private static extern uint Win32RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", EntryPoint = "SendNotifyMessage", CharSet = CharSet.Unicode)]
        private static extern bool Win32SendNotifyMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode)]
        private static extern int Win32GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", EntryPoint = "SetWindowText", CharSet = CharSet.Unicode)]
        private static extern bool Win32SetWindowText(IntPtr hWnd, string lpString);

        /// <summary>
        /// The id of a window message shared by every program that registers the same name; 0
        /// when it can't be registered.
        /// </summary>
        public static uint RegisterWindowMessage(string name)
        {
            try
            {
                return Win32RegisterWindowMessage(name);
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return 0;
        }

        /// <summary>
        /// Posts msg to every top-level window without waiting for them; 1 when it was sent.
        /// </summary>
        public static int BroadcastNotifyMessage(uint msg, int wParam, int lParam)
        {
            try
            {
                return Win32SendNotifyMessage(HWND_BROADCAST, msg, (IntPtr)wParam, (IntPtr)lParam) ? 1 : 0;
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return 0;
        }

        public static string GetWindowText(IntPtr hWnd)
        {
            try
            {
                StringBuilder sb = new StringBuilder(1024);
                Win32GetWindowText(hWnd, sb, sb.Capacity);
                return sb.ToString();
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return "";
        }

        public static void SetWindowText(IntPtr hWnd, string text)
        {
            try
            {
                Win32SetWindowText(hWnd, text);
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
        }

        /// <summary>
        /// The first processor's id from WMI, "" where it can't be read.
        /// </summary>
        public static string GetCPUID()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                        return Convert.ToString(mo["ProcessorId"]);
                }
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return "";
        }

        /// <summary>
        /// The InstallType value of the FileSure key, "" when absent.
        /// </summary>
        public static string GetInstallType()
        {
            string keyName = IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\DorleMex Software\FileSure" : @"SOFTWARE\DorleMex Software\FileSure";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, false))
                {
                    if (key != null)
                        return Convert.ToString(key.GetValue("InstallType", ""));
                }
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return "";
        }

        /// <summary>
        /// "key=value" pairs split at separator; a pair without '=' gets an empty value.
        /// </summary>
        public static Hashtable StringToHashTable(string text, char separator)
        {
            Hashtable ht = new Hashtable();
            foreach (string pair in text.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0)
                    ht[pair] = "";
                else
                    ht[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            return ht;
        }

        /// <summary>
        /// An int value from a full key path such as HKEY_CURRENT_USER\Software\…, or
        /// defaultValue when the key or value is missing or not a number.
        /// </summary>
        public static int LoadFromReg(string fullKeyPath, string valueName, int defaultValue)
        {
            try
            {
                object value = Registry.GetValue(fullKeyPath, valueName, defaultValue);
                if (value != null)
                    return Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return defaultValue;
        }
    }
}
