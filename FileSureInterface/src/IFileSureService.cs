using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace FileSureInterface
{
    /// <summary>
    /// Every ref parameter in this interface must hold an assigned value before the call. C#
    /// requires definite assignment for ref arguments even when the callee only writes to them.
    /// </summary>
    public interface IFileSureService
    {
        /// <summary>
        /// Both blackout schedules use the same List&lt;byte&gt; form as IFileSureRule.GetTimeCells
        /// and SetTimeCells.
        /// </summary>
        List<byte> PushBlackoutCells { get; set;}

        List<byte> PublishBlackoutCells { get; set; }

        bool WriteEventsToSecurityLog { get; set; }

        /** Setting 'mode' for interpreting network paths, mapped and local paths.<br>
         * Set this via the 'PathTransformation' property.<br>
         * Input paths will be converted to EVENT LOG paths for output.<br>
         *      EEvent:  ( kPathUnmapped | kPathBackslash )<br>
         *      Output message:  \\MACHINE\Share\path\to\my\file.ext  
         */
        int PathTransformation { get; set; }

             /** This property is useful for minimizing client/server chatter (that is, events that are sent over the wire.)<br>Setting this 
         * value to true will allow services to send events to the console. While this is useful for live debugging, this may not be true when a service is streaming
         * a lot of events from a high traffic server.<br>
         * If the user is monitoring multiple machines on the console, this value should always be set to false.<br>
         * We don't encourage the client user to use console mode because it's generally a resource hog - for long running 24 X 7 X 365 operations, a new entry
         * into the SecurityLog accomplishes the same task as the console without using up extra resources.
         * Again, this is a switch to tell the app
         * to log or not local events. <br> See WriteEventsToSecurityLog and PublishToSyslog for more information.
         * This property was formerly known as logEventsLocally but a recent (14 Sep 2006)<br>refactoring created code that would call logEventsLocally though the caller would not know that.
         */
        bool AllowWebEventsToBeSent { get; set; }

        /** Setting this value to true means the service can be stopped/paused by userland applications.<br> 
         * This value needs to be false for production systems.<br>When true, GUI applications can 'On' or 'Off switch' for the service.<br> 
         * For debugging, make this property true. For production, make this false.
         */
        bool AllowServiceToStopped { get; set; }

        /// <summary>
        /// Admin - turns on service replication
        /// </summary>
        bool PullFromMaster { get; set; }

        /// <summary>
        /// Admin - polling interval for master for new rules
        /// </summary>
        int PullRate { get; set; }

        /// <summary>
        /// Admin - master machine name
        /// </summary>
        string MasterMachineName { get; set; }

        // push rules to leaf folder
        bool PushToFolder { get; set; }

        /// <summary>
        /// Declared with PushToFolder, in the same way PullRate and MasterMachineName follow
        /// PullFromMaster.
        /// </summary>
        int PushRate { get; set; }

        string PushFolder { get; set; }

        /// <summary>
        /// Admin - Database export master switch
        /// </summary>
        bool AutoExportEnabled { get; set; }

        /// <summary>
        /// Admin - Database export cycle rate
        /// </summary>
        int ExportRate { get; set; }

        /// <summary>
        /// Admin - Database export records of less than this age
        /// </summary>
        int ExportRecordAge { get; set; }

        /// <summary>
        /// Admin - Database export destination
        /// </summary>
        string ExportPath { get; set; }

        /// <summary>
        /// Admin - Turns on/off auto export for all machines
        /// </summary>
        bool AutoExportForAllMachines { get; set; }

        /** Admin - Time in minutes by which duplicate events/accesses are supressed. <br>As an example, if 5, then only events of a different type from<br> 
         * a given sid or process/filename that are more than 5 minutes old are saved. For example, given a process and an user, if the first access is a 'DELETE'<br>followed by a 'WRITE'
         * operation, only the DELETE will be recorded. A subsequent DELETE will be ignored, but a subsequent WRITE will be recorded because up to that time, the last operation was 
         * of a different type. Now preceeding WRITE will be detected as duplicate until 5 minutes have passed, at which time the write will be stored.
         */
        int CollaspeTime { get; set; }

        int ProductType { get; set; }

        bool IncludeOrExclude { get; set; }

        string FileFilters { get; set; }

        string FolderFilters { get; set; }

        string ProcessFilters { get; set; }

        bool IgnoreSystem { get; set; }

        bool IgnoreDirectories { get; set; }

        bool AuditBackupIntent { get; set; }

        bool IsExclude { get; set; }

        string SyslogAddress { get; set; }

        DateTime RunJobsScheduledTime { get; set; }

        int EndpointLimit { get; set; }

        bool SummaryPreLoadEnabled { get; set; }

        int SummaryPreLoadDays { get; set; }

        bool PersistSummaryDatabase { get; set; }

        /// <summary>
        /// This name is part of the interface contract, as are the spellings of CollaspeTime and
        /// RuntimeDatabaseIntegritryCheck. Renaming any of them breaks every implementer and caller
        /// compiled against it.
        /// </summary>
        int DatabaseCompessionLevel { get; set; }

        int DatabaseCompressionDelay { get; set; }

        bool RuntimeDatabaseIntegritryCheck { get; set; }

        bool EnableFireWall { get; set; }

        string FireWallExceptions { get; set; }

        string FireWallExceptionsIP { get; set; }

        bool MonitorEventLog { get; set; }

        string EventLogMonitorFiltersXML { get; set; }

        bool DisablePrintAuditing { get; set; }

        void SetLogPath(string logPath);

        void StartProcessing();
        void StopProcessing();

        void Groom();

        void SaveRules();

        void StartFiltering();
        void StopFiltering();

        void LoadRequests();
        void SaveRequests();


        int GetLocalRuleCount();
        IFileSureRule GetLocalRule(int index);
        /// <summary>
        /// Looks up a rule by the 64-bit id held in IFileSureRule.NearlyUniqueId. GetLocalRule
        /// above takes a position bounded by GetLocalRuleCount instead.
        /// </summary>
        IFileSureRule GetLocalRuleById(UInt64 nearlyUniqueId);
        List<IFileSureRule> LocalRules { get; }
        List<IFileSureRule> MasterRules { get; }

        IFileSureRule CreateRule();

        void DeleteRule(UInt64 nearlyUniqueId);

        /// <summary>
        /// BeginEditRule, CommitRule and RollbackRule all take the NearlyUniqueId, so the same id
        /// must be used for every step of one edit.
        /// </summary>
        void BeginEditRule(ulong nearlyUniqueId);
        void CommitRule(ulong nearlyUniqueId);
        /// <summary>
        /// This overload takes the rule object rather than its id. ulong and UInt64 are the same
        /// type, so the id overloads match DeleteRule and GetLocalRuleById.
        /// </summary>
        void CommitRule(IFileSureRule iRule);
        void RollbackRule(ulong nearlyUniqueId);

        /** return the count of all events served by this service.<br>The count is more of a quick assesment of the level of traffic rather than a specific statistic usable for 
         * accurate reporting. This is a count of events that were 'successful' rather than errors or failed processing.
         * */
        long GetRawRequestCount();

        /** Return the count of match events - that is, audit selections compared to total event count. */
        long GetRuleMatchCount();

        /** Error strings for re-use on client side instead of a hard coded list everywhere Errno of 0 returns all errors */
        string GetErrorString(int errorNo);


        /// <summary>
        /// All ten outputs are ref parameters, so each variable must be assigned before the call,
        /// including the DateTime and the bool.
        /// </summary>
        void GetStats(ref int ruleCount, ref int userNameMapSize, ref int fileListSize, ref int sidListSize, ref int cellQueuePoolCount, ref int tableSize, ref int auditStatus, ref int auditRecordProcessed, ref DateTime lastAuditPassTime, ref bool bFilterLoaded); 

        bool LicenseApplied(string licenseText, string productCode, string unlockCode);
        bool ApplyLicense(string licenseText);

        /** Note that rev1.9 required reboots upon define or 'SetLoginInformation'<br>
         * Rev 2.0 resets these iff the networking subsystem has been initialized. If it's not yet initiailized, reboot.
        */
        void SetLoginInformation(string domainName, string userName, string password, int pollRate, bool bdonLoadGroups);
        /** Test the parameters against the server */
        bool TestLoginInformation(string domainName, string userName, string password);
        void GetLoginInformation(ref string pDomain, ref string pUserName, ref string pPassword, ref int pollRate, ref bool bdonLoadGroups, ref String netBIOSName);

        void GetGroupMembershipStats(ref bool membershipIsOn, ref DateTime lastRefreshTime, ref bool loadingComplete);
        void DumpGroupMembership(string fileName);

        /// <summary>
        /// Takes the same arguments as SetLoginInformation without bdonLoadGroups.
        /// </summary>
        void SetLoginInformation2(string domainName, string userName, string password, int pollRate);

        /// <summary>
        /// Like GetLoginInformation without bdonLoadGroups. netBIOSName still comes back through a
        /// ref string.
        /// </summary>
        void GetLoginInformation2(ref string pDomain, ref string pUserName, ref string pPassword, ref int pollRate, ref string netBIOSName);

        /// <summary>
        /// Same signature as GetGroupMembershipStats, with all three values returned through ref
        /// parameters.
        /// </summary>
        void GetGroupMembershipStats2(ref bool membershipIsOn, ref DateTime lastRefreshTime, ref bool loadingComplete);
        void DumpGroupMembership2(string fileName);
        
        /// <summary>
        /// Both methods carry the same three values in the same order: ref for reading and by value
        /// for writing.
        /// </summary>
        void GetServerSettings(ref bool bHeartBeatIsActive, ref int pdwPulseInterval, ref int pdwConsoildationInterval);
        void SetServerSettings(bool bHeartBeatIsActive, int dwPulseInterval, int dwConsoildationInterval);

        string GetLocalGroups();

        /// <summary>
        /// Returns the two group names and the enabled flag in the order SetAccessGroups takes
        /// them.
        /// </summary>
        void GetAccessGroups(ref string fullAccessGroup, ref string viewExportGroup, ref bool pbEnabled);
        void SetAccessGroups(string fullAccess, string viewExport, bool bEnabled);
        void GetCallerAccess(ref bool bFullAccess, ref bool bViewExport);

        /// <summary>
        /// Master rules have the same count, index and id accessors as local rules, and their ids
        /// use the same UInt64 type.
        /// </summary>
        int GetMasterRuleCount();
        IFileSureRule GetMasterRule(int index);
        IFileSureRule GetMasterRuleById(UInt64 nearlyUniqueId);

        /** Routines for access to summary database */
        uint GenerateReport(DateTime start, DateTime stop, string outputFilename);

        //Runs a report as if we're running from the provided logPath
        uint GenerateReportFromLogPath(DateTime start, DateTime stop, String outputFilename, String logPath);

        //Makes a special SQLite report for Windows file activity possessing an additional process id column; currently uses the dumpthings database by default
        uint GenerateReportToSQLiteFromLogPath(DateTime startDT, DateTime endDT, String outPath, String logPath);

        //Passes a semicolon delimited list of machines to make a report for
        int GenerateReportAcrossMachines(DateTime startDT, DateTime endDT, String outPath, String logPath, String machineList);
          
        /** Generate a report in MS database format. This function uses ADO.NET database utility and does some interop.<br> 
         * In order to narrow time to grab records, the caller passes in a start and stop where a subset is determined and populated into the Access DB.<br>
         * The filter is on the TimeTicket field (a presumably unique field per row.) This value is an unsigned 64 bit number<br>
         * which is generated from a text file count. These filenames are evenly distributed, hence the time tickets are naturally in a range above ((ulong)start) and below ((ulong)stop).<br>
         * MDQuery can then be used to analyze quickly and lessen query times.
         * @param start If set to 0, start at 0.
         * @param stop If set to 0, stop at 18444184775824828585.
         * @param outputFilename Filename of output report.
       */
        uint GenerateReportToMDB(DateTime start, DateTime stop, string outputFilename);
        uint GenerateReportToMDBForAllMachines(DateTime start, DateTime stop, string outputFilename);

        /// <summary>
        /// All three counts are ref parameters and must be assigned before the call.
        /// </summary>
        void GetOperationStats(ref int operationCount, ref int deniedCount, ref int spoofCount);

        /** Debug methods */
        /// <summary>
        /// Forces service to shutdown (calls into the service which just goes to operator(0)
        /// </summary>
        void DebugForceShutdown();

        void ForceConsolidatationCycle();
 
        void ProcessSummaries();
        void WriteEventInfo(string eventText);

        /// <summary>
        /// The status is a single string, so any structure in it has to be parsed by the caller.
        /// </summary>
        string GetMachineStatus(string machineName);

        /// <summary>
        /// Gets a list of remote connections that are really real time.
        /// </summary>
        /// <param name="sinceTick">Gets a list of remote connections since tick that are really real time.</param>
        /// <returns>A system.Collections.ArrayList of objects that are really real time.</returns>
        ArrayList GetRealTimeActivity(int sinceTick);
        /// <summary>
        /// ArrayList holds elements as object, so callers must cast each element. A wrong cast
        /// fails only at run time.
        /// </summary>
        ArrayList GetSummaries();

        /// <summary>
        /// Gets a list of remote client machine statuses for only the client machines that have recently connected <br>
        /// to this machine and which have sent only one row of problem data or an array of problem rows.
        /// </summary>
        /// <returns>A system.Collections.ArrayList of objects that are really real time.</returns>
        ManagedMachineStatus GetManagedMachineStatus();

        /// <summary>
        /// Gets for the master server a list of remote client machine statuses for only the client machines that have recently connected <br>
        /// to this machine and which have sent only one row of problem data or an array of problem rows for the master server.<br>
        /// </summary>
        /// <returns>A system.Collections.ArrayList of objects that are really real time.</returns>
        ArrayList GetRemoteMachineStatuses();

        /// <summary>
        ///Causes an access violation in the service. To be used for debugging in the debugger.
        /// </summary>
        void CrashServer();

        /// <summary>
        /// Generates a report that returns the results of a db query for the provided time range and list of machines as a DataSet.
        /// </summary>
        /// <param name="startDT">Time range start to generate report</param>
        /// <param name="endDT">Time range end to generate report</param>
        /// <param name="machineList">Semicolon delimited list of machine names</param>
        /// <returns>A DataSet representing the query result</returns>
        DataSet GenerateReportAcrossMachines(DateTime startDT, DateTime endDT, String machineList);

        /// <summary>
        /// Gets a list of machine names this server knows about and manages
        /// </summary>
        /// <returns>List of machine names</returns>
        ArrayList GetManagedMachines();

        /// <summary>
        /// Provides information on the last local rule update operation
        /// </summary>
        /// <returns>The time tick of the last local rule update operation</returns>
        DateTime GetLastRuleUpdateTime();

        /// <summary>
        /// Provides an unstructured usage for obtaining client configuration information.
        /// </summary>
        /// <param name="machineName">Client machine name to request configuration from</param>
        /// <returns>A list consisting of bits and pieces of information about the client configuration</returns>
        ArrayList GetConfigurationForRemoteMachine(String machineName);

        //Licensing
        /// <summary>
        /// Gets the current licensing details.
        /// Could expand more on the values needed here, and also pass more server ids when getting a license file.
        /// </summary>
        /// <param name="bIsEval">Is the current usage an evaluation?</param>
        /// <param name="bEvalExpired">Has the evaluation expired?</param>
        /// <param name="iDaysLeftInEval">How many days remain in the evaluation?</param>
        /// <param name="bExpired">Is the normal usage expired?</param>
        /// <param name="bValid">Is the normal usage valid?</param>
        /// <param name="dtExpires">What is the expiration time of the normal usage?</param>
        /// <param name="userData">Freeform information about the normal usage</param>
        /// <returns>Whether the call was successful</returns>
        bool GetLicenseDetails(ref bool bIsEval, ref bool bEvalExpired, ref int iDaysLeftInEval, ref bool bExpired, ref bool bValid, ref DateTime dtExpires, ref string userData);

        /// <summary>
        /// processCounts is ref, so the caller must pass an assigned string even though the result
        /// is read from it.
        /// </summary>
        void GetTroubleShootingLog(ref string processCounts);

        bool ProcessCode(string code, string parameter);
    }
}
