// Stand-in for the local audit service (the "soxaudit" host program): serves IFileSureService over
// .NET Remoting at tcp://127.0.0.1:PortUsed/UFATServiceProxy. Only the members the project calls
// do real work: the licence calls always refuse, the rules come from a plain text file that
// ProcessCode("LOADRULES") reloads. Every other member throws NotSupportedException.
//
// Rules file, a rule a line, '#' starts a comment:
//   scope (local or master);rule name;active (1 or 0);response type;user filters;program filters
// Filters are separated by ',' and each starts with '+' (include) or '-' (exclude), e.g.
//   local;Copy guard;1;2;+*,-alice;-notepad*,+word.exe
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using FileSureInterface;

namespace AuditService
{
    public class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: AuditService.exe RULESFILE");
                return;
            }
            Start(new AuditService(args[0]));
            Console.WriteLine("Audit service stand-in listening on port {0}", Helper.PortUsed);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves service on Helper's port; dispose the channel's registration with Stop.
        /// </summary>
        public static TcpServerChannel Start(AuditService service)
        {
            IDictionary properties = new Hashtable();
            properties["port"] = Helper.PortUsed;
            properties["name"] = "AuditService";
            TcpServerChannel channel = new TcpServerChannel(properties, new BinaryServerFormatterSinkProvider() { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(channel, false);
            RemotingServices.Marshal(service, "UFATServiceProxy");
            return channel;
        }

        public static void Stop(TcpServerChannel channel, AuditService service)
        {
            RemotingServices.Disconnect(service);
            channel.StopListening(null);
            ChannelServices.UnregisterChannel(channel);
        }
    }

    public class AuditRule : MarshalByRefObject, IFileSureRule
    {
        private readonly List<RuleFilter> m_users = new List<RuleFilter>();
        private readonly List<RuleFilter> m_programs = new List<RuleFilter>();

        public bool IsMaster { get; private set; }

        /// <summary>
        /// A rule from one line of the rules file.
        /// </summary>
        public AuditRule(string line)
        {
            string[] fields = line.Split(';');
            if (fields.Length != 6)
                throw new FormatException("A rule needs 6 fields: " + line);
            IsMaster = fields[0].Trim().ToLower() == "master";
            RuleName = fields[1].Trim();
            Active = fields[2].Trim() == "1";
            ResponseType = Convert.ToInt32(fields[3].Trim());
            ParseFilters(fields[4], m_users);
            ParseFilters(fields[5], m_programs);
        }

        private static void ParseFilters(string text, List<RuleFilter> filters)
        {
            foreach (string f in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string filter = f.Trim();
                filters.Add(new RuleFilter(filter.Substring(1), filter[0] == '+'));
            }
        }

        private static string GetFilter(List<RuleFilter> filters, int index, ref bool isInclude)
        {
            isInclude = filters[index].IsInclude;
            return filters[index].Filter;
        }

        public override object InitializeLifetimeService() { return null; }

        public string RuleName { get; set; }
        public int ResponseType { get; set; }
        public bool Active { get; set; }
        public int GetUsernameFilterCount() { return m_users.Count; }
        public string GetUsernameFilter(int index, ref bool isInclude) { return GetFilter(m_users, index, ref isInclude); }
        public int GetProgramNameFilterCount() { return m_programs.Count; }
        public string GetProgramNameFilter(int index, ref bool isInclude) { return GetFilter(m_programs, index, ref isInclude); }

        private static Exception NotSupported() { return new NotSupportedException(); }

        public int Operations { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool AllowNonTypeRenames { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int GenerateEventType { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string Comment { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int DriveType { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IsMasterRule { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IsFilteringAuditStorms { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IsApplyingToFiles { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IsApplyingToFolders { get { throw NotSupported(); } set { throw NotSupported(); } }
        public UInt64 NearlyUniqueId { get { throw NotSupported(); } set { throw NotSupported(); } }
        public UInt64 RuleLocation { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string RedirectTo { get { throw NotSupported(); } set { throw NotSupported(); } }
        public UInt64 AlertID { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool ThresholdActive { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ThresholdLimit { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ThresholdAge { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool EncryptionEnabled { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool FullRenameCheck { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int DigitalSignatureCheck { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ConnectivityCheck { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool OnlyRecordDenies { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ProcessAgeLimit { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool MatchLogging { get { throw NotSupported(); } set { throw NotSupported(); } }
        public void AddUserFilter(string filterStr, bool isInclude) { throw NotSupported(); }
        public void AddGroupFilter(string filterStr, bool isInclude) { throw NotSupported(); }
        public void AddFileNameFilter(string filterStr, bool isInclude) { throw NotSupported(); }
        public void AddProgramNameFilter(string filterStr, bool isInclude) { throw NotSupported(); }
        public void AddSignatureFilter(string filterName, string filterStr, bool isInclude) { throw NotSupported(); }
        public void AddSizeFilter(int compareType, long fileSize, bool isInclude) { throw NotSupported(); }
        public void AddMachineNameFilter(string filterStr, bool isInclude) { throw NotSupported(); }
        public void EmptyUserFilters() { throw NotSupported(); }
        public void EmptyGroupFilters() { throw NotSupported(); }
        public void EmptyFilenameFilters() { throw NotSupported(); }
        public void EmptyProgramNameFilters() { throw NotSupported(); }
        public void EmptySignatureFilters() { throw NotSupported(); }
        public void EmptySizeFilters() { throw NotSupported(); }
        public void EmptyMachineNameFilters() { throw NotSupported(); }
        public int GetGroupnameFilterCount() { throw NotSupported(); }
        public string GetGroupnameFilter(int index, ref bool isInclude) { throw NotSupported(); }
        public int GetFilenameFilterCount() { throw NotSupported(); }
        public string GetFilenameFilter(int index, ref bool isInclude) { throw NotSupported(); }
        public List<RuleFilter> FilenameFilters { get { throw NotSupported(); } }
        public int GetSignatureFilterCount() { throw NotSupported(); }
        public string GetSignatureFilter(int index, ref string filter, ref bool isInclude) { throw NotSupported(); }
        public int GetSizeFilterCount() { throw NotSupported(); }
        public int GetSizeFilter(int index, ref long fileSize, ref bool isInclude) { throw NotSupported(); }
        public int GetMachineNameFilterCount() { throw NotSupported(); }
        public string GetMachineNameFilter(int index, ref bool isInclude) { throw NotSupported(); }
        public void LockRule() { throw NotSupported(); }
        public void UnlockRule() { throw NotSupported(); }
        public void GetDetails(ref string createdBy, ref string comments, ref DateTime createTime, ref DateTime modifyTime) { throw NotSupported(); }
        public List<byte> GetTimeCells() { throw NotSupported(); }
        public void SetTimeCells(List<byte> cells) { throw NotSupported(); }
        public void Commit() { throw NotSupported(); }
        public void LoadFromFile(string fileName) { throw NotSupported(); }
        public void SaveToFile(string fileName) { throw NotSupported(); }
        public void SaveToText(string fileName) { throw NotSupported(); }
        public string DescribeToString() { throw NotSupported(); }
    }

    public class AuditService : MarshalByRefObject, IFileSureService
    {
        private readonly string m_rulesFile;
        private List<IFileSureRule> m_localRules = new List<IFileSureRule>();
        private List<IFileSureRule> m_masterRules = new List<IFileSureRule>();
        private DateTime m_lastRuleUpdate;

        public AuditService(string rulesFile)
        {
            m_rulesFile = rulesFile;
            LoadRules();
        }

        public override object InitializeLifetimeService() { return null; }

        private void LoadRules()
        {
            List<IFileSureRule> local = new List<IFileSureRule>(), master = new List<IFileSureRule>();
            foreach (string line in File.ReadAllLines(m_rulesFile))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                AuditRule rule = new AuditRule(line);
                (rule.IsMaster ? master : local).Add(rule);
            }
            m_localRules = local;
            m_masterRules = master;
            m_lastRuleUpdate = DateTime.Now;
            Console.WriteLine("{0}: loaded {1} local and {2} master rules from {3}", m_lastRuleUpdate, local.Count, master.Count, m_rulesFile);
        }

        public bool ProcessCode(string code, string parameter)
        {
            Console.WriteLine("{0}: ProcessCode {1} {2}", DateTime.Now, code, parameter);
            if (code != "LOADRULES")
                return false;
            LoadRules();
            return true;
        }

        public DateTime GetLastRuleUpdateTime() { return m_lastRuleUpdate; }
        public int GetLocalRuleCount() { return m_localRules.Count; }
        public IFileSureRule GetLocalRule(int index) { return m_localRules[index]; }
        public int GetMasterRuleCount() { return m_masterRules.Count; }
        public IFileSureRule GetMasterRule(int index) { return m_masterRules[index]; }

        /// <summary>
        /// The stand-in holds no licence: an expired evaluation, never valid.
        /// </summary>
        public bool GetLicenseDetails(ref bool bIsEval, ref bool bEvalExpired, ref int iDaysLeftInEval, ref bool bExpired, ref bool bValid, ref DateTime dtExpires, ref string userData)
        {
            bIsEval = true;
            bEvalExpired = true;
            iDaysLeftInEval = 0;
            bExpired = true;
            bValid = false;
            dtExpires = DateTime.UtcNow.Date.AddDays(-1);
            userData = "";
            return true;
        }

        public bool ApplyLicense(string licenseText)
        {
            Console.WriteLine("{0}: ApplyLicense refused", DateTime.Now);
            return false;
        }

        private static Exception NotSupported() { return new NotSupportedException(); }

        public List<byte> PushBlackoutCells { get { throw NotSupported(); } set { throw NotSupported(); } }
        public List<byte> PublishBlackoutCells { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool WriteEventsToSecurityLog { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int PathTransformation { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool AllowWebEventsToBeSent { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool AllowServiceToStopped { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool PullFromMaster { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int PullRate { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string MasterMachineName { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool PushToFolder { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int PushRate { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string PushFolder { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool AutoExportEnabled { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ExportRate { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ExportRecordAge { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string ExportPath { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool AutoExportForAllMachines { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int CollaspeTime { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int ProductType { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IncludeOrExclude { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string FileFilters { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string FolderFilters { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string ProcessFilters { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IgnoreSystem { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IgnoreDirectories { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool AuditBackupIntent { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool IsExclude { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string SyslogAddress { get { throw NotSupported(); } set { throw NotSupported(); } }
        public DateTime RunJobsScheduledTime { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int EndpointLimit { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool SummaryPreLoadEnabled { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int SummaryPreLoadDays { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool PersistSummaryDatabase { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int DatabaseCompessionLevel { get { throw NotSupported(); } set { throw NotSupported(); } }
        public int DatabaseCompressionDelay { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool RuntimeDatabaseIntegritryCheck { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool EnableFireWall { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string FireWallExceptions { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string FireWallExceptionsIP { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool MonitorEventLog { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string EventLogMonitorFiltersXML { get { throw NotSupported(); } set { throw NotSupported(); } }
        public bool DisablePrintAuditing { get { throw NotSupported(); } set { throw NotSupported(); } }
        public void SetLogPath(string logPath) { throw NotSupported(); }
        public void StartProcessing() { throw NotSupported(); }
        public void StopProcessing() { throw NotSupported(); }
        public void Groom() { throw NotSupported(); }
        public void SaveRules() { throw NotSupported(); }
        public void StartFiltering() { throw NotSupported(); }
        public void StopFiltering() { throw NotSupported(); }
        public void LoadRequests() { throw NotSupported(); }
        public void SaveRequests() { throw NotSupported(); }
        public IFileSureRule GetLocalRuleById(UInt64 nearlyUniqueId) { throw NotSupported(); }
        public List<IFileSureRule> LocalRules { get { throw NotSupported(); } }
        public List<IFileSureRule> MasterRules { get { throw NotSupported(); } }
        public IFileSureRule CreateRule() { throw NotSupported(); }
        public void DeleteRule(UInt64 nearlyUniqueId) { throw NotSupported(); }
        public void BeginEditRule(ulong nearlyUniqueId) { throw NotSupported(); }
        public void CommitRule(ulong nearlyUniqueId) { throw NotSupported(); }
        public void CommitRule(IFileSureRule iRule) { throw NotSupported(); }
        public void RollbackRule(ulong nearlyUniqueId) { throw NotSupported(); }
        public long GetRawRequestCount() { throw NotSupported(); }
        public long GetRuleMatchCount() { throw NotSupported(); }
        public string GetErrorString(int errorNo) { throw NotSupported(); }
        public void GetStats(ref int ruleCount, ref int userNameMapSize, ref int fileListSize, ref int sidListSize, ref int cellQueuePoolCount, ref int tableSize, ref int auditStatus, ref int auditRecordProcessed, ref DateTime lastAuditPassTime, ref bool bFilterLoaded) { throw NotSupported(); }
        public bool LicenseApplied(string licenseText, string productCode, string unlockCode) { throw NotSupported(); }
        public void SetLoginInformation(string domainName, string userName, string password, int pollRate, bool bdonLoadGroups) { throw NotSupported(); }
        public bool TestLoginInformation(string domainName, string userName, string password) { throw NotSupported(); }
        public void GetLoginInformation(ref string pDomain, ref string pUserName, ref string pPassword, ref int pollRate, ref bool bdonLoadGroups, ref String netBIOSName) { throw NotSupported(); }
        public void GetGroupMembershipStats(ref bool membershipIsOn, ref DateTime lastRefreshTime, ref bool loadingComplete) { throw NotSupported(); }
        public void DumpGroupMembership(string fileName) { throw NotSupported(); }
        public void SetLoginInformation2(string domainName, string userName, string password, int pollRate) { throw NotSupported(); }
        public void GetLoginInformation2(ref string pDomain, ref string pUserName, ref string pPassword, ref int pollRate, ref string netBIOSName) { throw NotSupported(); }
        public void GetGroupMembershipStats2(ref bool membershipIsOn, ref DateTime lastRefreshTime, ref bool loadingComplete) { throw NotSupported(); }
        public void DumpGroupMembership2(string fileName) { throw NotSupported(); }
        public void GetServerSettings(ref bool bHeartBeatIsActive, ref int pdwPulseInterval, ref int pdwConsoildationInterval) { throw NotSupported(); }
        public void SetServerSettings(bool bHeartBeatIsActive, int dwPulseInterval, int dwConsoildationInterval) { throw NotSupported(); }
        public string GetLocalGroups() { throw NotSupported(); }
        public void GetAccessGroups(ref string fullAccessGroup, ref string viewExportGroup, ref bool pbEnabled) { throw NotSupported(); }
        public void SetAccessGroups(string fullAccess, string viewExport, bool bEnabled) { throw NotSupported(); }
        public void GetCallerAccess(ref bool bFullAccess, ref bool bViewExport) { throw NotSupported(); }
        public IFileSureRule GetMasterRuleById(UInt64 nearlyUniqueId) { throw NotSupported(); }
        public uint GenerateReport(DateTime start, DateTime stop, string outputFilename) { throw NotSupported(); }
        public uint GenerateReportFromLogPath(DateTime start, DateTime stop, String outputFilename, String logPath) { throw NotSupported(); }
        public uint GenerateReportToSQLiteFromLogPath(DateTime startDT, DateTime endDT, String outPath, String logPath) { throw NotSupported(); }
        public int GenerateReportAcrossMachines(DateTime startDT, DateTime endDT, String outPath, String logPath, String machineList) { throw NotSupported(); }
        public uint GenerateReportToMDB(DateTime start, DateTime stop, string outputFilename) { throw NotSupported(); }
        public uint GenerateReportToMDBForAllMachines(DateTime start, DateTime stop, string outputFilename) { throw NotSupported(); }
        public void GetOperationStats(ref int operationCount, ref int deniedCount, ref int spoofCount) { throw NotSupported(); }
        public void DebugForceShutdown() { throw NotSupported(); }
        public void ForceConsolidatationCycle() { throw NotSupported(); }
        public void ProcessSummaries() { throw NotSupported(); }
        public void WriteEventInfo(string eventText) { throw NotSupported(); }
        public string GetMachineStatus(string machineName) { throw NotSupported(); }
        public ArrayList GetRealTimeActivity(int sinceTick) { throw NotSupported(); }
        public ArrayList GetSummaries() { throw NotSupported(); }
        public ManagedMachineStatus GetManagedMachineStatus() { throw NotSupported(); }
        public ArrayList GetRemoteMachineStatuses() { throw NotSupported(); }
        public void CrashServer() { throw NotSupported(); }
        public DataSet GenerateReportAcrossMachines(DateTime startDT, DateTime endDT, String machineList) { throw NotSupported(); }
        public ArrayList GetManagedMachines() { throw NotSupported(); }
        public ArrayList GetConfigurationForRemoteMachine(String machineName) { throw NotSupported(); }
        public void GetTroubleShootingLog(ref string processCounts) { throw NotSupported(); }
    }
}
