// Example of the library jobs no program runs: Utility's WildcardEventFilters and the cloud
// library's master side.
//   Example.exe filters EVENTID LOGNAME SOURCE MESSAGE [INSERTION-STRING ...]
//   Example.exe master LOGFOLDER DATAFOLDER   (the organization comes from the FileSure settings)
using System;
using System.Data;
using System.IO;
using System.Linq;
using CloudSupport;
using Utility;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Dispatches on the first argument: "filters" needs at least five arguments (the command
        /// plus event id, log, source and message), and "master" needs exactly three. Anything else
        /// prints the usage and returns 2, so a "filters" call with only four arguments also lands
        /// there.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length >= 5 && args[0] == "filters")
                return Filters(args);
            if (args.Length == 3 && args[0] == "master")
                return Master(args[1], args[2]);
            Console.WriteLine("usage: Example.exe filters EVENTID LOGNAME SOURCE MESSAGE [INSERTION-STRING ...]");
            Console.WriteLine("       Example.exe master LOGFOLDER DATAFOLDER");
            return 2;
        }

        static int Filters(string[] args)
        {
            DataTable table = new DataTable();
            // Builds the 24 columns whose names EventFilter reads: EventId, LogName, Source,
            // Description, then Str0 through Str19.
            foreach (string column in new[] { "EventId", "LogName", "Source", "Description" }.Concat(Enumerable.Range(0, 20).Select(i => "Str" + i)))
                table.Columns.Add(column);
            // Matches event 4663 in the Security log from any source beginning
            // "Microsoft-Windows-Security-", with "secret" anywhere in the message and "\Users\"
            // anywhere in the first insertion string.
            AddFilter(table, "4663", "Security", "Microsoft-Windows-Security-*", "*secret*", "*\\Users\\*");
            AddFilter(table, "7036", "System", "Service Control Manager", "The * service entered the stopped state.", "");

            WildcardEventFilters filters = new WildcardEventFilters();
            foreach (DataRow row in table.Rows)
                filters.AddEntry(row);
            foreach (DataRow row in table.Rows)
                Console.WriteLine("filter: {0} {1} {2} \"{3}\" Str0 \"{4}\"", row["EventId"], row["LogName"], row["Source"], row["Description"], row["Str0"]);

            // A non-numeric EVENTID makes Convert.ToInt32 throw here, and nothing catches it.
            // m_descriptionOverride is left empty, so Message is the text that gets matched.
            RALRAREXEventLogEntry evt = new RALRAREXEventLogEntry()
            {
                EventID = Convert.ToInt32(args[1]),
                m_logName = args[2],
                Source = args[3],
                Message = args[4],
            };
            // The sixth argument onward become insertion strings in order, so args[5] is the
            // first. With no extra arguments the list stays empty.
            evt.ReplacementStrings.AddRange(args.Skip(5));

            Console.WriteLine("matches filters: {0}", filters.MatchesFilters(evt));
            Console.WriteLine("matches filters without description: {0}", filters.MatchesFiltersIgnoreDescripton(evt));
            return 0;
        }

        /// <summary>
        /// Pushes DATAFOLDER/Cloud.reg less its machine-private lines, pulls the other machines'
        /// logs and summaries into LOGFOLDER/machine/ and lists the container.
        /// </summary>
        static int Master(string logFolder, string dataFolder)
        {
            MasterToAzure master = new MasterToAzure(logFolder, "", dataFolder);
            Console.WriteLine("push Cloud.reg: {0}", master.Push());
            Console.WriteLine("pull logs: {0}", master.Pull());
            Console.WriteLine("pull summaries: {0}", master.PullSummariesForOrg(""));
            // Push, Pull and PullSummariesForOrg have already printed their results by this point.
            // A null list alone turns the exit code to 1.
            var blobs = master.ListBlobs();
            if (blobs == null)
                return 1;
            foreach (StringDateTime blob in blobs)
                Console.WriteLine("blob: {0}", blob);
            // Lists every file under LOGFOLDER, including any that were there before this run.
            foreach (string file in Directory.GetFiles(logFolder, "*", SearchOption.AllDirectories))
                Console.WriteLine("pulled: {0}", file);
            return 0;
        }

        static void AddFilter(DataTable table, string eventId, string logName, string source, string description, string str0)
        {
            // Sets every column to "" first, so the Str columns not set below hold empty strings
            // rather than DBNull.
            DataRow row = table.NewRow();
            foreach (DataColumn column in table.Columns)
                row[column] = "";
            row["EventId"] = eventId;
            row["LogName"] = logName;
            row["Source"] = source;
            row["Description"] = description;
            row["Str0"] = str0;
            table.Rows.Add(row);
        }
    }
}
