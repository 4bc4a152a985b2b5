/*
 * Runs as a Windows service that drives a PushPull sync worker and keeps the local FileSure
 * license current. The constructor schedules a timer and wires the worker's pull and push events,
 * OnStart and OnStop start and stop the worker, and Run lets an interactive host call OnStart
 * directly. Each timer tick reads the installed license and, when needed, requests a new one from
 * the cloud web API at most once an hour. It then hands that license to the local FileSure service
 * at 127.0.0.1.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading;
using System.Collections;

using TracerX;
using Utility;
using CloudSupport;

namespace Pusher
{
    /// <summary>
    /// Synchronizes with the cloud and keeps the cloud license up to date.
    /// </summary>
    public class PusherService : ServiceBase
    {
        private PushPull m_ttc;
        /// <summary>
        /// This is the license-check timer; it is scheduled in the constructor, so ticks begin even
        /// before OnStart is called.
        /// </summary>
        private System.Threading.Timer m_pulse;
        private IContainer components;
        private EventLog eventLog1;

        public PusherService()
        {
            this.InitializeComponent();
            m_pulse = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer));
            // The first tick comes after 1000 ms, then every 900000 ms, which is 15 minutes.
            m_pulse.Change(1000, 900000);

            // This must follow InitializeComponent, which is what creates eventLog1.
            FileSureSupport.EventLog = eventLog1;

            m_ttc = new SlaveToAzure(FileSureSupport.LogFolder, FileSureSupport.DataFolder);
            m_ttc.OnPull += new EventHandler(OnSlavePull);
            m_ttc.OnPush += new EventHandler(OnSlavePush);
        }

        /// <summary>
        /// When the BoolEventArgs flag is true, the local FileSure service is asked to process the
        /// LOADRULES code; args of another type fail the cast and are logged by the catch.
        /// </summary>
        void OnSlavePull(object sender, EventArgs args)
        {
            try
            {
                if (((BoolEventArgs)args).BoolValue)
                {
                    string strErr = "";
                    FileSureInterface.IFileSureService iFileSure = FileSureInterface.Helper.ConnectToService("127.0.0.1", ref strErr);
                    if (iFileSure != null)
                    {
                        BSSLog.Info("Calling ProcessCode");
                        iFileSure.ProcessCode("LOADRULES", "");
                    }
                    else
                        BSSLog.Error(strErr);
                }
            }
            catch (Exception ex)
            { BSSLog.Error(ex); }
        }

        /// <summary>
        /// When the flag is true, this only connects to the local FileSure service and logs the
        /// error text if no connection is returned.
        /// </summary>
        void OnSlavePush(object sender, EventArgs args)
        {
            try
            {
                if (((BoolEventArgs)args).BoolValue)
                {
                    string strErr = "";
                    FileSureInterface.IFileSureService iFileSure = FileSureInterface.Helper.ConnectToService("127.0.0.1", ref strErr);
                    if (iFileSure == null)
                        BSSLog.Error(strErr);
                }
            }
            catch (Exception ex)
            { BSSLog.Error(ex); }
        }

        /// <summary>
        /// This method is called when the service gets a request to start.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            m_ttc.Start();
        }

        /// <summary>
        /// This method is called when the service gets a request to stop.
        /// </summary>
        protected override void OnStop()
        {
            m_ttc.Stop();
        }

        /// <summary>
        /// This method is called when the service gets a request to continue 
        /// after it was paused. 
        /// </summary>
        protected override void OnContinue()
        {
            base.OnContinue();
        }

        /// <summary>
        /// This is the entry for interactive runs; it calls OnStart with null args inside a logged
        /// call scope.
        /// </summary>
        public void Run()
        {
            using (BSSLog.Log.InfoCall())
            { OnStart(null); }
        }

        /// <summary>
        /// This holds the time of the last cloud license request; MinValue lets the first request
        /// through the one-hour throttle.
        /// </summary>
        DateTime m_dtLastLicenseCheck = DateTime.MinValue;

        void OnTimer(object state)
        {
            using (BSSLog.Log.InfoCall())
            {           
                try
                {
                    Hashtable htLicense = new Hashtable();
                    bool fServiceFound = false;
                    DateTime dtValidTo = DateTime.MinValue;
                    bool isDemo = false;
                    bool fCurrentLicense = FileSureSupport.ValidLicense(ref htLicense, out fServiceFound, ref dtValidTo, ref isDemo);
                    // Without a demo flag or an expiry date there is nothing to renew, so the tick
                    // ends here.
                    if (isDemo == false && dtValidTo == DateTime.MinValue)
                        return;

                    TimeSpan tsSpan = dtValidTo - DateTime.UtcNow;
                    // Days truncates toward zero, so an expiry in 1 day 20 hours gives 1 and
                    // triggers a request, while 3 days gives 3 and does not unless the license is
                    // a demo or invalid. An expiry 5 days past gives -5 and still qualifies.
                    if ((tsSpan.Days < 2 && tsSpan.Days > -1000) || isDemo || !fCurrentLicense)
                    {
                        // Within an hour of the last request the tick returns without contacting
                        // the cloud.
                        if ((DateTime.UtcNow - m_dtLastLicenseCheck).TotalHours < 1)
                            return;

                        BSSLog.Log.Info("Need to ask for a cloud license");

                        // The time is stamped before the web call, so a failed or unchanged result
                        // also waits an hour before retrying.
                        m_dtLastLicenseCheck = DateTime.UtcNow;

                        string strOrganizationID = FileSureSupport.OrganizationID;
                        string strCPUID = UsefulFunctions.GetCPUID();
                        string strOSVersion = Environment.OSVersion.Version.ToString();
                        string strType = UsefulFunctions.GetInstallType();

                        FSCloudWebAPI.GenerateCloudLicense gcl = FSCloudWebAPI.WebAPI.GenerateCloudLicense(strOrganizationID, Environment.MachineName, 
                            strCPUID, strOSVersion, strType);

                        if (!gcl.Success)
                        {
                            BSSLog.Error("Got a empty license for orgid: " + strOrganizationID);
                            return;
                        }

                        BSSLog.Info("Received a cloud license");

                        // An unchanged expiry means there is nothing new to apply.
                        if (dtValidTo == gcl.Expiry)
                        {
                            BSSLog.Error("The expiry didn't change: " + gcl.Expiry.ToString());
                            return;
                        }

                        BSSLog.Log.InfoFormat("Current license expiry {0} New license expiry {1}", dtValidTo.ToString(), gcl.Expiry.ToString());

                        string strErr = "";
                        FileSureInterface.IFileSureService iFileSure = FileSureInterface.Helper.ConnectToService("127.0.0.1", ref strErr);
                        if (iFileSure != null)
                        {
                            BSSLog.Info("Calling ApplyLicense");
                            // A false result from ApplyLicense is only logged; the next attempt
                            // waits for the hourly throttle.
                            if (!iFileSure.ApplyLicense(gcl.LicenseCode))
                                BSSLog.Error("Apply license failed!");
                        }
                        else
                            BSSLog.Error(strErr);
                    }
                }
                catch(Exception ex)
                {
                    BSSLog.Error(ex);
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.eventLog1 = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();

            // 
            // eventLog1
            // 
            this.eventLog1.Log = "Application";
            this.eventLog1.Source = "FileSurePush";

            this.ServiceName = "DorleMex FileSure.cloud Push";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();

        }

        #endregion
    }
}
