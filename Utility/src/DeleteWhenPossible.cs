using System.Collections.Generic;
using System.IO;

namespace Utility
{
    /// <summary>
    /// Deletes files now, or on a later call while they are still in use.
    /// </summary>
    public static class DeleteWhenPossible
    {
        private static readonly List<string> s_pending = new List<string>();

        public static void AddFile(string path)
        {
            lock (s_pending)
            {
                s_pending.Add(path);
                s_pending.RemoveAll(TryDelete);
            }
        }

        private static bool TryDelete(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (IOException) { }
            catch (System.UnauthorizedAccessException) { }
            return false;
        }
    }
}
