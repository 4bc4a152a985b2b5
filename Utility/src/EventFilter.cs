using System;
using System.Collections.Generic;
using System.Data;

namespace Utility
{
    /// <summary>
    /// One event filter read from a row with the columns EventId, LogName, Source, Description and
    /// Str0 … Str19. An empty insertion-string pattern sets no condition.
    /// </summary>
    public class EventFilter
    {
        public int m_eventId;
        public string m_logName;
        public string m_source;
        public string m_description;
        public string[] m_strs = new string[20];

        public EventFilter(DataRow r)
        {
            m_eventId = Convert.ToInt32(r["EventId"]);
            m_logName = r["LogName"].ToString();
            m_source = r["Source"].ToString();
            m_description = r["Description"].ToString();
            for (int i = 0; i < m_strs.Length; i++)
                m_strs[i] = r["Str" + i].ToString();
        }
    }

    /// <summary>
    /// An event as the filters see it. A non-empty m_descriptionOverride is matched in place of
    /// Message.
    /// </summary>
    public class RALRAREXEventLogEntry
    {
        public int EventID { get; set; }
        public string m_logName = "";
        public string Source { get; set; }
        public string Message { get; set; }
        public string m_descriptionOverride = "";
        public List<string> ReplacementStrings { get; set; } = new List<string>();
    }
}
