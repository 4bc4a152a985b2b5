/*
 * Checks the event filtering and string helpers in Utility: WildcardEventFilters built from a
 * DataTable row and matched against RALRAREXEventLogEntry objects, the Wildcard pattern class, and
 * UsefulFunctions.StringToHashTable. Filters builds one filter row and Event builds an event whose
 * defaults match it, so each test changes a single field to show which check rejects it.
 */
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Utility;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        static WildcardEventFilters Filters(string description, params string[] strs)
        {
            DataTable table = new DataTable();
            // The columns mirror a filter row: id, log name, source, description and twenty
            // insertion-string patterns Str0 to Str19. Each is blank unless set below.
            foreach (string column in new[] { "EventId", "LogName", "Source", "Description" }.Concat(Enumerable.Range(0, 20).Select(i => "Str" + i)))
                table.Columns.Add(column);
            DataRow row = table.NewRow();
            foreach (DataColumn column in table.Columns)
                row[column] = "";
            row["EventId"] = "4663";
            // The log name is itself a wildcard, so Security matches Sec*.
            row["LogName"] = "Sec*";
            row["Source"] = "Auditing";
            row["Description"] = description;
            for (int i = 0; i < strs.Length; i++)
                row["Str" + i] = strs[i];
            WildcardEventFilters filters = new WildcardEventFilters();
            filters.AddEntry(row);
            return filters;
        }

        static RALRAREXEventLogEntry Event(int id = 4663, string log = "Security", string source = "auditing", string message = "a secret file", params string[] strs)
        {
            RALRAREXEventLogEntry evt = new RALRAREXEventLogEntry() { EventID = id, m_logName = log, Source = source, Message = message };
            evt.ReplacementStrings.AddRange(strs);
            return evt;
        }

        [Fact]
        public void EventMatchesOnIdLogSourceAndDescription()
        {
            WildcardEventFilters filters = Filters("*SECRET*");
            // The default event has source auditing against Auditing and message a secret file
            // against *SECRET*, so both comparisons ignore case.
            Assert.True(filters.MatchesFilters(Event()));
            Assert.False(filters.MatchesFilters(Event(id: 4660)));
            Assert.False(filters.MatchesFilters(Event(log: "System")));
            Assert.False(filters.MatchesFilters(Event(source: "Other")));
            Assert.False(filters.MatchesFilters(Event(message: "a public file")));
        }

        [Fact]
        public void DescriptionOverrideReplacesTheMessage()
        {
            WildcardEventFilters filters = Filters("*secret*");
            RALRAREXEventLogEntry evt = Event();
            // When set, the override is matched instead of Message, both to reject and to accept.
            evt.m_descriptionOverride = "nothing here";
            Assert.False(filters.MatchesFilters(evt));
            evt = Event(message: "public");
            evt.m_descriptionOverride = "the secret one";
            Assert.True(filters.MatchesFilters(evt));
        }

        [Fact]
        public void InsertionStringsMustMatchAndAPatternForAMissingOneFails()
        {
            // A blank Str0 accepts any first string. Str1 *.docx matches report.DOCX regardless of
            // case, but fails when the event has only one string.
            WildcardEventFilters filters = Filters("*", "", "*.docx");
            Assert.True(filters.MatchesFilters(Event(strs: new[] { "anything", "report.DOCX" })));
            Assert.False(filters.MatchesFilters(Event(strs: new[] { "anything", "report.txt" })));
            Assert.False(filters.MatchesFilters(Event(strs: new[] { "anything" })));
        }

        [Fact]
        public void IgnoreDescriptionSkipsDescriptionAndInsertionStrings()
        {
            WildcardEventFilters filters = Filters("*secret*", "*.docx");
            // Description and insertion strings are skipped, while id, log and source are still
            // checked.
            Assert.True(filters.MatchesFiltersIgnoreDescripton(Event(message: "public")));
            Assert.False(filters.MatchesFiltersIgnoreDescripton(Event(source: "Other")));
        }

        [Fact]
        public void WildcardMatchesTheWholeText()
        {
            // * matches any run of characters and ? any single one, and the pattern must cover the
            // whole text. So abcd fails a?c, and the dot in a.c is matched literally.
            Assert.True(new Wildcard("c:\\*\\a?c.txt", RegexOptions.IgnoreCase).Check("C:\\dir\\ABC.txt"));
            Assert.False(new Wildcard("a?c", RegexOptions.None).Check("abcd"));
            Assert.False(new Wildcard("a.c", RegexOptions.None).Check("abc"));
        }

        [Fact]
        public void StringToHashTableSplitsPairs()
        {
            // The text is split into pairs on #, then each pair on its first = only, so Code=a=b
            // gives the value a=b.
            var ht = UsefulFunctions.StringToHashTable("Name=Acme#Seats=5#Code=a=b", '#');
            Assert.Equal(3, ht.Count);
            Assert.Equal("Acme", ht["Name"]);
            Assert.Equal("a=b", ht["Code"]);
        }
    }
}
