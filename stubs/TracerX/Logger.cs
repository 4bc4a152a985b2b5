// Stand-in for TracerX, the logging library the parts import (no package is served).
// Only the members the callers use; each line goes to standard output as time, thread, level, text.
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace TracerX
{
    public class Logger
    {
        private class Call : IDisposable
        {
            private readonly Logger m_logger;
            private readonly string m_method;

            public Call(Logger logger, string method)
            {
                m_logger = logger;
                m_method = method;
                m_logger.Write("INFO", "Entering " + m_method);
            }

            public void Dispose()
            {
                m_logger.Write("INFO", "Leaving " + m_method);
            }
        }

        public IDisposable InfoCall([CallerMemberName] string method = "")
        {
            return new Call(this, method);
        }

        public void Info(object message) { Write("INFO", message); }

        public void InfoFormat(string format, params object[] args) { Write("INFO", string.Format(format, args)); }

        public void Warn(object message) { Write("WARN", message); }

        public void Error(object message) { Write("ERROR", message); }

        private void Write(string level, object message)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, message);
        }
    }
}
