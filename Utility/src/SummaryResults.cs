using System;
using System.Data;

namespace Utility
{
    /// <summary>
    /// One entry of the alerts text that the audit service writes to "Global\FileSureAlerts".
    /// The text's first line is the number of header lines that follow it; then come the
    /// entries, each in this form, lines ending in '\n':
    ///   summary type (2 = alert)
    ///   alert name
    ///   column names, separated by tabs
    ///   one line a row, values separated by tabs (none or more)
    ///   an empty line
    /// The constructor reads the entry that starts at i and leaves i past its empty line, also
    /// when the entry is malformed and it throws.
    /// </summary>
    public class SummaryResults
    {
        public int m_summaryType;
        public string m_alertName;
        public DataTable m_data;

        public SummaryResults(string[] lines, ref int i)
        {
            int start = i;
            while (i < lines.Length && lines[i].TrimEnd('\r').Length > 0)
                i++;
            int end = i;
            i++;

            if (end - start < 3)
                throw new FormatException(string.Format("Alert entry at line {0} has {1} of its 3 first lines", start, end - start));
            m_summaryType = Convert.ToInt32(lines[start].Trim());
            m_alertName = lines[start + 1].TrimEnd('\r');
            m_data = new DataTable(m_alertName);
            foreach (string column in lines[start + 2].TrimEnd('\r').Split('\t'))
                m_data.Columns.Add(column);
            for (int row = start + 3; row < end; row++)
            {
                string[] values = lines[row].TrimEnd('\r').Split('\t');
                if (values.Length != m_data.Columns.Count)
                    throw new FormatException(string.Format("Alert row at line {0} has {1} values for {2} columns", row, values.Length, m_data.Columns.Count));
                m_data.Rows.Add(values);
            }
        }
    }
}
