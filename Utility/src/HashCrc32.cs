using System;
using System.IO;
using System.Security.Cryptography;

namespace Utility
{
    public static class HashCrc32
    {
        /// <summary>
        /// The base64 MD5 of the file, as blob storage keeps it in ContentMD5.
        /// </summary>
        public static string GetAzureMD5(string fileName)
        {
            return GetAzureMD5(File.ReadAllBytes(fileName));
        }

        public static string GetAzureMD5(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(bytes));
            }
        }
    }
}
