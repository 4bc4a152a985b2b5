using System;
using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// Lets a key through at most once in a given number of seconds.
    /// </summary>
    public class Throttle
    {
        private readonly Dictionary<string, DateTime> m_lastLetThrough = new Dictionary<string, DateTime>();

        public bool ShouldSkip(string key, int seconds)
        {
            lock (m_lastLetThrough)
            {
                DateTime last;
                if (m_lastLetThrough.TryGetValue(key, out last) && (DateTime.UtcNow - last).TotalSeconds < seconds)
                    return true;
                m_lastLetThrough[key] = DateTime.UtcNow;
                return false;
            }
        }
    }
}
