using System;

namespace Utility
{
    /// <summary>
    /// A name with a time, such as a blob and its last change.
    /// </summary>
    public class StringDateTime
    {
        public string Name { get; private set; }
        public DateTime Time { get; private set; }

        public StringDateTime(string name, DateTime time)
        {
            Name = name;
            Time = time;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Name, Time);
        }
    }
}
