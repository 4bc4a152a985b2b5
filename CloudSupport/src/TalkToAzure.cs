/*
 * Moves files between local folders and per-organization Azure blob containers, which it reaches
 * through shared access signature tokens. GetServerContainer is the gate for every transfer: it
 * reuses the cached token while it is unexpired and was issued for the same organization, and
 * otherwise checks the license and requests a new token through WebAPI. Uploads name each blob
 * "machine|file" in lower case, and the pull methods split that name back, skip the local
 * machine's blobs and write the rest into one folder per machine. Both directions compare a local
 * hash with the blob's ContentMD5 and skip the transfer when the two match. The cached token, the
 * last pushed summary text and the folders given to the constructor are the state these methods
 * share.
 */
using FSCloudWebAPI;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TracerX;
using Utility;

// ReSharper disable InconsistentNaming
namespace CloudSupport
{
    /// <summary>
    /// The virtual push methods and CleanCloudReg let a derived class change what is sent, as
    /// MasterToAzure does for Cloud.reg; the private helpers further down do the blob work.
    /// </summary>
    public class TalkToAzure : PushPull
    {
        private Dictionary<string, DateTimeOffset> m_lastDownloadedTime;
        private Dictionary<string, string> m_lastDownloaded;
        private readonly string m_logfolder;
        private readonly string m_dataFolder;
        private string m_organizationID;

        /// <summary>
        /// Computed on each read from m_dataFolder, so it depends on the constructor that sets that
        /// folder.
        /// </summary>
        public string CloudRegFile
        {
            get { return Path.Combine(m_dataFolder, "Cloud.reg"); }
        }

        /// <summary>
        /// Summary text from the last successful PushSummaries. When the mapping holds equal text,
        /// the blob is already current.
        /// </summary>
        private string m_lastPush = "";
        protected DateTime m_lastSummaryPush = DateTime.MinValue;
        protected DateTime m_lastLogPush = DateTime.MinValue;
        /// <summary>
        /// Full container URI with its SAS query string, as WebAPI returns it; it is empty after
        /// ResetSAS.
        /// </summary>
        private string m_SAS;
        /// <summary>
        /// The organization m_SAS was issued for; another organization asks for its own token.
        /// </summary>
        private string m_SASOrgID;
        /// <summary>
        /// Limits how often the same SAS failure message is written to the event log.
        /// </summary>
        private Utility.Throttle m_governer = new Utility.Throttle();

        public TalkToAzure(string logfolder, string orgID, string dataFolder)
        {
            using (BSSLog.Log.InfoCall())
            {
                BSSLog.Info(string.Format("logfolder: {0}, orgID: {1}, dataFolder: {2}", logfolder, orgID, dataFolder));

                m_lastDownloadedTime = new Dictionary<string, DateTimeOffset>();
                m_lastDownloaded = new Dictionary<string, string>();
                m_logfolder = logfolder;
                m_dataFolder = dataFolder;

                // An empty orgID falls back to FileSureSupport.OrganizationID, so
                // GetServerContainer("") still has an organization to ask for.
                if (string.IsNullOrEmpty(orgID))
                {
                    orgID = FileSureSupport.OrganizationID;
                }
                m_organizationID = orgID;
            }
        }

        public TalkToAzure(string logfolder, Dictionary<string, string> orgIDs)
        {
            using (BSSLog.Log.InfoCall())
            {
                BSSLog.Info(string.Format("logfolder: {0}", logfolder));
                foreach (KeyValuePair<string, string> pair in orgIDs)
                {
                    BSSLog.Info(string.Format("OrgID: {0}   OrgName {1}", pair.Key, pair.Value));
                }

                m_lastDownloadedTime = new Dictionary<string, DateTimeOffset>();
                m_lastDownloaded = new Dictionary<string, string>();
                // With m_organizationID empty, a GetServerContainer call with an empty orgID has
                // no fallback and passes an empty ID on to the token request.
                m_logfolder = logfolder;

                //we will always use the orgs specified in orgIDs
                m_organizationID = string.Empty;
            }
        }

        /// <summary>
        /// Only writes configuration to the log; optional values that are null are left out.
        /// </summary>
        public void DumpSettings()
        {
            using (BSSLog.Log.InfoCall())
            {
                BSSLog.Log.InfoFormat("Push delay:{0} ms", PushDelay);
                BSSLog.Log.InfoFormat("Pull delay:{0} ms", PullDelay);
                if (FileSureSupport.OrganizationID != null)
                {
                    BSSLog.Log.InfoFormat("Organization ID:{0}", FileSureSupport.OrganizationID);
                }
                BSSLog.Log.InfoFormat("PullCloudRegInterval:{0} ms", FileSureSupport.PullCloudRegInterval);
                BSSLog.Log.InfoFormat("PushSummaryInterval {0} minutes", FileSureSupport.PushSummaryInterval);
                BSSLog.Log.InfoFormat("PushLogInterval {0} minutes", FileSureSupport.PushLogInterval);
                if (FileSureSupport.MasterName != null)
                {
                    BSSLog.Log.InfoFormat("MasterName: {0}", FileSureSupport.MasterName);
                }
                if (FileSureSupport.LogFolder != null)
                {
                    BSSLog.Log.InfoFormat("LogFolder: {0}", FileSureSupport.LogFolder);
                }
            }
        }

        #region Protected

        /// <summary>
        /// Returns true when nothing changed or the blob was written or removed. Returns false when
        /// reading the shared memory, getting the container or writing or removing the blob fails,
        /// and m_lastPush is then left unchanged so the next call retries.
        /// </summary>
        protected virtual bool PushSummaries()
        {
            // The summaries come from a 1048576-byte (1 MiB) shared memory mapping named
            // "LocalSummaries". The mapping is read in full and detached before any network work
            // starts.
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    string summaries = "";

                    FileMapping fMap = new FileMapping();

                    try
                    {
                        fMap.Attach("LocalSummaries", 1048576);
                        summaries = fMap.ReadEntireFile();
                        fMap.Detach();
                    }
                    catch (Exception ex)
                    {
                        BSSLog.Error(ex);
                        return false;
                    }

                    // On the first call m_lastPush is "", so an empty mapping returns true without
                    // touching the blob.
                    if (String.Compare(m_lastPush, summaries) == 0)
                    {
                        BSSLog.Info("Nothing changed...no need to send summary.");
                        return true;
                    }

                    CloudBlobContainer container = GetServerContainer("");
                    if (container == null)
                    {
                        return false;
                    }

                    string blobName = "summary.txt";

                    // An empty summary removes this machine's summary blob rather than uploading
                    // an empty one, so other machines' PullSummariesForOrg no longer find it.
                    if (string.IsNullOrEmpty(summaries))
                    {
                        if (!DeleteBlob(container, blobName))
                            return false;
                    }
                    else
                    {
                        if (!UploadStringBlob(container, blobName, summaries))
                            return false;
                    }

                    // Set only after the blob operation succeeded, so a failure leaves the old
                    // value and the push is retried.
                    m_lastPush = summaries;
                    return true;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                    return false;
                }
            }
        }

        protected virtual bool PushLogs()
        {
            using (BSSLog.Log.InfoCall())
            {
                // True only if at least one .bsa file needed an upload and got it. No files, no
                // container, or nothing changed all return false.
                bool retVal = false;
                try
                {
                    if (!Directory.Exists(m_logfolder))
                    {
                        BSSLog.Error(string.Format("LogFolder not found. {0}", m_logfolder));
                        return false;
                    }

                    string[] fileList = Directory.GetFiles(m_logfolder, "*.bsa");

                    if (fileList.Length == 0)
                    {
                        BSSLog.Error("No BSA files found.");
                        return false;
                    }

                    CloudBlobContainer container = GetServerContainer("");

                    if (container == null)
                    {
                        return false;
                    }

                    foreach (var file in fileList)
                    {
                        // NeedToUpload and UploadFileBlob each turn the bare file name into
                        // "machine|file", e.g. "A.bsa" on PC1 becomes "pc1|a.bsa". A file that
                        // fails is logged and the loop moves on.
                        if (NeedToUpload(container, Path.GetFileName(file), file))
                        {
                            retVal |= UploadFileBlob(container, Path.GetFileName(file), file);
                        }
                    }
                    return retVal;

                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Lists block blobs in the constructor organization's container, with their last-modified
        /// times. Returns null when no container is available. Unlike the push methods it has no
        /// catch, so listing errors reach the caller.
        /// </summary>
        public List<StringDateTime> ListBlobs()
        {
            using (BSSLog.Log.InfoCall())
            {
                var blobs = new List<StringDateTime>();

                CloudBlobContainer container = GetServerContainer(m_organizationID);

                if (container == null)
                {
                    BSSLog.Error("Null container");
                    return null;
                }

                var items = container.ListBlobs();
                foreach (IListBlobItem item in items)
                {
                    // The exact-type test keeps only block blobs; directory entries and other blob
                    // types are passed over.
                    if (item.GetType() == typeof(CloudBlockBlob))
                    {
                        CloudBlockBlob blockBlob = (CloudBlockBlob)item;
                        StringDateTime stringDateTime = new StringDateTime(blockBlob.Name, blockBlob.Properties.LastModified.Value.DateTime);
                        blobs.Add(stringDateTime);
                    }
                }

                return blobs;
            }
        }

        /// <summary>
        /// Downloads every other machine's blobs from orgID's container into logfolder\machine\file
        /// and returns true if any download succeeded. With bAddOrgFolder, that tree sits under a
        /// subfolder named after orgID.
        /// </summary>
        public bool PullLogsForOrg(string orgID, bool bAddOrgFolder = false)
        {
            using (BSSLog.Log.InfoCall())
            {
                bool dirty = false;
                CloudBlobContainer container = GetServerContainer(orgID);

                if (container == null)
                {
                    BSSLog.Error("Null container");
                    return false;
                }

                string logfolder = "";
                if (bAddOrgFolder)
                {
                    logfolder = Path.Combine(m_logfolder, orgID);
                }
                else
                {
                    logfolder = m_logfolder;
                }

                if (!Directory.Exists(logfolder))
                {
                    Directory.CreateDirectory(logfolder);
                }

                IEnumerable<IListBlobItem> blobItems = container.ListBlobs();

                foreach (IListBlobItem iblob in blobItems)
                {
                    if (iblob.GetType() == typeof(CloudBlockBlob))
                    {
                        CloudBlockBlob blob = (CloudBlockBlob)iblob;
                        string[] split = blob.Name.Split('|');
                        // Names without '|' have no machine part and are skipped. With more than
                        // one '|', only the first two pieces are used.
                        if (split.Length == 1)
                        {
                            continue;
                        }

                        string machine = split[0];
                        string filename = split[1];

                        // Blobs this machine uploaded are skipped. The comparison ignores case,
                        // which matches the lower-cased names GenBlobName writes.
                        if (String.Compare(machine, Environment.MachineName, true) == 0)
                        {
                            continue;
                        }

                        //download to a directory per machine
                        string machineFolder = Path.Combine(logfolder, machine);
                        string targetFile = Path.Combine(machineFolder, filename);
                        // The machine and file parts come from blob names, so both paths are
                        // checked to stay inside their parent. A part such as ".." would otherwise
                        // resolve outside the log folder.
                        if (!IsInsideFolder(logfolder, machineFolder) || !IsInsideFolder(machineFolder, targetFile))
                        {
                            BSSLog.Error(string.Format("Skipping blob with invalid name: {0}", blob.Name));
                            continue;
                        }

                        if (!Directory.Exists(machineFolder))
                        {
                            Directory.CreateDirectory(machineFolder);
                        }

                        // NeedToDownload returns false only when the local file already exists
                        // with a matching hash, so unchanged files are not fetched again.
                        if (NeedToDownload(blob, targetFile))
                        {
                            dirty |= DownloadBlobToFile(blob, targetFile);
                        }
                    }
                }

                return dirty;
            }
        }

        /// <summary>
        /// Same walk as PullLogsForOrg, but only blobs whose file part is summary.txt (any case)
        /// are downloaded. Each machine's summary therefore lands in logfolder\machine\summary.txt.
        /// </summary>
        public bool PullSummariesForOrg(string orgID, bool bAddOrgFolder = false)
        {
            using (BSSLog.Log.InfoCall())
            {
                bool dirty = false;
                CloudBlobContainer container = GetServerContainer(orgID);

                if (container == null)
                {
                    BSSLog.Error("Null container");
                    return false;
                }

                string logfolder = "";
                if (bAddOrgFolder)
                {
                    logfolder = Path.Combine(m_logfolder, orgID);
                }
                else
                {
                    logfolder = m_logfolder;
                }

                if (!Directory.Exists(logfolder))
                {
                    Directory.CreateDirectory(logfolder);
                }

                IEnumerable<IListBlobItem> blobItems = container.ListBlobs();

                foreach (IListBlobItem iblob in blobItems)
                {
                    if (iblob.GetType() == typeof(CloudBlockBlob))
                    {
                        CloudBlockBlob blob = (CloudBlockBlob)iblob;
                        string[] split = blob.Name.Split('|');
                        if (split.Length == 1)
                        {
                            continue;
                        }

                        string machine = split[0];
                        string filename = split[1];

                        if (String.Compare(machine, Environment.MachineName, true) == 0)
                        {
                            continue;
                        }

                        if (string.Compare(filename, "summary.txt", true) != 0)
                        {
                            continue;
                        }

                        //download to a directory per machine
                        string machineFolder = Path.Combine(logfolder, machine);
                        string targetFile = Path.Combine(machineFolder, filename);
                        if (!IsInsideFolder(logfolder, machineFolder) || !IsInsideFolder(machineFolder, targetFile))
                        {
                            BSSLog.Error(string.Format("Skipping blob with invalid name: {0}", blob.Name));
                            continue;
                        }

                        if (!Directory.Exists(machineFolder))
                        {
                            Directory.CreateDirectory(machineFolder);
                        }

                        if (NeedToDownload(blob, targetFile))
                        {
                            dirty |= DownloadBlobToFile(blob, targetFile);
                        }
                    }
                }

                return dirty;
            }
        }

        /// <summary>
        /// The base version sends Cloud.reg unchanged; MasterToAzure's override returns a filtered
        /// text. PushCloudReg calls it only after checking that the file exists.
        /// </summary>
        protected virtual string CleanCloudReg()
        {
            return File.ReadAllText(CloudRegFile);
        }

        protected virtual bool PushCloudReg()
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    string fileName = CloudRegFile;

                    if (!File.Exists(fileName))
                    {
                        BSSLog.Info("Cloud.reg not found!");
                        return false;
                    }

                    string cloudReg = CleanCloudReg();

                    var container = GetServerContainer("");
                    if (container == null)
                    {
                        return false;
                    }

                    // The cleaned text goes to a temp file because NeedToUpload and UploadFileBlob
                    // work from a file path. The blob name still comes from CloudRegFile, so on
                    // PC1 it becomes "pc1|cloud.reg". That is the form PullCloudRegForOrg looks
                    // for under the master's name.
                    var tempFile = Path.GetTempFileName();
                    File.WriteAllText(tempFile, cloudReg);
                    
                    // Returns false both when the blob already matches and when the upload fails.
                    // Either way the temp file is handed to DeleteWhenPossible.
                    if (NeedToUpload(container, Path.GetFileName(fileName), tempFile))
                    {
                        bool retVal = UploadFileBlob(container, Path.GetFileName(fileName), tempFile);
                        DeleteWhenPossible.AddFile(tempFile);
                        return retVal;
                    }
                    else
                    {
                        DeleteWhenPossible.AddFile(tempFile);
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                    return false;
                }
            }
        }

        #endregion
        private bool BlockBlobExists(CloudBlobContainer container, string blobName)
        {
            return container.GetBlockBlobReference(blobName).Exists();
        }

        /// <summary>
        /// Resolves both paths and requires path to lie strictly below baseFolder; the test ignores
        /// case. The separator appended to the base stops a sibling prefix from passing. With base
        /// C:\logs, C:\logs2\x fails, and C:\logs\.. resolves to C:\ and fails too. An empty base
        /// means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Fetches the master machine's Cloud.reg from this organization's container. Returns the
        /// local path only when a download happened. No container, no blob, an already matching
        /// local file or an error all give an empty string. With a blank MasterName, the blob
        /// looked for is plain "cloud.reg".
        /// </summary>
        public string PullCloudRegForOrg()
        {
            string blobName = "cloud.reg";
            string blockBlobName = GenBlobName(FileSureSupport.MasterName, blobName);

            string localCloudRegFile = "";

            // Without the data folder, the blob is written to a new temp file instead of the data
            // folder.
            if (!Directory.Exists(m_dataFolder))
            {//for some reason the data folder is missing
                localCloudRegFile = Path.GetTempFileName();
            }
            else
            {
                localCloudRegFile = Path.Combine(m_dataFolder, blobName);
            }

            try
            {
                var orgID = FileSureSupport.OrganizationID;
                var container = GetServerContainer(orgID);
                if ( container == null)
                {
                    return "";
                }

                if (!BlockBlobExists(container, blockBlobName))
                {
                    return "";
                }

                CloudBlockBlob blockBlob = (CloudBlockBlob)container.GetBlobReferenceFromServer(blockBlobName);

                if (DownloadBlobToFileIfNeeded(blockBlob, localCloudRegFile))
                {
                    return localCloudRegFile;
                }
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
                BSSLog.Error(blockBlobName);
            }

            return "";
        }

        /// <summary>
        /// Splits m_SAS at '&amp;' into name=value pairs with unescaped values and parses the "se"
        /// value, which in Azure SAS tokens is the signed expiry. An empty token returns
        /// DateTime.MinValue, which is always in the past, so GetServerContainer requests a new
        /// one. A missing "se", a pair without '=' or a repeated name throws, and the caller's
        /// catch turns that into a null container.
        /// </summary>
        private DateTime GetExpiry()
        {
            if (string.IsNullOrEmpty(m_SAS))
            {
                return DateTime.MinValue;
            }

            var parsed = m_SAS.Split('&')
                .ToDictionary(c => c.Split('=')[0],
                              c => Uri.UnescapeDataString(c.Split('=')[1]));

            // The caller compares this with UtcNow, so the value is kept in UTC.
            return DateTime.Parse(parsed["se"], null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private CloudBlobContainer GetServerContainer(string orgID = "")
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    // An empty orgID means the organization given to the constructor.
                    string localOrgID = orgID;
                    if (string.IsNullOrEmpty(localOrgID))
                    {
                        localOrgID = m_organizationID;
                    }
                    
                    //check to see if SAS is valid
                    if (GetExpiry() > DateTime.UtcNow && localOrgID == m_SASOrgID)
                    {
                        // The cached token is reused only while its expiry is later than UtcNow
                        // and it was issued for this same organization; otherwise a new one is
                        // requested below.
                        if (!string.IsNullOrEmpty(m_SAS))
                        {//we're all good
                            return new CloudBlobContainer(new Uri(m_SAS));
                        }
                    }

                    Hashtable responseHashtable = new Hashtable();
                    bool validateLicense = false;
                    // ValidLicense reports through validateLicense whether the license must be
                    // checked here. Only then is an invalid license fatal, and only then is
                    // GetSASCheckExpiry used instead of GetSAS.
                    bool valid = FileSureSupport.ValidLicense(ref responseHashtable, out validateLicense);
                    bool success = false;
                    string sas = "";
                    string message = "";

                    if (validateLicense)
                    {//i.e. FileSure Service
                        //check the license and log eventlog message if not valid
                        if (!valid)
                        {
                            FileSureSupport.WriteToEventLog("License isn't valid");
                            BSSLog.Log.Warn("License isn't valid");
                            return null;
                        }

                        FSCloudWebAPI.GetSASCheckExpiry getSASCheckExpiryResult = WebAPI.GetSASCheckExpiry(localOrgID);
                        if (getSASCheckExpiryResult.Success)
                        {
                            success = true;
                            sas = getSASCheckExpiryResult.SAS;
                        }
                        message = getSASCheckExpiryResult.Message;
                    }
                    else
                    {
                        BSSLog.Info("FileSure Service not found");
                        //if its not from the FileSure Service, license is checked elsewhere
                        var getSASResult = WebAPI.GetSAS(localOrgID);
                        if (getSASResult.Success)
                        {
                            success = true;
                            sas = getSASResult.SAS;
                        }

                        message = getSASResult.Message;
                    }
                    if (string.IsNullOrWhiteSpace(sas))
                    {
                        BSSLog.Error(message);
                    }
                    else
                    {
                        BSSLog.Info("SAS received.");
                    }

                    // The token is cached only on success. A failed request leaves the old m_SAS,
                    // whose expiry has already passed or which is for another organization.
                    if (success)
                    {
                        // Storing the token with its organization lets later calls for that
                        // organization skip the request until the expiry passes.
                        m_SAS = sas;
                        m_SASOrgID = localOrgID;
                        return new CloudBlobContainer(new Uri(sas));
                    }

                    var msg = "Getting SAS failed!";
                    // ShouldSkip is given the message and 60, so repeated failures reach the event
                    // log only as often as the throttle allows. Null is returned either way.
                    if (!m_governer.ShouldSkip(msg, 60))
                    {//throttle so that repeated SAS failures don't flood the event log
                        FileSureSupport.WriteToEventLog("Getting SAS failed! Details: " + message);
                        BSSLog.Error("Getting SAS failed!");
                        BSSLog.Error(message);
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    // Any exception, including a token that GetExpiry cannot parse, ends in a null
                    // container.
                    FileSureSupport.WriteToEventLog(ex.Message);
                    BSSLog.Error(ex);
                }
            }
            return null;

        }

        /// <summary>
        /// Clearing the token forces GetServerContainer to request a new one on its next call.
        /// m_SASOrgID is kept.
        /// </summary>
        protected void ResetSAS()
        {
            m_SAS = string.Empty;
        }

        /// <summary>
        /// Builds "machine|name" in lower case, e.g. ("PC1", "Summary.txt") gives
        /// "pc1|summary.txt"; the pull methods split this form at '|'. A blank machine name returns
        /// blobName unchanged and not lower-cased.
        /// </summary>
        private string GenBlobName(string machineName, string blobName)
        {
            if (string.IsNullOrWhiteSpace(machineName))
            {
                return blobName;
            }
            return string.Format("{0}|{1}", machineName, blobName).ToLower();
        }

        /// <summary>
        /// Uses this machine's name, so every upload, delete and upload check addresses the local
        /// machine's own blobs.
        /// </summary>
        private string GenBlobName(string blobName)
        {
            var machineName = Environment.MachineName;
            return GenBlobName(machineName, blobName);
        }

        /// <summary>
        /// Takes the bare blob name and maps it with GenBlobName. Returns false only when the blob
        /// exists and its ContentMD5 equals the local file's hash. A missing blob, a missing local
        /// file or any exception returns true, so the caller attempts the upload.
        /// </summary>
        private bool NeedToUpload(CloudBlobContainer container, string blobName, string fileName)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(fileName);
                    BSSLog.Log.InfoFormat("Source file: {0} ({1})", fileName, file.Length);

                    string blockBlobName = GenBlobName(blobName);
                    
                    BSSLog.Log.InfoFormat("Checking need to upload to container {0} file: {1} BlockBlobName: {2}", container.Name, blobName, blockBlobName);


                    var blockBlob = container.GetBlockBlobReference(blockBlobName);
                    if (blockBlob.Exists())
                    {
                        blockBlob.FetchAttributes();
                        string crc = string.Empty;
                        //if we have a file
                        if (File.Exists(fileName))
                        {
                            crc = HashCrc32.GetAzureMD5(fileName);
                            
                            if (string.IsNullOrEmpty(crc))
                            {
                                BSSLog.Error("We got an null crc!");
                            }
                    
                            if (String.Compare(blockBlob.Properties.ContentMD5, crc) == 0)
                            {
                                BSSLog.Log.InfoFormat("Content matches...no need to upload. local file: {0} Azure: {1}", crc, blockBlob.Properties.ContentMD5);
                                return false;
                            }
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return true;
            }
        }

        /// <summary>
        /// Uploads the string as UTF-8 bytes under this machine's name for blobName.
        /// </summary>
        private bool UploadStringBlob(CloudBlobContainer container, string blobName, string blobStrData)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    BSSLog.Log.InfoFormat("Uploading to container {0} file: {1} size {2}", container.Name, blobName, blobStrData.Length);
                    var blockBlob = container.GetBlockBlobReference(GenBlobName(blobName));
                    var bytes = System.Text.Encoding.UTF8.GetBytes(blobStrData);

                    return UploadBlob(blockBlob, bytes);
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the whole file into memory and uploads it under this machine's name for blobName.
        /// A read or upload error returns false.
        /// </summary>
        private bool UploadFileBlob(CloudBlobContainer container, string blobName, string fileToUpload)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    BSSLog.Log.InfoFormat("Uploading to container {0} file: {1}", container.Name, blobName);

                    var blockBlob = container.GetBlockBlobReference(GenBlobName(blobName));

                    return UploadBlob(blockBlob, File.ReadAllBytes(fileToUpload));
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the bytes unless the existing blob's ContentMD5 already equals their hash, in
        /// which case it returns true without uploading. After an upload, a separate SetMetadata
        /// call sets the Machine metadata to this machine's name. A failure in that call returns
        /// false even though the content was written.
        /// </summary>
        private bool UploadBlob(CloudBlockBlob blockBlob, byte[] bytes)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    if (blockBlob.Exists())
                    {
                        blockBlob.FetchAttributes();
                        
                        //if we have an existing file then check the md5 else we are going to write the file since it doesn't exist
                        string newMD5 = HashCrc32.GetAzureMD5(bytes);
                    
                        if (String.Compare(blockBlob.Properties.ContentMD5, newMD5) == 0)
                        {
                            BSSLog.Info("No need to upload.  MD5 matches");
                            return true;
                        }
                    }

                    //doesn't exist or content doesn't match
                    BSSLog.Info(string.Format("Pushing {0} Size {1}", blockBlob.Name, bytes.Length));
                    using (MemoryStream zipStream = new MemoryStream(bytes))
                    {
                        blockBlob.UploadFromStream(zipStream);
                    }

                    blockBlob.Metadata["Machine"] = Environment.MachineName;
                    blockBlob.SetMetadata();

                    return true;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// A blob that does not exist counts as deleted and returns true; only an exception gives
        /// false.
        /// </summary>
        private bool DeleteBlob(CloudBlobContainer container, string blobName)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    var blockBlob = container.GetBlockBlobReference(GenBlobName(blobName));

                    if (blockBlob.Exists())
                    {
                        blockBlob.Delete();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the blob and the local file both exist and the blob's ContentMD5
        /// equals the file's hash. A missing file, a missing blob or an exception returns true, and
        /// the download that follows reports its own success or failure.
        /// </summary>
        private bool NeedToDownload(CloudBlockBlob blockBlob, string fileName)
        {
            using (BSSLog.Log.InfoCall())
            {
                BSSLog.Log.InfoFormat("Target file: {0}", fileName);
                try
                {
                    if (blockBlob.Exists())
                    {
                        blockBlob.FetchAttributes();
                        string crc = string.Empty;
                        if (File.Exists(fileName))//if we have a file
                        {
                            crc = HashCrc32.GetAzureMD5(fileName);
                            if (String.Compare(blockBlob.Properties.ContentMD5, crc) == 0)
                            {
                                BSSLog.Info("No need to download.  MD5 match");
                                return false;
                            }
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return true;
            }
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file; errors are logged and return false.
        /// </summary>
        private bool DownloadBlobToFile(CloudBlockBlob blockBlob, string fileName)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    blockBlob.DownloadToFile(fileName, FileMode.Create);
                    return true;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// False means either that the file already matched or that the download failed.
        /// PullCloudRegForOrg treats both as no new file.
        /// </summary>
        private bool DownloadBlobToFileIfNeeded(CloudBlockBlob blockBlob, string fileName)
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    if (NeedToDownload(blockBlob, fileName))
                    {
                        blockBlob.DownloadToFile(fileName, FileMode.Create);
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Strips braces and lower-cases, e.g. "{AB-CD}" becomes "ab-cd". MasterToAzure.Pull uses
        /// it so that braced and unbraced forms of an ID give the same string.
        /// </summary>
        protected string CleanGuid(string guid)
        {
            guid = guid.Replace("{", "");
            guid = guid.Replace("}", "");
            guid = guid.ToLower();
            return guid;
        }
    }
}
