// Stand-in for FSCloudWebAPI, the maker's cloud web API. GetSAS hands out a container SAS on the
// storage emulator (Azurite on this machine); the subscription-expiry check and the licence
// server always refuse.
using System;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace FSCloudWebAPI
{
    public class GetSAS
    {
        public bool Success { get; set; }
        public string SAS { get; set; }
        public string Message { get; set; }
    }

    public class GetSASCheckExpiry : GetSAS
    {
    }

    public class GenerateCloudLicense
    {
        public bool Success { get; set; }
        public DateTime Expiry { get; set; }
        public string LicenseCode { get; set; }
    }

    public static class WebAPI
    {
        /// <summary>
        /// Creates the organization's container when missing and returns its URI with a SAS
        /// for read, write, delete and list that expires in one hour.
        /// </summary>
        public static GetSAS GetSAS(string orgID)
        {
            try
            {
                CloudBlobContainer container = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient().GetContainerReference(orgID);
                container.CreateIfNotExists();
                string sas = container.GetSharedAccessSignature(new SharedAccessBlobPolicy()
                {
                    Permissions = SharedAccessBlobPermissions.Read | SharedAccessBlobPermissions.Write | SharedAccessBlobPermissions.Delete | SharedAccessBlobPermissions.List,
                    SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(1),
                });
                return new GetSAS() { Success = true, SAS = container.Uri + sas, Message = "" };
            }
            catch (Exception ex)
            {
                return new GetSAS() { Success = false, SAS = "", Message = ex.Message };
            }
        }

        public static GetSASCheckExpiry GetSASCheckExpiry(string orgID)
        {
            return new GetSASCheckExpiry() { Success = false, SAS = "", Message = "The subscription of " + orgID + " can't be checked: refused" };
        }

        public static GenerateCloudLicense GenerateCloudLicense(string orgID, string machine, string cpuID, string osVersion, string type)
        {
            return new GenerateCloudLicense() { Success = false, Expiry = DateTime.MinValue, LicenseCode = "" };
        }
    }
}
