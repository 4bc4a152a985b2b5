using System.Threading;

namespace Utility
{
    /// <summary>
    /// A worker thread with a stop flag and a wait between passes that BreakDelay (or Stop) cuts
    /// short; ResetDelay re-arms the wait.
    /// </summary>
    public class BSSThreadManagment
    {
        public Thread m_thread;
        public volatile bool m_bStop;
        private readonly string m_name;
        private readonly ManualResetEvent m_break = new ManualResetEvent(false);

        public BSSThreadManagment(string name)
        {
            m_name = name;
        }

        public void Start()
        {
            using (BSSLog.Log.InfoCall())
            {
                BSSLog.Info("Starting " + m_name);
                m_bStop = false;
                m_thread.Name = m_name;
                m_thread.Start();
            }
        }

        public void Stop()
        {
            using (BSSLog.Log.InfoCall())
            {
                BSSLog.Info("Stopping " + m_name);
                m_bStop = true;
                m_break.Set();
            }
        }

        /// <summary>
        /// Waits until ms milliseconds pass or BreakDelay is called.
        /// </summary>
        public void Delay(int ms)
        {
            m_break.WaitOne(ms);
        }

        public void ResetDelay()
        {
            m_break.Reset();
        }

        public void BreakDelay()
        {
            m_break.Set();
        }
    }
}
