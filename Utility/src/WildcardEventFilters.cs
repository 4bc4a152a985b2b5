/*
 * Holds event filters built from data rows and tests event log entries against them, where an
 * entry matches if any single filter matches on every checked field. Event IDs must be equal,
 * while log name, source, message text and replacement strings are compared using case-insensitive
 * Wildcard patterns. The two match methods differ only in whether the message and replacement
 * strings are checked.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;

namespace Utility
{
    public class WildcardEventFilters : List<EventFilter>
    {
        /// <summary>
        /// Returns the same instance that was appended to the list.
        /// </summary>
        public EventFilter AddEntry(DataRow r)
        {
            EventFilter f = new EventFilter(r);
            Add(f);
            return f;
        }

        public bool MatchesFiltersIgnoreDescripton(RALRAREXEventLogEntry evt)
        {
            Wildcard wildcard;
            foreach (EventFilter filter in this)
            {
                // The integer ID check runs first, so no Wildcard is built for filters with
                // another ID.
                if (evt.EventID != filter.m_eventId)
                    continue;
                wildcard = new Wildcard(filter.m_logName, RegexOptions.IgnoreCase);
                if (false == wildcard.Check(evt.m_logName))
                    continue;
                wildcard = new Wildcard(filter.m_source, RegexOptions.IgnoreCase);
                if (false == wildcard.Check(evt.Source))
                    continue;
                return true;
            }
            return false;
        }
        public bool MatchesFilters(RALRAREXEventLogEntry evt)
        {
            // A non-empty description override replaces the entry's own Message as the text
            // matched against the filter's description pattern.
            string message = "";
            if (evt.m_descriptionOverride.Length > 0)
                message = evt.m_descriptionOverride;
            else
                message = evt.Message;

            Wildcard wildcard;
            foreach (EventFilter filter in this)
            {
                if (evt.EventID != filter.m_eventId)
                    continue;
                wildcard = new Wildcard(filter.m_logName, RegexOptions.IgnoreCase);
                if (false == wildcard.Check(evt.m_logName))
                    continue;
                wildcard = new Wildcard(filter.m_source, RegexOptions.IgnoreCase);
                if (false == wildcard.Check(evt.Source))
                    continue;

                wildcard = new Wildcard(filter.m_description, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (false == wildcard.Check(message))
                    continue;

                bool mismatch = false;
                // Up to 20 replacement-string patterns are checked, and an empty pattern leaves
                // that position unchecked. A pattern at index 2 with only 2 replacement strings
                // fails, because Count 2 <= 2.
                for (int i = 0; i < 20; i++)
                {
                    if (filter.m_strs[i].Length > 0)
                    {
                        if (evt.ReplacementStrings.Count <= i)
                        {
                            mismatch = true;
                            break;
                        }

                        wildcard = new Wildcard(filter.m_strs[i], RegexOptions.IgnoreCase | RegexOptions.Multiline);
                        if (false == wildcard.Check(evt.ReplacementStrings[i]))
                        {
                            mismatch = true;
                            break;
                        }
                    }
                }
                // A mismatch only rules out this filter, and the loop goes on to the next one.
                if (mismatch == true)
                    continue;

                return true;
            }
            return false;
        }
    }


}
