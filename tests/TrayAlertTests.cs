/*
 * Exercises the TrayAlert tray form: alerts read from a shared-memory file, paging in the alert
 * viewer, exclusion lists built from AuditService rules, locked process ids, and closing after
 * repeated failed connections. Each test writes its input files and creates forms through Start.
 * It then drives private timer and click handlers by reflection and reads private fields to check
 * the result. xUnit builds a new instance for each test, so the constructor resets the registry
 * before every test and Dispose cleans up after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using TrayAlert;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Through Form1 as Program starts it (made visible, which keeps it hidden and loads it), its
    /// timer and click handlers called directly. Needs an X display (test.sh runs under Xvfb).
    /// </summary>
    public class TrayAlertTests : IDisposable
    {
        /// <summary>
        /// These are fixed paths the form reads alerts and locked process ids from; tests overwrite
        /// them and Dispose deletes them.
        /// </summary>
        const string Alerts = "/dev/shm/FileSureAlerts", LockedProcesses = "/dev/shm/FileSureLockedProcesses";
        /// <summary>
        /// This temporary file holds the rule lines that AuditService loads in the deny-rule test.
        /// </summary>
        readonly string m_rules = Path.GetTempFileName();
        readonly List<Form1> m_forms = new List<Form1>();
        /// <summary>
        /// It is set by the FormClosed handler in Start so the last test can see the form close
        /// itself.
        /// </summary>
        bool m_closed;

        public TrayAlertTests()
        {
            using (RegistryKey key = CloudSupportTests.FileSureKey())
            {
                // DLP is deleted before every test, so each starts with process locking off; the
                // locked-process test turns it on itself.
                key.SetValue("PortUsed", 19085, RegistryValueKind.DWord);
                key.DeleteValue("DLP", false);
            }
        }

        /// <summary>
        /// Under Mono a tray icon disposed while it shows a balloon is still finalized, and fails
        /// at the end of the run: each icon is hidden first.
        /// </summary>
        public void Dispose()
        {
            foreach (Form1 form in m_forms)
            {
                Field<NotifyIcon>(form, "niTrayIcon").Visible = false;
                form.Dispose();
            }
            File.Delete(m_rules);
            File.Delete(Alerts);
            File.Delete(LockedProcesses);
        }

        Form1 Start()
        {
            Form1 form = new Form1();
            form.FormClosed += delegate { m_closed = true; };
            form.Visible = true;
            // The form is kept so Dispose can hide its tray icon before disposing it.
            m_forms.Add(form);
            return form;
        }

        static T Field<T>(object o, string name)
        {
            // This reads a private instance field by name. A misspelt name makes GetField return
            // null and the call throw NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Call(Form1 form, string handler)
        {
            // Each handler runs as if raised by its control, but with a null sender and
            // EventArgs.Empty.
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        static object Protector(Form1 form)
        {
            // The form holds the clipboard protector privately; its fields show which rules and
            // process ids reached it.
            return Field<object>(form, "m_clipboardProtector");
        }

        [Fact]
        public void TypeTwoAlertsShowTheTrayIconAndMalformedEntriesAreSkipped()
        {
            // The file holds two well-formed type-2 alerts and one type-1 summary. It also holds
            // an entry whose type line is not a number and a type-2 entry whose row has more
            // tab-separated values than its header. Those last two are the entries expected to be
            // skipped.
            File.WriteAllText(Alerts, "1\nheader\n2\nMass deletion\nUser\tFile\nbob\ta.docx\nbob\tb.docx\n\nx\nBroken type\nA\n\n1\nSummary\nFiles\n12\n\n2\nCopy to USB\nUser\tA\tB\nalice\ttoo many\tvalues\tgiven\n\n2\nCopy to USB\nUser\nalice\n\n");
            Form1 form = Start();
            NotifyIcon icon = Field<NotifyIcon>(form, "niTrayIcon");
            Call(form, "tmCheckForAlert_Tick");
            // Only type-2 entries become alerts, in file order; the type-1 summary counts only
            // among all summaries.
            Assert.Equal(new[] { "Mass deletion", "Copy to USB" }, Field<List<Utility.SummaryResults>>(form, "m_alerts").Select(a => a.m_alertName));
            Assert.Equal(3, Field<List<Utility.SummaryResults>>(form, "m_allSummaries").Count);
            Assert.True(icon.Visible);
            // The icon text and balloon show the name of the first alert.
            Assert.Equal("Mass deletion", icon.Text);
            Assert.Equal("Mass deletion", icon.BalloonTipText);

            // A file with no entries hides the icon again on the next tick.
            File.WriteAllText(Alerts, "\0");
            Call(form, "tmCheckForAlert_Tick");
            Assert.False(icon.Visible);
        }

        [Fact]
        public void DisplayAlertsShowsEachAlertsTable()
        {
            File.WriteAllText(Alerts, "0\n2\nMass deletion\nUser\tFile\nbob\ta.docx\nbob\tb.docx\n\n2\nCopy to USB\nUser\nalice\n\n");
            Form1 form = Start();
            Call(form, "tmCheckForAlert_Tick");
            // This opens the viewer on the first alert: its rows fill the grid and its name
            // becomes the grid caption.
            Call(form, "displayAlertsToolStripMenuItem_Click");
            Infragistics.Win.UltraWinGrid.UltraGrid grid = Field<Infragistics.Win.UltraWinGrid.UltraGrid>(form, "ugAlerts");
            Label viewing = Field<Label>(form, "ulViewingLabel");
            Assert.True(form.Visible);
            Assert.Equal("Mass deletion", grid.Text);
            Assert.Equal(2, ((DataTable)grid.DataSource).Rows.Count);
            Assert.Equal("Viewing 1 of 2", viewing.Text);
            Call(form, "bnNext_Click");
            Assert.Equal("Copy to USB", grid.Text);
            Assert.Equal("Viewing 2 of 2", viewing.Text);
            // Next is disabled on the last alert.
            Assert.False(Field<Button>(form, "bnNext").Enabled);
            Call(form, "bnPrevious_Click");
            Assert.Equal("Viewing 1 of 2", viewing.Text);
            Call(form, "bnClose_Click");
            Assert.False(form.Visible);
        }

        [Fact]
        public void DenyRulesForThisUserGiveTheProtectorTheirExcludedProgramsAndReloadOnlyWhenRulesChange()
        {
            string user = Environment.UserName;
            // Only the first and master rules deny for this user. The second excludes the user
            // through its minus entry and the third names another user. The fourth differs from
            // the first only by 0 in its third field, and the fifth only by 1 in its fourth field.
            // Only the minus entries of a program list are kept, so word.exe is left out.
            File.WriteAllLines(m_rules, new[]
            {
                "local;For this user;1;2;+*;-secret*.exe,+word.exe",
                "local;This user excluded;1;2;+*,-" + user + ";-excluded.exe",
                "local;Another user;1;2;+someone-else;-other-user.exe",
                "local;Inactive;0;2;+*;-inactive.exe",
                "local;Audit only;1;1;+*;-audited.exe",
                "master;Master deny;1;2;+" + user + ";-master.exe",
            });
            AuditService.AuditService service = new AuditService.AuditService(m_rules);
            // The service is started so the form can connect to it; Stop in finally shuts it down
            // even when an assertion fails.
            var channel = AuditService.Program.Start(service);
            try
            {
                Form1 form = Start();
                Assert.Equal(new[] { "secret*.exe", "master.exe" }, Field<List<string>>(Protector(form), "m_protectedPatterns"));
                Assert.False(Field<bool>(Protector(form), "m_blocksPrint"));

                // Rewriting the file alone changes nothing, so the list keeps its two entries.
                // Only after the service reloads with LOADRULES does the next tick fetch the new
                // rules. Those rules leave no patterns and turn on print blocking.
                File.WriteAllLines(m_rules, new[] { "master;Print block;1;34;+someone-else;" });
                Call(form, "tmBuildExcludeListAndExitCheck_Tick");
                Assert.Equal(2, Field<List<string>>(Protector(form), "m_protectedPatterns").Count);
                service.ProcessCode("LOADRULES", "");
                Call(form, "tmBuildExcludeListAndExitCheck_Tick");
                Assert.Empty(Field<List<string>>(Protector(form), "m_protectedPatterns"));
                Assert.True(Field<bool>(Protector(form), "m_blocksPrint"));
            }
            finally
            {
                AuditService.Program.Stop(channel, service);
            }
        }

        [Fact]
        public void LockedProcessesReachTheProtectorOnlyWithProcessLocking()
        {
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            // The file lists the current process id and a second id, separated by a comma and
            // space.
            File.WriteAllText(LockedProcesses, pid + ", 999999");
            Form1 form = Start();
            // With DLP deleted by the constructor, the locked-process timer stays off.
            Assert.False(Field<Timer>(form, "tmUpdateLockedPIDList").Enabled);

            using (RegistryKey key = CloudSupportTests.FileSureKey())
                key.SetValue("DLP", 1, RegistryValueKind.DWord);
            form = Start();
            Assert.True(Field<Timer>(form, "tmUpdateLockedPIDList").Enabled);
            Call(form, "tmUpdateLockedPIDList_Tick");
            // The protector receives every id from the file, while the form's own list keeps only
            // the current process id.
            Assert.Equal(new uint[] { (uint)pid, 999999 }, Field<List<uint>>(Protector(form), "m_lockedProcesses"));
            Assert.Equal(new uint[] { (uint)pid }, Field<List<uint>>(form, "m_lockedProcesses"));
            // With process locking on, a form titled FileSure Vault is open as well.
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "FileSure Vault");
        }

        [Fact]
        public void TheTrayClosesAfterMoreThanTenFailedConnections()
        {
            // No service is started here, so each tick's connection attempt fails. Nine ticks
            // leave the form open and the tenth closes it.
            Form1 form = Start();
            for (int i = 0; i < 9; i++)
                Call(form, "tmBuildExcludeListAndExitCheck_Tick");
            Assert.False(m_closed);
            Call(form, "tmBuildExcludeListAndExitCheck_Tick");
            Assert.True(m_closed);
        }
    }
}
