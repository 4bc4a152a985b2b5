/*
 * Runs the CloudSupport sync classes end to end against local blob storage. xUnit builds a new
 * instance for each test, so each test gets a fresh temporary folder tree, a fresh organization
 * GUID written into the registry key the code reads, and a reference to that organization's
 * container. Slaves push logs and a summary taken from a shared-memory file, and pull the master's
 * registry export. The master pushes its filtered cloud.reg and pulls other machines' files into
 * per-machine log folders. Blob names have the form machine|file. Parallel runs are turned off
 * because all tests share one registry key and one summaries file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels.Tcp;
using CloudSupport;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Against Azurite on 127.0.0.1:10000 (test.sh starts it), with the registry in
    /// MONO_REGISTRY_PATH. Each test has its own organization, so its own container.
    /// </summary>
    public class CloudSupportTests : IDisposable
    {
        /// <summary>
        /// Lowercased because the blob names the assertions expect begin with the machine name in
        /// lower case.
        /// </summary>
        static readonly string Machine = Environment.MachineName.ToLower();
        /// <summary>
        /// A GUID folder under the temp path, so no two tests share files; Dispose removes the
        /// whole tree.
        /// </summary>
        readonly string m_root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string m_logs, m_data;
        readonly CloudBlobContainer m_container;

        public CloudSupportTests()
        {
            m_logs = Directory.CreateDirectory(Path.Combine(m_root, "logs")).FullName;
            m_data = Directory.CreateDirectory(Path.Combine(m_root, "root", "Data")).FullName;
            // The registry gets this GUID in upper case inside braces, while the container is
            // looked up by the bare lower-case GUID. The code under test therefore has to
            // normalize it, as SettingsComeNormalizedFromTheRegistry checks with "{AB-12 }" giving
            // "ab-12".
            string org = Guid.NewGuid().ToString();
            using (RegistryKey key = FileSureKey())
            {
                key.SetValue("OrganizationID", "{" + org.ToUpper() + "}");
                key.SetValue("LogFolder", m_logs);
                key.SetValue("RootPath", Path.Combine(m_root, "root"));
                key.SetValue("MasterMachine", "Master");
                key.SetValue("PortUsed", 19085, RegistryValueKind.DWord);
                // Read as minutes and returned in milliseconds (2 gives 120000 in the last test),
                // so 1 is one minute.
                foreach (string interval in new[] { "PushSummaryInterval", "PushLogInterval", "PullCloudRegInterval" })
                    key.SetValue(interval, 1, RegistryValueKind.DWord);
            }
            m_container = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient().GetContainerReference(org);
            // Every test starts with a non-empty summary, so a push has something to upload as
            // summary.txt.
            WriteSummaries("summary of " + org);
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
            // This file lies outside m_root, so it is removed separately; File.Delete does nothing
            // when a test has already deleted it.
            File.Delete("/dev/shm/LocalSummaries");
        }

        public static RegistryKey FileSureKey()
        {
            // A 64-bit process on OS major version 5 or later uses the Wow6432Node branch, and any
            // other process uses the plain SOFTWARE path.
            return Registry.LocalMachine.CreateSubKey(Environment.OSVersion.Version.Major >= 5 && IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\DorleMex Software\FileSure" : @"SOFTWARE\DorleMex Software\FileSure");
        }

        static void WriteSummaries(string text)
        {
            // The text is written with a trailing NUL, so WriteSummaries("") leaves only the
            // terminator, which the code treats as an empty summary.
            File.WriteAllText("/dev/shm/LocalSummaries", text + "\0");
        }

        string Blob(string name)
        {
            CloudBlockBlob blob = m_container.GetBlockBlobReference(name);
            // Gives null for a missing blob, so tests can assert that a blob was deleted.
            return blob.Exists() ? blob.DownloadText() : null;
        }

        void Upload(string name, string text)
        {
            // The container may not exist yet when a test uploads before any push, so it is
            // created first.
            m_container.CreateIfNotExists();
            m_container.GetBlockBlobReference(name).UploadText(text);
        }

        string[] BlobNames()
        {
            // Sorted so the comparison does not depend on the order the listing returns.
            return m_container.ListBlobs().OfType<CloudBlockBlob>().Select(b => b.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SlavePushesSummariesAndLogsAndSkipsUnchangedFiles()
        {
            File.WriteAllText(Path.Combine(m_logs, "a.bsa"), "log a");
            File.WriteAllText(Path.Combine(m_logs, "b.bsa"), "log b");
            Assert.True(new SlaveToAzure(m_logs, m_data).Push());
            // Each file becomes machine|file, and the summary goes to machine|summary.txt.
            Assert.Equal(new[] { Machine + "|a.bsa", Machine + "|b.bsa", Machine + "|summary.txt" }, BlobNames());
            Assert.Equal("log a", Blob(Machine + "|a.bsa"));
            Assert.StartsWith("summary of ", Blob(Machine + "|summary.txt"));

            CloudBlockBlob a = m_container.GetBlockBlobReference(Machine + "|a.bsa");
            a.FetchAttributes();
            File.WriteAllText(Path.Combine(m_logs, "b.bsa"), "log b grown");
            new SlaveToAzure(m_logs, m_data).Push();
            CloudBlockBlob a2 = m_container.GetBlockBlobReference(Machine + "|a.bsa");
            a2.FetchAttributes();
            // An unchanged ETag shows that a.bsa, which did not change, was not uploaded again,
            // while the grown b.bsa was.
            Assert.Equal(a.Properties.ETag, a2.Properties.ETag);
            Assert.Equal("log b grown", Blob(Machine + "|b.bsa"));
        }

        /// <summary>
        /// Gives the tests a way to call the protected PushSummaries on its own, without pushing
        /// logs.
        /// </summary>
        class Slave : SlaveToAzure
        {
            public Slave(string logfolder, string dataFolder) : base(logfolder, dataFolder) { }
            public bool PushSummariesNow() { return PushSummaries(); }
        }

        [Fact]
        public void EmptySummariesDeleteTheSummaryBlob()
        {
            Slave slave = new Slave(m_logs, m_data);
            Assert.True(slave.PushSummariesNow());
            Assert.NotNull(Blob(Machine + "|summary.txt"));
            // Only the NUL is left, which counts as empty, so the push succeeds by deleting the
            // summary blob.
            WriteSummaries("");
            Assert.True(slave.PushSummariesNow());
            Assert.Null(Blob(Machine + "|summary.txt"));
            // With no summaries file at all, PushSummaries returns false.
            File.Delete("/dev/shm/LocalSummaries");
            Assert.False(slave.PushSummariesNow());

            // A failed upload is pushed again once storage takes it.
            m_container.Delete();
            WriteSummaries("after the failure");
            Assert.False(slave.PushSummariesNow());
            m_container.Create();
            Assert.True(slave.PushSummariesNow());
            Assert.Equal("after the failure", Blob(Machine + "|summary.txt"));
        }

        [Fact]
        public void SlavePullsAndAppliesTheMastersCloudReg()
        {
            Upload("master|cloud.reg", "Windows Registry Editor Version 5.00\r\n\r\n[HKEY_LOCAL_MACHINE\\SOFTWARE\\Pulled]\r\n\"RuleSet\"=\"from the master\"\r\n\"Seats\"=dword:0000000a\r\n");
            // A download that fails (here: a folder where the file goes) gives no file to apply.
            Directory.CreateDirectory(Path.Combine(m_data, "cloud.reg"));
            // An empty string means there is no file to apply.
            Assert.Equal("", new SlaveToAzure(m_logs, m_data).PullCloudRegForOrg());
            Directory.Delete(Path.Combine(m_data, "cloud.reg"));
            string cwd = Environment.CurrentDirectory;
            // Pull runs with the working directory set to the test binaries' folder, and the
            // finally block restores it even if Pull throws.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                Assert.True(new SlaveToAzure(m_logs, m_data).Pull());
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            Assert.Contains("from the master", File.ReadAllText(Path.Combine(m_data, "cloud.reg")));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Pulled"))
            {
                Assert.Equal("from the master", key.GetValue("RuleSet"));
                // The REG_DWORD written as hex 0000000a reads back as the integer 10.
                Assert.Equal(10, key.GetValue("Seats"));
            }
            // After the applied pull, a fresh instance asking again also gets an empty string.
            Assert.Equal("", new SlaveToAzure(m_logs, m_data).PullCloudRegForOrg());
        }

        [Fact]
        public void MasterPushesCloudRegWithoutPrivateLines()
        {
            // Only the key line and RuleSet may reach the cloud. The password, PullFromMaster and
            // DomainName lines are dropped, and the kept lines are joined with NewLine and no
            // trailing newline.
            File.WriteAllLines(Path.Combine(m_data, "Cloud.reg"), new[] { "[HKEY_LOCAL_MACHINE\\SOFTWARE\\X]", "\"RuleSet\"=\"kept\"", "\"password\"=\"secret\"", "\"PullFromMaster\"=dword:00000001", "\"DomainName\"=\"corp\"" });
            MasterToAzure master = new MasterToAzure(m_logs, "", m_data);
            Assert.True(master.Push());
            Assert.Equal("[HKEY_LOCAL_MACHINE\\SOFTWARE\\X]" + Environment.NewLine + "\"RuleSet\"=\"kept\"", Blob(Machine + "|cloud.reg"));
            // A second push with an unchanged Cloud.reg returns false.
            Assert.False(master.Push());
        }

        [Fact]
        public void MasterPullsOtherMachinesLogsOnlyInsideTheLogFolder()
        {
            Upload("other|x.bsa", "other log");
            Upload("other|summary.txt", "other summary");
            Upload(Machine + "|own.bsa", "own log");
            // A blob whose machine part is ".." must not write outside the log folder.
            // "noprefix.bsa" has no machine part, and the machine's own blobs are skipped, so only
            // the "other" folder may appear.
            Upload("..|escaped.bsa", "escaped");
            Upload("noprefix.bsa", "no machine");
            MasterToAzure master = new MasterToAzure(m_logs, "", m_data);
            Assert.True(master.Pull());
            Assert.Equal(new[] { "summary.txt", "x.bsa" }, Directory.GetFiles(Path.Combine(m_logs, "other")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "other" }, Directory.GetDirectories(m_logs).Select(Path.GetFileName).ToArray());
            Assert.False(File.Exists(Path.Combine(m_root, "escaped.bsa")));
            // Nothing new to fetch, so the second pull returns false.
            Assert.False(master.Pull());

            // An expired cached token is replaced, also on a machine east of UTC.
            string expired = m_container.Uri + m_container.GetSharedAccessSignature(new SharedAccessBlobPolicy() { Permissions = SharedAccessBlobPermissions.Read | SharedAccessBlobPermissions.List, SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddMinutes(-5) });
            // Puts the expired token straight into TalkToAzure's private cached m_SAS field, so
            // the next Pull has to notice that it has expired.
            typeof(TalkToAzure).GetField("m_SAS", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(master, expired);
            Upload("other|late.bsa", "late log");
            string tz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // TimeZoneInfo caches the local zone, so the cache must be cleared for the TZ change
            // to take effect, and cleared again after TZ is restored.
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.True(master.Pull());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
            Assert.Equal("late log", File.ReadAllText(Path.Combine(m_logs, "other", "late.bsa")));
        }

        [Fact]
        public void PullSummariesFetchesOnlySummariesAndListBlobsNamesThem()
        {
            Upload("other|x.bsa", "other log");
            Upload("other|summary.txt", "other summary");
            MasterToAzure master = new MasterToAzure(m_logs, "", m_data);
            // Only summary.txt is fetched, into a folder named after the machine prefix; x.bsa is
            // listed by ListBlobs but not downloaded.
            Assert.True(master.PullSummariesForOrg(""));
            Assert.Equal(new[] { Path.Combine(m_logs, "other", "summary.txt") }, Directory.GetFiles(m_logs, "*", SearchOption.AllDirectories));
            Assert.Equal(new[] { "other|summary.txt", "other|x.bsa" }, master.ListBlobs().Select(b => b.Name).OrderBy(n => n).ToArray());

            // One instance for several organizations reads each one's own container.
            string org2 = Guid.NewGuid().ToString();
            CloudBlobContainer second = m_container.ServiceClient.GetContainerReference(org2);
            second.Create();
            second.GetBlockBlobReference("second|summary.txt").UploadText("second summary");
            // One TalkToAzure keyed by two container names. The pulled files land under the log
            // folder, then the organization's name, then the machine prefix.
            TalkToAzure orgs = new TalkToAzure(m_logs, new Dictionary<string, string>() { { m_container.Name, "first" }, { org2, "second" } });
            Assert.True(orgs.PullSummariesForOrg(m_container.Name, true));
            Assert.True(orgs.PullSummariesForOrg(org2, true));
            Assert.Equal("second summary", File.ReadAllText(Path.Combine(m_logs, org2, "second", "summary.txt")));
        }

        [Fact]
        public void TheLicenceGateClosesWhileTheAuditServiceRefuses()
        {
            File.WriteAllText(Path.Combine(m_logs, "a.bsa"), "log a");
            string rules = Path.Combine(m_root, "rules.txt");
            // An empty rules file for the local audit service.
            File.WriteAllText(rules, "");
            AuditService.AuditService service = new AuditService.AuditService(rules);
            TcpServerChannel channel = AuditService.Program.Start(service);
            try
            {
                System.Collections.Hashtable userData = new System.Collections.Hashtable();
                bool serviceFound, isEval = false;
                DateTime expires = DateTime.MinValue;
                // While the service runs, the licence check fails but reports the service as found
                // and the licence as an evaluation.
                Assert.False(FileSureSupport.ValidLicense(ref userData, out serviceFound, ref expires, ref isEval));
                Assert.True(serviceFound);
                Assert.True(isEval);
                Assert.False(new SlaveToAzure(m_logs, m_data).Push());
                // The refused push creates no container, so nothing reached storage.
                Assert.False(m_container.Exists());
            }
            finally
            {
                AuditService.Program.Stop(channel, service);
            }
            // Once the service is stopped, the same push succeeds.
            Assert.True(new SlaveToAzure(m_logs, m_data).Push());
        }

        [Fact]
        public void SettingsComeNormalizedFromTheRegistry()
        {
            using (RegistryKey key = FileSureKey())
            {
                // "{AB-12 }" loses its braces and space and is lowercased. A PushLogInterval that
                // is not a number falls back to 10, and PullCloudRegInterval 2 becomes 2 × 60000 =
                // 120000.
                key.SetValue("OrganizationID", "{AB-12 }");
                key.SetValue("PullCloudRegInterval", 2, RegistryValueKind.DWord);
                key.SetValue("PushLogInterval", "not a number");
            }
            Assert.Equal("ab-12", FileSureSupport.OrganizationID);
            Assert.Equal(120000, FileSureSupport.PullCloudRegInterval);
            Assert.Equal(10, FileSureSupport.PushLogInterval);
            // DataFolder is RootPath joined with "Data".
            Assert.Equal(Path.Combine(m_root, "root", "Data"), FileSureSupport.DataFolder);
            // Reading ArchivesFolder leaves that folder in place on disk.
            Assert.True(Directory.Exists(CloudConfig.ArchivesFolder));
        }
    }
}
