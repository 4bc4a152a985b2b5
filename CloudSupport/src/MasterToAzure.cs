/*
 * Specializes TalkToAzure for a master machine. It pulls other machines' log blobs for the
 * organization it was built with, and it pushes a filtered copy of its Cloud.reg. The constructor
 * seeds m_organizationIDs with that single organization, and Pull walks the dictionary, cleaning
 * each ID before handing it to PullLogsForOrg. Push uses ShouldPush to compare a hash of the local
 * Cloud.reg with the hash recorded after the last successful push. It then calls the base
 * PushCloudReg, which calls the overridden CleanCloudReg to drop the listed keys before upload.
 */
using Microsoft.WindowsAzure.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utility;

namespace CloudSupport
{
    public class MasterToAzure : TalkToAzure
    {
        /// <summary>
        /// Maps organization ID to a display name. Pull visits every entry, and with more than one
        /// entry each organization's logs go into their own subfolder.
        /// </summary>
        Dictionary<string, string> m_organizationIDs;

        public MasterToAzure(string logfolder, string orgID, string dataFolder)
            : base(logfolder, orgID, dataFolder)
        {
            PushDelay = 30000;//30 secs
            m_organizationIDs = new Dictionary<string, string>();
            m_organizationIDs.Add(orgID, "Unassigned");
        }

        public override bool Pull()
        {
            using (BSSLog.Log.InfoCall())
            {
                try
                {
                    if (m_organizationIDs.Count == 0)
                    {
                        return false;
                    }

                    bool retVal = false;
                    foreach (var idPair in m_organizationIDs)
                    {
                        SiteProperties site = new SiteProperties() { ID = CleanGuid(idPair.Key), Name = idPair.Value };

                        // Each ID is cleaned first, e.g. "{AB-12}" becomes "ab-12", so the
                        // container request and any subfolder use the same form. The |= keeps the
                        // result true if any organization downloaded a file.
                        retVal |= PullLogsForOrg(site.ID, m_organizationIDs.Count > 1);
                    }
                    return retVal;
                }
                catch (Microsoft.WindowsAzure.Storage.StorageException ex)
                {
                    BSSLog.Error(ex);
                    BSSLog.Error("Resetting the SAS key.");
                    // Clearing the token makes GetExpiry return DateTime.MinValue, so the next
                    // GetServerContainer call requests a fresh token instead of reusing this one.
                    ResetSAS();
                }
                catch (Exception ex)
                {
                    BSSLog.Error(ex);
                }
                return false;
            }
        }

        protected override string CleanCloudReg()
        {
            try
            {
                var cloudReg = File.ReadAllLines(CloudRegFile);

                var outContent = new List<string>();

                string[] badKeys = new string[]{"\"PullFromMaster\"", 
                            "\"PullConfigurationFromMaster\"", 
                            "\"PushToFolder\"",
                            "\"DomainName\"",
                            "\"UserName\"",
                            "\"Password\""};

                foreach (var line in cloudReg)
                {
                    bool skip = false;
                    foreach (string badKey in badKeys)
                    {
                        // The match is case-insensitive and may fall anywhere in the line, so a
                        // line is dropped whether the quoted key is its name or appears inside its
                        // value.
                        skip = line.IndexOf(badKey, StringComparison.OrdinalIgnoreCase) >= 0;
                        if (skip)
                        {
                            break;
                        }
                    }

                    if (!skip)
                    {
                        outContent.Add(line);
                    }
                }

                return string.Join(Environment.NewLine, outContent.ToArray());
            }
            catch (Exception ex)
            {
                BSSLog.Error(ex);
            }
            return "";
        }

        /// <summary>
        /// Hash of the raw Cloud.reg as of the last successful push. It starts empty, so the first
        /// check differs from any non-empty hash.
        /// </summary>
        private string m_currentCloudRegMD5 = "";
        protected virtual bool ShouldPush()
        {
            var fileName = CloudRegFile;
            if (!File.Exists(fileName))
            {
                return false;
            }

            string md5 = HashCrc32.GetAzureMD5(fileName);

            if (String.Compare(m_currentCloudRegMD5, md5) == 0)
            {
                return false;
            }

            return true;
        }

        public override bool Push()
        {
            if (ShouldPush())
            {
                // PushCloudReg also returns false when the blob already holds the cleaned content.
                // In that case the hash is not recorded and the next call compares again.
                if (PushCloudReg())
                {
                    m_currentCloudRegMD5 = HashCrc32.GetAzureMD5(CloudRegFile);
                    return true;
                }
            }
            return false;
        }
    }
}
