using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;

namespace Utility
{
    /// <summary>
    /// Reads a named shared-memory map that another process (the audit service) writes: its text
    /// up to the first NUL. On Windows it opens the named map; Mono's named maps don't cross
    /// processes, so elsewhere it maps /dev/shm/NAME, the name less any "Global\" prefix. A
    /// missing map throws.
    /// </summary>
    public class FileMapping
    {
        private MemoryMappedFile m_map;
        private int m_size;

        public void Attach(string name, int size)
        {
            m_size = size;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                m_map = MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.Read);
                return;
            }
            string path = Path.Combine("/dev/shm", name.StartsWith("Global\\") ? name.Substring(7) : name);
            if (!File.Exists(path))
                throw new FileNotFoundException("Shared memory not found", path);
            m_size = (int)Math.Min(size, new FileInfo(path).Length);
            if (m_size > 0)
                m_map = MemoryMappedFile.CreateFromFile(path, FileMode.Open, null, 0, MemoryMappedFileAccess.Read);
        }

        public string ReadEntireFile()
        {
            if (m_map == null)
                return "";
            byte[] bytes = new byte[m_size];
            using (MemoryMappedViewStream view = m_map.CreateViewStream(0, m_size, MemoryMappedFileAccess.Read))
            {
                int read = 0, n;
                while (read < m_size && (n = view.Read(bytes, read, m_size - read)) > 0)
                    read += n;
                int end = Array.IndexOf(bytes, (byte)0, 0, read);
                return Encoding.UTF8.GetString(bytes, 0, end < 0 ? read : end);
            }
        }

        public void Detach()
        {
            if (m_map != null)
                m_map.Dispose();
            m_map = null;
        }
    }
}
