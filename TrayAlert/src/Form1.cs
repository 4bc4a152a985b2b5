/*
 * Runs as a hidden window that reads alert summaries from shared memory, shows them in a paged
 * grid on request, and keeps a clipboard protector in step with service rules and locked process
 * IDs. Three timers drive the work. The first reads the alert mapping every 10 seconds and shows
 * the tray icon with a balloon when type-2 summaries exist. The second reloads rules from the
 * local service at a registry-set interval and closes the app after repeated connection failures.
 * The third reads locked PIDs each second, passes them to the protector and marks their main
 * window titles. The form stays invisible until ShowGrid sets m_allowVisible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FileSureInterface;
using Utility;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace TrayAlert
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Gets the blocked program names from LoadExcludeList and the locked PID list from
        /// tmUpdateLockedPIDList_Tick.
        /// </summary>
        private ClipboardProtector m_clipboardProtector = new ClipboardProtector();
        /// <summary>
        /// Raw text from the last alert read; holding Ctrl+Alt while pressing Close shows it in a
        /// message box.
        /// </summary>
        string m_alertString;
        /// <summary>
        /// Both lists are rebuilt on each non-empty read and are null before the first one;
        /// m_allSummaries holds every parsed summary, m_alerts only those of type 2, which the grid
        /// pages through.
        /// </summary>
        List<SummaryResults> m_allSummaries, m_alerts;
        private string sTraySettings = @"HKEY_CURRENT_USER\Software\DorleMex Software\FileSure";
        /// <summary>
        /// Rule update time already applied. MinValue lets any real update time trigger the first
        /// load.
        /// </summary>
        private DateTime m_dtLastRuleLoad = DateTime.MinValue;
        /// <summary>
        /// m_tryCount counts consecutive failed connections and is reset on success; iDelay is in
        /// seconds and is overwritten from the registry in Form1_Load.
        /// </summary>
        private int m_summaryIndexToDisplay, m_tryCount, iDelay = 30;
        private IFileSureService m_iFileSure = null;
        /// <summary>
        /// PIDs seen locked on the previous tick; the desktop popup is shown only for PIDs missing
        /// from it.
        /// </summary>
        private List<uint> m_lockedProcesses;
        // StopTray broadcasts this message to close the tray; 0 where it can't be registered.
        private uint m_shutdownMessage = UsefulFunctions.RegisterWindowMessage("ShutdownCloudTray");

        public Form1()
        {
            InitializeComponent();
            // Paging starts at the first alert.
            m_summaryIndexToDisplay = 0;
            m_lockedProcesses = new List<uint>();
        }

        /// <summary>
        /// False until ShowGrid runs, so every earlier attempt to show the form is turned into a
        /// hide.
        /// </summary>
        private bool m_allowVisible;

        /// <summary>
        /// Adds one extended-style bit and one class-style bit to the defaults; these are read when
        /// the handle is created, so later changes do not reach an existing window.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80;
                cp.ClassStyle |= 0x200;
                return cp;
            }
        }

        /// <summary>
        /// Keeps the form hidden when the message loop first shows it, until ShowGrid sets
        /// m_allowVisible. The handle is still created, so the form has a window even while never
        /// shown, and Load is raised then, as a hidden form gets no Load of its own.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (!m_allowVisible)
            {
                value = false;
                // The handle check makes this branch run once, on the first hidden show; later
                // calls only force the value to false.
                if (!this.IsHandleCreated)
                {
                    this.CreateHandle();
                    this.OnLoad(EventArgs.Empty);
                }
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// The zero check keeps a failed registration from matching any message; the message is
        /// still passed to the base handler after Close.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m_shutdownMessage != 0 && m.Msg == (int)m_shutdownMessage)
                Close();
            base.WndProc(ref m);
        }

        /// <summary>
        /// Connects to the service at the loopback address. On an exception it logs the error text
        /// and the exception and leaves the interface null. The counter then rises by one per
        /// failed attempt and returns to 0 on success.
        /// </summary>
        private void ConnectToService()
        {
            string strError = "";
            try
            {
                m_iFileSure = FileSureInterface.Helper.ConnectToService("127.0.0.1",ref strError);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(strError);
                Trace.WriteLine(ex);
                BSSLog.Log.Error(ex);
                m_iFileSure = null;
            }
            if (m_iFileSure == null)
                m_tryCount++;
            else
                m_tryCount = 0;
        }

        /// <summary>
        /// With 3 alerts and index 1 both buttons are enabled; at index 2 only Previous is. With an
        /// empty list Next stays off because 0 &lt; -1 is false, and with no list both are off.
        /// </summary>
        private void HandleGreyItems()
        {
            if (m_alerts != null)
            {
                bnPrevious.Enabled = m_summaryIndexToDisplay > 0;
                bnNext.Enabled = m_summaryIndexToDisplay < m_alerts.Count - 1;
            }
            else
            {
                bnPrevious.Enabled = false;
                bnNext.Enabled = false;
            }
        }

        private void tmCheckForAlert_Tick(object sender, EventArgs e)
        {
            BSSLog.Log.Info("Checking for alert");

            FileMapping fMap = new FileMapping();
            try
            {
                // Any failure to attach or read leaves the text empty, which hides the icon
                // further down.
                fMap.Attach("Global\\FileSureAlerts", 1024 * 1024);
                m_alertString = fMap.ReadEntireFile();
                fMap.Detach();
            }
            catch (Exception ex)
            {
                BSSLog.Log.Error(ex);
                m_alertString = "";
            }
            if (m_alertString.Length > 0)
            {
                // Splits into lines. The first line is a number, and parsing starts one past it: a
                // first line of "3" starts at strs[4].
                string[] strs = m_alertString.Split(Convert.ToChar(10));

                int i = 0;
                i = Convert.ToInt32(strs[0]) + 1;

                m_allSummaries = new List<SummaryResults>();
                m_alerts = new List<SummaryResults>();

                // Stops before the last element, so text after the final line feed is never
                // parsed; the SummaryResults constructor moves i past the lines it consumes.
                while (i < (strs.Length - 1))
                {
                    SummaryResults sm = null;
                    try
                    {
                        sm = new SummaryResults(strs, ref i);
                    }
                    catch (Exception ex)
                    {
                        BSSLog.Log.Error("Error trying to build SummaryResults.");
                        BSSLog.Log.Error(m_alertString);
                        BSSLog.Log.Error(ex);
                        continue;
                    }
                    m_allSummaries.Add(sm);
                    // Only type-2 summaries are shown in the grid; the others are kept only in
                    // m_allSummaries.
                    if (sm.m_summaryType == 2)
                        m_alerts.Add(sm);
                }

                // The icon text and balloon use the first alert's name. The balloon appears only
                // when the icon goes from hidden to visible, so it does not repeat every 10
                // seconds while alerts remain.
                if (m_alerts.Count > 0)
                {
                    BSSLog.Log.Info("Showing Balloon for alert:" + m_alerts[0].m_alertName);
                    niTrayIcon.BalloonTipText = m_alerts[0].m_alertName;
                    niTrayIcon.Text = m_alerts[0].m_alertName;
                    if (!niTrayIcon.Visible)
                    {
                        niTrayIcon.Visible = true;
                        niTrayIcon.ShowBalloonTip(10000);
                    }
                }
            }
            else
            {
                niTrayIcon.Visible = false;
            }

            if (niTrayIcon.Visible)
                BSSLog.Log.Info("TrayIcon is visible");
            else
                BSSLog.Log.Info("TrayIcon is not visible");
            // The index is not reset here, so the button states are recomputed against the new
            // list size.
            HandleGreyItems();
        }

        /// <summary>
        /// Clamps the index when the list has shrunk: index 4 with 3 alerts becomes 2. It then
        /// binds that alert's data to the grid and shows a 1-based position. Does nothing when
        /// there are no alerts.
        /// </summary>
        private void ShowEntry()
        {
            if (m_alerts != null && m_alerts.Count > 0)
            {
                if (m_summaryIndexToDisplay >= m_alerts.Count)
                    m_summaryIndexToDisplay = m_alerts.Count - 1;
                ugAlerts.Text = m_alerts[m_summaryIndexToDisplay].m_alertName;
                ugAlerts.DataSource = m_alerts[m_summaryIndexToDisplay].m_data;
                ulViewingLabel.Text = String.Format("Viewing {0} of {1}", m_summaryIndexToDisplay+1, m_alerts.Count);
            }
        }

        /// <summary>
        /// Fills the grid before the form appears. The flag must be set before Visible, or
        /// SetVisibleCore would force it back to false. Normal undoes the Minimized start state.
        /// </summary>
        private void ShowGrid()
        {
            if ((m_alerts == null) || (m_alerts.Count == 0))
                return;
            ShowEntry();

            m_allowVisible = true;

            this.Visible = true;
            WindowState = FormWindowState.Normal;
        }

        private void niTrayIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowGrid();
        }

        /// <summary>
        /// A plain click only hides the form, which stays alive for the timers.
        /// </summary>
        private void bnClose_Click(object sender, EventArgs e)
        {
            if (Control.ModifierKeys == (Keys.Alt | Keys.Control))
            {
                MessageBox.Show(m_alertString);
                return;
            }
            Visible = false;
        }

        /// <summary>
        /// The registry interval is in seconds; the default 300 becomes 300000 ms. With process
        /// locking off, the PID timer is stopped. Rules load once immediately. DumpPIDs sits
        /// outside the try, so it runs even if earlier steps threw.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    iDelay = Utility.UsefulFunctions.LoadFromReg(sTraySettings, "RuleLoadInterval", 300);
                    tmBuildExcludeListAndExitCheck.Interval = iDelay * 1000;

                    if (!FileSureInterface.Helper.HasProcessLocking)
                    {
                        Utility.BSSLog.Info("Process locking is turned off");
                        tmUpdateLockedPIDList.Enabled = false;
                    }
                    else
                        Utility.BSSLog.Info("Process locking is on");

                    this.LoadExcludeList();
                }
                catch (Exception ex)
                {
                    BSSLog.Log.Error(ex);
                }

                this.DumpPIDs();
            }
        }

        /// <summary>
        /// True as soon as any pattern matches case-insensitively; an empty list gives false.
        /// </summary>
        private bool CheckList(List<string> checkList, string checkString)
        {
            foreach (string sFilter in checkList)
            {
                Wildcard wc = new Wildcard(sFilter, RegexOptions.IgnoreCase);
                if (wc.Check(checkString))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the rule's user filters into include and exclude lists. An exclude match wins
        /// even if an include pattern also matches. A rule with no include filters never matches.
        /// </summary>
        private bool CheckUser(IFileSureRule ifsRule)
        {
            List<string> includeList = new List<string>();
            List<string> excludeList = new List<string>();

            long lFilterCount = ifsRule.GetUsernameFilterCount();
            for (int m = 0; m < lFilterCount; m++)
            {
                bool bInclude = false;
                string sFilter = ifsRule.GetUsernameFilter(m, ref bInclude);
                if (bInclude)
                    includeList.Add(sFilter);
                else
                    excludeList.Add(sFilter);
            }

            if (CheckList(excludeList, Environment.UserName))
                return false;

            return CheckList(includeList, Environment.UserName);
        }
        
        /// <summary>
        /// Keeps only program filters whose include flag is false; include filters are dropped, and
        /// duplicates are kept.
        /// </summary>
        private List<string> BuildProcessListFromRule(IFileSureRule ifsRule)
        {
            List<string> lstProcessNames = new List<string>();
            long lFilterCount = ifsRule.GetProgramNameFilterCount();
            for (int n = 0; n < lFilterCount; n++)
            {
                bool bInclude = false;
                string sFilter = ifsRule.GetProgramNameFilter(n, ref bInclude);
                if (!bInclude)
                    lstProcessNames.Add(sFilter);
            }

            return lstProcessNames;
        }

        /// <summary>
        /// Connects first if needed. It returns early when the service reports no rule update newer
        /// than the last load. Local and master rules go through the same per-rule checks, and
        /// their names are concatenated before being passed on.
        /// </summary>
        private void LoadExcludeList()
        {
            if (m_iFileSure == null)
                ConnectToService();

            if (m_iFileSure != null)
            {
                DateTime dtLastRuleUpdate = m_iFileSure.GetLastRuleUpdateTime();
                if (m_dtLastRuleLoad >= dtLastRuleUpdate)
                    return; // rule list hasn't changed, exit function

                bool bBlocksPrint = false;

                List<string> blockedProcesses = new List<string>();

                blockedProcesses.Clear();
                int iRuleCount = m_iFileSure.GetLocalRuleCount();
                for (int i = 0; i < iRuleCount; i++)
                {
                    IFileSureRule rule = m_iFileSure.GetLocalRule(i);
                    if (rule.Active)
                    {
                        // The print flag is set by any active ProcessLock rule, whatever its user
                        // filters. Process names are taken only from Deny rules that match the
                        // current user.
                        if (rule.ResponseType == (int)RuleTypes.ProcessLock)
                            bBlocksPrint = true;
                        if (rule.ResponseType == (int)RuleTypes.Deny)
                        {
                            if (CheckUser(rule))
                            {
                                List<string> lstProcessNames = BuildProcessListFromRule(rule);
                                blockedProcesses.AddRange(lstProcessNames);
                            }
                        }
                    }
                }

                // Master rules use the same logic as local ones; a program named in both sets
                // appears twice.
                iRuleCount = m_iFileSure.GetMasterRuleCount();
                for (int i = 0; i < iRuleCount; i++)
                {
                    IFileSureRule rule = m_iFileSure.GetMasterRule(i);
                    if (rule.Active)
                    {
                        if (rule.ResponseType == (int)RuleTypes.ProcessLock)
                            bBlocksPrint = true;
                        if (rule.ResponseType == (int)RuleTypes.Deny)
                        {
                            if (CheckUser(rule))
                            {
                                List<string> lstProcessNames = BuildProcessListFromRule(rule);
                                blockedProcesses.AddRange(lstProcessNames);
                            }
                        }
                    }
                }

                m_clipboardProtector.SetProtectedProcess(blockedProcesses, bBlocksPrint);

                // Recorded only after the rules were handed over, so a load that throws part way
                // is repeated on the next tick.
                m_dtLastRuleLoad = dtLastRuleUpdate;
            }
        }

        private void displayAlertsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowGrid();
        }

        /// <summary>
        /// The designer hides this menu item.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The bounds check keeps the index at 0 or above; the buttons are refreshed afterwards
        /// either way.
        /// </summary>
        private void bnPrevious_Click(object sender, EventArgs e)
        {
            if (m_summaryIndexToDisplay > 0)
            {
                m_summaryIndexToDisplay--;
                ShowEntry();
            }
            HandleGreyItems();
        }

        /// <summary>
        /// The bounds check keeps the index below the last alert; the buttons are refreshed
        /// afterwards either way.
        /// </summary>
        private void bnNext_Click(object sender, EventArgs e)
        {
            if (m_summaryIndexToDisplay < m_alerts.Count - 1)
            {
                m_summaryIndexToDisplay++;
                ShowEntry();
            }
            HandleGreyItems();
        }

        /// <summary>
        /// Runs when the grid's layout is initialised, for example when ShowEntry binds a new
        /// DataSource. Sizes each first-band column to its visible rows.
        /// </summary>
        private void ugAlerts_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                column.PerformAutoResize(Infragistics.Win.UltraWinGrid.PerformAutoSizeType.VisibleRows);
            }
        }

        /// <summary>
        /// Hides rows only in the view; the underlying alert data is left unchanged.
        /// </summary>
        private void bnHideSelected_Click(object sender, EventArgs e)
        {
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in ugAlerts.Selected.Rows)
            {
                row.Hidden = true;
            }
        }

        /// <summary>
        /// Exceptions are swallowed so the timer keeps running. Failed attempts in Form1_Load and
        /// in each tick both add to m_tryCount, and the form closes once it passes 10.
        /// </summary>
        private void tmBuildExcludeListAndExitCheck_Tick(object sender, EventArgs e)
        {
            try
            {
                this.LoadExcludeList();

            }
            catch (Exception)
            {
            }
            if (m_tryCount > 10)
                Close();
        }

        /// <summary>
        /// Runs once from Form1_Load and only logs each comma-separated entry as text, without
        /// parsing it.
        /// </summary>
        private void DumpPIDs()
        {
            FileMapping fMap = new FileMapping();
            string strPids = "";
            try
            {
                fMap.Attach("Global\\FileSureLockedProcesses", 1000);
                strPids = fMap.ReadEntireFile();
                fMap.Detach();
            }
            catch (Exception ex)
            {
                BSSLog.Log.Error(ex);
            }
            if (string.IsNullOrEmpty(strPids))
            {
                Utility.BSSLog.Info("No pids found");
                return;
            }
            
            string[] strPidItems = strPids.Split(new char[] { ',' });

            foreach (string strPid in strPidItems)
            {
                Utility.BSSLog.Info("PID: " + strPid);
            }      

        }

        /// <summary>
        /// An empty read returns early, so the protector and m_lockedProcesses keep the previous
        /// tick's list. Trim lets entries such as "12, 34" parse.
        /// </summary>
        private void tmUpdateLockedPIDList_Tick(object sender, EventArgs e)
        {
            FileMapping fMap = new FileMapping();
            string strPids = "";
            try
            {
                fMap.Attach("Global\\FileSureLockedProcesses", 1000);
                strPids = fMap.ReadEntireFile();
                fMap.Detach();
            }
            catch (Exception ex)
            {
                BSSLog.Log.Error(ex);
            }
            if (string.IsNullOrEmpty(strPids))
                return;
            
            string[] strPidItems = strPids.Split(new char[] { ',' });
            List<uint> pidList = new List<uint>();

            foreach (string strPid in strPidItems)
            {
                uint pid = Convert.ToUInt32(strPid.Trim());
                pidList.Add(pid);                
            }

            m_clipboardProtector.SetLockedProcesses(pidList);
            HighlightLockedWindows(pidList);
        }

        /// <summary>
        /// A PID whose lookup throws ArgumentException is dropped from the list; other errors are
        /// logged and the PID is kept. Titles get the prefix only when the marker is absent, so
        /// repeated ticks do not stack it.
        /// </summary>
        void HighlightLockedWindows(List<uint> lockedProcesses)
        {
            List<uint> removeList = new List<uint>();
            foreach (uint pid in lockedProcesses)
            {
                Process p = null;
                try
                {
                    p = Process.GetProcessById((int)pid);
                }
                catch (ArgumentException)
                {
                    removeList.Add(pid);
                    continue;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                    continue;
                }

                if (p != null)
                {
                    IntPtr hWnd = p.MainWindowHandle;
                    string strName = Utility.UsefulFunctions.GetWindowText(hWnd);
                    if (strName.Contains("(Locked)") == false)
                    {
                        strName = "(Locked) " + strName;
                        Utility.UsefulFunctions.SetWindowText(hWnd, strName);
                    }
                    if (m_lockedProcesses.Contains(pid) == false)
                    {
                        // The marker is removed for the popup text only; the window title keeps
                        // it.
                        strName = strName.Replace("(Locked)", "");
                        udaProcessLocked.Show("FileSure Vault", strName + " has been location locked");
                    }
                    p.Dispose();
                }
            }
            foreach (uint locked in removeList)
                if (lockedProcesses.Contains(locked))
                    lockedProcesses.Remove(locked);

            // Becomes the previous-tick set, so a PID that drops out and later reappears triggers
            // the popup again.
            m_lockedProcesses = lockedProcesses;
        }
    }
}
