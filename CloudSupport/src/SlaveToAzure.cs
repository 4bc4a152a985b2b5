/*
 * Runs as a polling client for Azure: it pulls an organisation registry file, imports it silently
 * with regedit, and pushes summaries and logs, each on its own interval in minutes. The
 * constructor sets the push and pull delays for the base class. Pull only applies the registry
 * file. Push compares each interval with its last-push timestamp.
 */
using System;
using FSCloudWebAPI;
using Utility;

namespace CloudSupport
{
    public class SlaveToAzure : TalkToAzure
    {
        private string m_logfolder;
        private string m_dataFolder;

        public SlaveToAzure(string logfolder, string dataFolder) : base(logfolder, "", dataFolder)
        {
            PushDelay = 30000; //30 seconds
            m_logfolder = logfolder;
            m_dataFolder = dataFolder;
            // The pull delay comes from the configured cloud registry interval rather than a fixed
            // value.
            PullDelay = FileSureSupport.PullCloudRegInterval;

            DumpSettings();
        }

        private bool PullAndApplyCloudReg()
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    string file = PullCloudRegForOrg();
                    // A null or empty path means there is nothing to import, so the method falls
                    // through and returns false.
                    if (string.IsNullOrEmpty(file) == false)
                    {
                        BSSLog.Info("Running command: " + "regedit.exe / s " + file);
                        // The path is quoted so spaces survive, and /s imports without prompts.
                        using (var p = System.Diagnostics.Process.Start("regedit.exe", "/s \"" + file + "\""))
                        {
                            // Waits for regedit to finish; the exit code is only logged and does
                            // not change the result.
                            p.WaitForExit();

                            BSSLog.Info(String.Format("Process.Start result: {0}", p.ExitCode));
                        }

                        return true;
                    }
                    else
                        BSSLog.Log.Warn("cloud.reg not applied.  Most likely it didn't change");
                }
                catch (Exception ex) { BSSLog.Error(ex); }

                return false;
            }
        }
        private bool PullFileUpdates()
        {
            using (BSSLog.Log.InfoCall())
            {
            }

            return false;
        }
        
        public override bool Pull()
        {
            using (BSSLog.Log.InfoCall())
            {
                return PullAndApplyCloudReg();//only Slave should pull the .reg file
            }
        }


        public override bool Push()
        {
            bool bRet = false;

            using (BSSLog.Log.InfoCall())
            {
                // An interval of zero or less disables that push. With an interval of 60 and a
                // last push 61 minutes ago, the push runs.
                try
                {
                    // --------------> Initiate Summary push process only on interval
                    if (FileSureSupport.PushSummaryInterval > 0)
                        if ((DateTime.UtcNow - m_lastSummaryPush).TotalMinutes > FileSureSupport.PushSummaryInterval)
                            if (PushSummaries())
                            {
                                // The timestamp moves only on success, so a failed push is retried
                                // on the next cycle.
                                m_lastSummaryPush = DateTime.UtcNow;
                                bRet = true;
                            }

                    // --------------> Initiate log file push only on interval
                    if (FileSureSupport.PushLogInterval > 0)
                        if ((DateTime.UtcNow - m_lastLogPush).TotalMinutes > FileSureSupport.PushLogInterval)
                            if (PushLogs())
                            {
                                m_lastLogPush = DateTime.UtcNow;
                                bRet = true;
                            }
                }
                catch (Exception ex) { BSSLog.Error(ex); }
            }

            // True if at least one push succeeded; an exception keeps whatever was set before it.
            return bRet;
        }
    }
}
