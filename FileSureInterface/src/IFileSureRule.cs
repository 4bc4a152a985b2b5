using System;
using System.Collections.Generic;

namespace FileSureInterface
{
    /// <summary>
    /// The other values are single bits, so a rule type can be tested with a bitwise AND.
    /// ResponseType is declared int while this enum is uint, so a cast is needed both ways.
    /// </summary>
    public enum RuleTypes : uint
    {
        Audit = 0x00000001,         //rtAudit,
        Deny = 0x00000002,          //rtDeny,
        Allow = 0x00000004,         //rtAllow,
        Version = 0x00000008,       //rtVersion,
        Redirect = 0x00000010,      //rtRedirect,
        /// <summary>
        /// 0x22 is 0x20 | 0x02, so it carries the Deny bit, and a test such as (type &amp; Deny) !=
        /// 0 is also true for ProcessLock.
        /// </summary>
        ProcessLock = 0x00000022,   //rtProcessLock,
    }

    public interface IFileSureRule
    {
        /// <summary>
        /// Name of the rule
        /// </summary>
        string RuleName { get; set; }

        /// <summary>
        /// Type of response, ala RuleTypes
        /// </summary>
        int ResponseType { get; set; }

        /// <summary>
        /// A Rules file operations bitmasks
        /// </summary>
        int Operations { get; set; }

        /// <summary>
        /// If true, the rule wil allow Rename operations for files it doesn't own as long as the extension stays unchanged.
        /// </summary>
        bool AllowNonTypeRenames { get; set; }

        /// <summary>
        /// Determines if the given rule is active. Ui should allow inactive rules so that the user has the capability of
        /// debugging rules before committing to a possibly destructive (i.e. denying operations) action.
        /// </summary>
        bool Active { get; set; }
        /// <summary>
        /// What is the event type for generated events, ala EventProcessing.ObjectEvent.EventType
        /// </summary>
        int GenerateEventType { get; set; }

        /// <summary>
        /// User supplied comment
        /// </summary>
        string Comment { get; set; }

        int DriveType { get; set; }

        bool IsMasterRule { get; set; }

        bool IsFilteringAuditStorms { get; set; }

        bool IsApplyingToFiles { get; set; }

        bool IsApplyingToFolders { get; set; }

        /// <summary>
        /// A 64 bit randomly generated id based on the time when the rule was created.
        /// </summary>
        UInt64 NearlyUniqueId { get; set; }

        /// <summary>
        /// A location (set by the engine) as to where this rule can be found on disk.
        /// </summary>
        UInt64 RuleLocation { get; set; }

        /// <summary>
        /// File to get redirected to, used when response type is redirect. Better be URL format
        /// </summary>
        string RedirectTo { get; set; }

        /// <summary>
        /// Alert ID to fire when this rule is triggered.
        /// </summary>
        UInt64 AlertID { get; set; }

        /// <summary>
        /// Is threshold enabled
        /// </summary>
        bool ThresholdActive { get; set; }

        /// <summary>
        /// Count over which triggers will be fired
        /// </summary>
        int ThresholdLimit { get; set; }

        /// <summary>
        /// Age of the count over which to trigger (the number of seconds)
        /// </summary>
        int ThresholdAge { get; set; }

        /// <summary>
        /// Are we encrypting the operation
        /// </summary>
        bool EncryptionEnabled { get; set; }

        /// <summary>
        /// Flag to denote a check against rule proper, overrides behavior of SPS
        /// </summary>
        bool FullRenameCheck { get; set; }

        /// <summary>
        /// Check digital signature
        /// </summary>
        int DigitalSignatureCheck { get; set; }

        /// <summary>
        /// Connectivity check
        /// </summary>
        int ConnectivityCheck { get; set; }

        /**
         * @note  Should this rule apply only to denies? This is a speed enhancement.<br>
         * @note  Currently, denies fall under DenyAccess only. We need to address this before we can utilize this flag.
         */
        bool OnlyRecordDenies { get; set; }

        /// @note  Kill processes that have been running for N seconds. The process will be killed since started time.
        int ProcessAgeLimit { get; set; }

        bool MatchLogging { get; set; }

        /**Filters for username, group membership, file path, process name, etc */
        void AddUserFilter(string filterStr, bool isInclude);
        void AddGroupFilter(string filterStr, bool isInclude);
        /// <summary>
        /// Every Add method pairs with an Empty method below and a GetCount/Get pair further down.
        /// Only the signature and size filters take more than a string and an include flag.
        /// </summary>
        void AddFileNameFilter(string filterStr, bool isInclude);
        void AddProgramNameFilter(string filterStr, bool isInclude);
        void AddSignatureFilter(string filterName, string filterStr, bool isInclude);
        void AddSizeFilter(int compareType, long fileSize, bool isInclude);
        void AddMachineNameFilter(string filterStr, bool isInclude);

        void EmptyUserFilters();
        void EmptyGroupFilters();
        void EmptyFilenameFilters();
        void EmptyProgramNameFilters();
        void EmptySignatureFilters();
        void EmptySizeFilters();
        void EmptyMachineNameFilters();
	
        int GetUsernameFilterCount();
        /// <summary>
        /// isInclude is a ref parameter, so the caller must assign it before the call. The filter
        /// text is the return value, and the include flag comes back through the parameter.
        /// </summary>
        string GetUsernameFilter(int index, ref bool isInclude);

        int GetGroupnameFilterCount();
        string GetGroupnameFilter(int index, ref bool isInclude);

        int GetFilenameFilterCount();
        string GetFilenameFilter(int index, ref bool isInclude);
        /// <summary>
        /// Filename filters are the only category also exposed as a List&lt;RuleFilter&gt; next to
        /// the count and index methods.
        /// </summary>
        List<RuleFilter> FilenameFilters { get; }

        int GetProgramNameFilterCount();
        string GetProgramNameFilter(int index, ref bool isInclude);

        int GetSignatureFilterCount();
        /// <summary>
        /// AddSignatureFilter takes two strings. Here one comes back as the return value and the
        /// other through filter.
        /// </summary>
        string GetSignatureFilter(int index, ref string filter, ref bool isInclude);

        int GetSizeFilterCount();
        /// <summary>
        /// The int result sits where AddSizeFilter takes compareType, and the size comes back
        /// through fileSize.
        /// </summary>
        int GetSizeFilter(int index, ref  long fileSize, ref bool isInclude);
	
        int GetMachineNameFilterCount();
        string GetMachineNameFilter(int index, ref bool isInclude);

        void LockRule();
        void UnlockRule();

        /// <summary>
        /// All four outputs are ref, so callers must pass assigned variables, even for values they
        /// ignore.
        /// </summary>
        void GetDetails(ref string createdBy, ref string comments, ref DateTime createTime, ref DateTime modifyTime);
        
        /// <summary>
        /// Time cells use the same List&lt;byte&gt; shape as the blackout cells on
        /// IFileSureService.
        /// </summary>
        List<byte> GetTimeCells();
        void SetTimeCells(List<byte> cells);

        void Commit();

        void LoadFromFile(string fileName);

        void SaveToFile(string fileName);
        void SaveToText(string fileName);

        string DescribeToString();
    }
}
