/*
 * Works out where the product keeps its files under the common application data folder, reads its
 * settings from the registry, asks a local service whether the license is valid, and runs two
 * timed background loops. The folder getters create any missing folder each time they are read.
 * Each registry getter opens the FileSure key, reads one value and closes the key again. PushPull
 * builds two threads in its constructor and runs them once Start is called. Each pass calls Push
 * or Pull, raises OnPush or OnPull with the result, then waits its delay. PushNow and PullNow call
 * BreakDelay on the matching thread.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using FileSureInterface;
using System.Threading;
using System.Diagnostics;
using Utility;
using System.Net.NetworkInformation;
using System.Security.Authentication;

namespace CloudSupport
{
    public class CloudConfig
    {
        /// <summary>
        /// Reading this creates the folder if it is missing. Every other folder getter builds on
        /// it, so each of them also creates the base folder.
        /// </summary>
        static public string BaseFolder
        {
            get
            {
                string sFolder = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"DorleMex\FileSure");
                if (!Directory.Exists(sFolder))
                    Directory.CreateDirectory(sFolder);
                return sFolder;
            }
        }
        /// <summary>
        /// Reading this creates both the base folder and its Rules subfolder.
        /// </summary>
        static public string LibraryFolder
        {
            get
            {
                string sRulesFolder = Path.Combine(BaseFolder, @"Rules");
                if (!Directory.Exists(sRulesFolder))
                    Directory.CreateDirectory(sRulesFolder);
                return sRulesFolder;
            }
        }
        /// <summary>
        /// Only builds the path. Unlike the folders, the file is never created here, so callers
        /// must cope with it being absent.
        /// </summary>
        static public string SettingsFile
        {
            get
            {
                return Path.Combine(BaseFolder, "Settings.json");
            }
        }
        static public string ArchivesFolder
        {
            get
            {
                string sFolder = System.IO.Path.Combine(BaseFolder, @"Archives");
                if (!Directory.Exists(sFolder))
                    Directory.CreateDirectory(sFolder);
                return sFolder;
            }
        }
    }
    public class MachineConfiguration
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public byte[] Rules { get; set; }
    }
    public class SiteProperties : MachineConfiguration
    {
    }
    /// <summary>
    /// The constructor starts Machines as an empty list, so machines can be added right after
    /// construction.
    /// </summary>
    public class SiteConfiguration : SiteProperties
    {
        public List<MachineConfiguration> Machines { get; set; }
        public SiteConfiguration()
        {
            Machines = new List<MachineConfiguration>();
        }
    }
    public class SystemSettings
    {
        /// <summary>
        /// True only for exactly one site. An empty list gives false, just as two or more sites do.
        /// </summary>
        public bool SingleOrg
        {
            get
            {
                return m_sites.Count == 1;
            }
        }
        public SystemSettings()
        {
            m_sites = new List<SiteConfiguration>();
        }
        public List<SiteConfiguration> m_sites;
    }
    public class FileSureSupport
    {
        static public EventLog EventLog { get; set; }
        /// <summary>
        /// Does nothing until EventLog has been assigned, so early messages are dropped.
        /// </summary>
        static public void WriteToEventLog(string str)
        {
            if( EventLog != null)
                EventLog.WriteEntry(str);
        }
        /// <summary>
        /// In a 64-bit process (IntPtr.Size is 8) the Wow6432Node path is named explicitly. That
        /// path is the same registry view that a 32-bit process on a 64-bit system is redirected
        /// to.
        /// </summary>
        static string DorleMexKeyName()
        {
            string sKeyName;
            if (Environment.OSVersion.Version.Major >= 5 && IntPtr.Size == 8)
                sKeyName = @"SOFTWARE\Wow6432Node\DorleMex Software";
            else
                sKeyName = @"SOFTWARE\DorleMex Software";
            return sKeyName;
        }
        /// <summary>
        /// CreateSubKey opens the key if it exists or creates it, and in both cases opens it for
        /// writing. This therefore needs write rights under HKLM. The parent key is closed here.
        /// The caller owns the returned key and must close it, as GetStringValue and GetIntValue
        /// do.
        /// </summary>
        static Microsoft.Win32.RegistryKey GetFileSureKey()
        {
            //failsafe to insure DorleMex and DorleMex\filesure keys exist
            Microsoft.Win32.RegistryKey dorleMexKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(DorleMexKeyName());
        
            Microsoft.Win32.RegistryKey fileSureKey = dorleMexKey.CreateSubKey("FileSure");
            dorleMexKey.Close();
            return fileSureKey;
        }
        /// <summary>
        /// A missing value also yields defaultValue, because it is passed to GetValue as the
        /// fallback.
        /// </summary>
        static string GetStringValue(string valueName, string defaultValue)
        {
            Microsoft.Win32.RegistryKey regKey = GetFileSureKey();
            string result = defaultValue;
            try
            {
                // The cast throws when the value holds something other than a string. That
                // exception is swallowed, so the caller gets defaultValue.
                result = (string)regKey.GetValue(valueName, defaultValue);
            }
            catch (Exception) { }
            // The catch swallows the cast failure, so the key is closed on both paths.
            regKey.Close();
            return result;
        }
        /// <summary>
        /// Follows the same open, read and close pattern as GetStringValue, but for integer values.
        /// </summary>
        static int GetIntValue(string valueName, int defaultValue)
        {
            Microsoft.Win32.RegistryKey regKey = GetFileSureKey();
            int result = defaultValue;
            try
            {
                // A value stored as anything but a DWORD fails the cast. The caller then gets
                // defaultValue.
                result = (int)regKey.GetValue(valueName, defaultValue);
            }
            catch (Exception) { }
            regKey.Close();
            return result;
        }
        static public string MasterName
        {
            get
            {
                return GetStringValue("MasterMachine", "");
            }
        }
        static public string OrganizationID
        {
            get
            {
                // Strips braces and spaces, then lowercases. For example "{AB12-CD34}" becomes
                // "ab12-cd34", so IDs stored with or without braces come out the same. A missing
                // value stays "".
                return GetStringValue("OrganizationID", "").Replace("{", "").Replace("}", "").Replace(" ", "").ToLower();
            }
        }
        static public string LogFolder
        {
            get
            {
                return GetStringValue("LogFolder", "");
            }
        }
        static public string DataFolder
        {
            get
            {
                // When RootPath is absent, Path.Combine("", "Data") gives the relative path
                // "Data". A failed creation is only logged and the path is still returned, so the
                // folder may not exist.
                string dataFolder = Path.Combine(GetStringValue("RootPath", ""), "Data");
                if( !Directory.Exists( dataFolder ))
                    try
                    {
                        Directory.CreateDirectory(dataFolder);
                    }
                    catch (Exception e)
                    {
                        BSSLog.Error(e);
                    }
                return dataFolder;
            }
        }
        static public int PushSummaryInterval
        {
            get
            {
                // Returned as stored, without the minute-to-millisecond conversion that
                // PullCloudRegInterval applies.
                return GetIntValue("PushSummaryInterval", 1 );
            }
        }
        static public int PushLogInterval
        {
            get
            {
                return GetIntValue("PushLogInterval", 10);
            }
        }
        static public int PullCloudRegInterval
        {
            get
            {
                // The result is in milliseconds, e.g. the default 5 minutes gives 5 * 1000 * 60 =
                // 300000.
                return GetIntValue("PullCloudRegInterval", 5) * 1000 * 60; // minutes
            }
        }
        /// <summary>
        /// Connects to the service on the loopback address. If no service answers, it returns false
        /// with bServiceFound false and userData left unchanged. dtExpires and bIsEval already hold
        /// MinValue and false at that point. Otherwise every detail comes from GetLicenseDetails
        /// and is logged. The result is the service's bValid flag.
        /// </summary>
        static public bool ValidLicense(ref Hashtable userData, out bool bServiceFound, ref DateTime dtExpires, ref bool bIsEval)
        {
            using (BSSLog.Log.InfoCall())
            {
                bServiceFound = false;
                string serverName = "";
                bIsEval = false;
                bool bEvalExpired = false;
                int iDaysLeftInEval = 0;
                bool bExpired = false;
                bool bValid = false;
                dtExpires = DateTime.MinValue;
                string userDataStr = "";
                IFileSureService service = Helper.ConnectToService("127.0.0.1", ref serverName);
                if (service != null)
                {
                    bServiceFound = true;
                    service.GetLicenseDetails(ref bIsEval, ref bEvalExpired, ref iDaysLeftInEval, ref bExpired, ref bValid, ref dtExpires, ref userDataStr);
                    BSSLog.Info($"bIsEval:{bIsEval}, bEvalExpired:{bEvalExpired}, iDaysLeftInEval:{iDaysLeftInEval}, bExpired:{bExpired}, bValid:{bValid}, dtExpires:{dtExpires}, userDataStr:{userDataStr}");

                }
                else
                {
                    return false;
                }
                // userDataStr is split on '#' into the caller's table. This is reached only after
                // the service was found.
                userData = UsefulFunctions.StringToHashTable(userDataStr, '#');
                return bValid;
            }
        }
        /// <summary>
        /// For callers that need only validity and user data. The expiry date and evaluation flag
        /// are thrown away.
        /// </summary>
        static public bool ValidLicense(ref Hashtable userData, out bool bServiceFound)
        {
            using( BSSLog.Log.InfoCall() )
            {
                DateTime dtExpires = DateTime.MinValue;
                bool bIsEval = false;
                return ValidLicense(ref userData, out bServiceFound, ref dtExpires, ref bIsEval);
            }
        }
    }
    public class BoolEventArgs : EventArgs
    {
        public bool BoolValue { get; set; }
    }
    public class PushPull
    {
        BSSThreadManagment m_pushThread;
        BSSThreadManagment m_pullThread;
        public int PushDelay { get; set; }
        public int PullDelay { get; set; }

        /// <summary>
        /// Both threads are created but not started here. Push waits 30 * 1000 * 60 = 1,800,000 ms
        /// and pull waits 24 * 60 * 60 * 1000 = 86,400,000 ms. Each loop reads its delay property
        /// on every pass, so a new value applies from the next wait.
        /// </summary>
        public PushPull()  
        {
            using (BSSLog.Log.InfoCall()) 
            {
                m_pushThread = new BSSThreadManagment("Push Thread");
                m_pushThread.m_thread = new Thread(new ThreadStart(PushThread));
                m_pullThread = new BSSThreadManagment("Pull Thread");
                m_pullThread.m_thread = new Thread(new ThreadStart(PullThread));

                PushDelay = (30*1000*60); // milliseconds;
                PullDelay = (24 * 60 * 60 * 1000); // milliseconds;
            }
        }
        /// <summary>
        /// These are raised on the worker threads with a BoolEventArgs as the args. Handlers must
        /// cast the args to read the result and must do their own cross-thread marshalling.
        /// </summary>
        public EventHandler OnPull, OnPush;  

        /// <summary>
        /// Nothing runs until this is called. Both loops then start together.
        /// </summary>
        public virtual void Start()
        {
            using (BSSLog.Log.InfoCall())
            {
                m_pushThread.Start();
                m_pullThread.Start();
            }
        }
        /// <summary>
        /// Each loop checks m_bStop only at the top of a pass, so a Push or Pull already running is
        /// allowed to finish.
        /// </summary>
        public virtual void Stop()
        {
            using (BSSLog.Log.InfoCall())
            {
                m_pushThread.Stop();
                m_pullThread.Stop();
            }
        }
        public virtual void PushNow()
        {
            using (BSSLog.Log.InfoCall())
            {
                m_pushThread.BreakDelay();
            }
        }
        public virtual void PullNow()
        {
            using (BSSLog.Log.InfoCall())
            {
                m_pullThread.BreakDelay();
            }
        }
        private void PushThread()
        {
            using (BSSLog.Log.InfoCall())
            {
                // The first push comes 5 seconds after start, while the pull loop starts its first
                // pass at once.
                Thread.Sleep(5000);
                while (!m_pushThread.m_bStop)
                {
                    m_pushThread.ResetDelay();
                    bool success = Push();
                    // Raised after every pass, whether Push succeeded or failed.
                    if (OnPush != null)
                        OnPush(this, new BoolEventArgs() {BoolValue = success} );
                    m_pushThread.Delay(PushDelay);
                }
            }
        }
        private void PullThread()
        {
            using (BSSLog.Log.InfoCall())
            {
                while (!m_pullThread.m_bStop)
                {
                    m_pullThread.ResetDelay();
                    bool success = Pull();
                    if (OnPull != null)
                        OnPull(this, new BoolEventArgs() { BoolValue = success } );
                    m_pullThread.Delay(PullDelay);
                }
            }
        }
        /// <summary>
        /// The base versions report failure, so a plain PushPull raises OnPush and OnPull with
        /// false on every pass. Subclasses override these to do the real work.
        /// </summary>
        public virtual bool Push()
        {
            return false;
        }
        public virtual bool Pull()
        {
            return false;
        }
    }
}
