/*
 * Defines two serializable data holders: a snapshot of one managed machine's contact times, status
 * data and alert flag, with a readable "time since last contact" string, and a single rule filter
 * string with its include or exclude flag.
 */
using System;
using System.Data;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using Microsoft.Win32;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;

namespace FileSureInterface
{
    /// <summary>
    /// State of managed machine at a particular time
    /// </summary>
    [Serializable]
    public class ManagedMachineStatus
    {
        protected string m_machineName;
        protected DateTime m_lastContact;
        protected DateTime m_lastContactAttempted;
        protected System.Data.DataSet m_status;
        protected bool m_bIsInAlert;
        protected bool m_bIsaLaptop;

        /// <summary>
        /// Last contact starts at DateTime.MinValue, which LastContactSpanAsString treats as "never
        /// contacted".
        /// </summary>
        public ManagedMachineStatus(string machineName)
        {
            m_machineName = machineName;
            m_lastContact = DateTime.MinValue;
            m_status = null;
            m_bIsInAlert = false;
            m_bIsaLaptop = false;
        }

        /// <summary>
        /// The name is upper-cased on every read, so callers always see one casing whatever was
        /// passed in.
        /// </summary>
        public string MachineName { get { return m_machineName.ToUpper(); } }
        public DateTime LastContact { set { m_lastContact = value; } get { return m_lastContact; } }
        public DateTime LastContactAttempted { set { m_lastContactAttempted = value; } get { return m_lastContactAttempted; } }
        public string LastContactSpanAsString
        {
            get
            {
                // MinValue marks a machine never reached, shown as an empty string rather than a
                // huge span.
                if (m_lastContact == DateTime.MinValue) return "";

                TimeSpan ts = DateTime.Now - m_lastContact;

                string tsStr = string.Format("{0} minutes, {1:D2} seconds", ts.Minutes, ts.Seconds);

                // TotalHours counts every hour, days included, while Minutes and Seconds are only
                // the 0–59 parts. So 26h 5m 30s gives "26 hours and 5 minutes", 3m 7s gives "3
                // minutes and 7 seconds", and 42s gives "42 seconds".
                if ((int)ts.TotalHours > 0)
                {
                    tsStr = string.Format("{0} hours and {1} minutes", (int)ts.TotalHours, ts.Minutes);
                }
                else if (ts.Minutes > 0)
                {
                    tsStr = string.Format("{0} minutes and {1} seconds", ts.Minutes, ts.Seconds);
                }
                else
                {
                    tsStr = string.Format("{0} seconds", ts.Seconds);
                }
                return tsStr;
            }
        }
        public System.Data.DataSet StatusSummary { set { m_status = value; } get { return m_status; } }
        public bool InAlert { set { m_bIsInAlert = value; } get { return m_bIsInAlert; } }

        /// <summary>
        /// Returns the upper-cased name, so lists and combo boxes holding these objects display it.
        /// </summary>
        public override string ToString()
        {
            return MachineName;
        }
    }

    [Serializable]
    public class RuleFilter
    {
        public string Filter{ get; set; } //The text of the filter, e.g. ict_grp
        public bool IsInclude{ get; set; } //Include or exclude

        public RuleFilter(string filter, bool isInclude)
        {
            this.Filter = filter;
            this.IsInclude = isInclude;
        }
    }
}
