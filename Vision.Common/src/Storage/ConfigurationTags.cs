/*
 * Numeric keys for the product's stored settings, grouped by the upper 16 bits: 0x10xx holds
 * application, full-text index and reporting keys, 0x20xx holds mailbox synchronization and
 * journaling keys, and 0x2101 holds the revision log admins key. The later members give older or
 * alternate names for the same keys. C# silently turns any member with an existing value into an
 * alias, so a new key needs a value not yet used here.
 */
namespace Vision.Common.Storage
{
    public enum ConfigurationTags
	{
		/// <summary>
		/// The low 16 bits repeat by kind of setting: every hour or time-of-day key ends in 0x001e,
		/// and the thread counts and intervals end in 0x0003.
		/// </summary>
		AppAttachmentDataLocation		= 0x1001001e,
		/// <summary>
		/// AppValvoLioIdentifier and FTIndexDataLocation both have upper half 0x1002, and
		/// AppPreferedCulture and FTAlternateIFilterExtensions both have 0x1004, so these pairs
		/// stay separate keys only through their low halves.
		/// </summary>
		AppValvoLioIdentifier			= 0x10020048,
		AppValvoLioVersion			= 0x1003001e,
		AppPreferedCulture				= 0x10040003,

		/// <summary>
		/// ProjectBinderIdentifier shares upper half 0x1050 with ManagementServiceRefreshInterval
		/// and differs from it only in the low half.
		/// </summary>
		ProjectBinderIdentifier			= 0x10500048,
		FTIndexDataLocation				= 0x1002001e,
		FTAlternateIFilterExtensions	= 0x1004101e,
		FTLowIndexingThreadPriorityHoursStart = 0x1005001e,
		FTLowIndexingThreadPriorityHoursEnd = 0x1006001e,
		FTDisabledIndexingHoursStart 	= 0x1007001e,
		FTDisabledIndexingHoursEnd		= 0x1008001e,
		FTIndexingThreads				= 0x10090003,
		FTDefaultSearchOperator			= 0x100a0003,
		FTLuceneMaxFlushLimit			= 0x100b0003,
		FTLuceneMergeFactor				= 0x100c0003,
		FTLuceneMinMergeDocs			= 0x100d0003,
		FTLuceneMaxFieldLength			= 0x100e0003,
		FTLuceneMaxMergeDocs			= 0x100f0003,
		FTLuceneSubWriters				= 0x10100003,
		FTLuceneMainIndexMaxDoc			= 0x10110003,
		FTLuceneOptimizeInterval		= 0x10120003,
		FTLastOptimizeDate				= 0x10130040,
		FTMailBoxItemsPrCycle			= 0x10140003,
		FTLuceneCachedSearchCount		= 0x10150003,
		FTLuceneSearcherRefreshInterval	= 0x10160003,
		FTIFilterTextReaderTimeOut		= 0x10170003,
		FTStartInterval					= 0x10180003,
		FTDefaultSortOperator			= 0x1019000b,

		/// <summary>
		/// The upper halves jump from 0x1019 to 0x1020 and from 0x1029 to 0x1030, so no key here
		/// uses 0x101a to 0x101f or 0x102a to 0x102f.
		/// </summary>
		FTIndexVersion					= 0x10200003,

		FTIndexSearchRemotingServer		= 0x1021000e,
		FTIndexSearchRemotingAppName	= 0x1022000e,
		FTIndexSearchRemotingPortNumber	= 0x10230003,
		FTIndexSearchUseRemoting		= 0x1024000b,
		FTCachedSearches				= 0x1025101e,
		FTLuceneMaxClauseCount			= 0x10261003,

		FTLastMessageIndexed			= 0x1027101e,
		FTLastMessageIndexedStart		= 0x10281007,
		FTLastMessageIndexedStop		= 0x10291007,
		FTLastAttachmentIndexed			= 0x1030101e,
		FTLastAttachmentIndexedStart	= 0x10311007,
		FTLastAttachmentIndexedStop		= 0x10321007,

		FTLuceneUseCompundFiles = 0x1033000b,
		FTLuceneOptimizeBeforeWriting = 0x1034100b,

		ManagementServiceRefreshInterval=0x10500003,	

		AppRemoteReportingLastSend		= 0x10960007,
		AppRemoteReportingSID			= 0x1097001e,
		AppRemoteReportingDeleteAfterSubmit = 0x1098000b,
		AppRemoteReportingRecipient		= 0x1099001e,

		LicenseKey						= 0x109b001e,

		ExchSyncIgnoreMessageClasses	= 0x2001101e,
		ExchSyncLowThreadPriorityHoursStart	= 0x2002001e,
		ExchSyncLowThreadPriorityHoursEnd	= 0x2003001e,
		ExchSyncDisabledHoursStart = 0x2004001e,
		ExchSyncDisabledHoursEnd = 0x2005001e,
		ExchSyncThreads = 0x20060003,
		ExchStartInterval = 0x20070003,
		ExchStartIntervalJournalAccounts = 0x20080003,
		ExchJournalAccountsSyncThreads = 0x20090003,
		ExchManagedMailBoxCount = 0x20100003,

		ExchSyncRemotingServer	=	0x2050001e,
		ExchSyncRemotingAppName	= 0x2051001e,		
		ExchSyncRemotingPortNumber	= 0x20520003,

		/// <summary>
		/// This is the highest value in the enum, 0x21011102, and it still fits under int's
		/// 0x7fffffff, as every key must because the underlying type is int.
		/// </summary>
		RevisionLogAdmins = 0x21011102,

		/// <summary>
		/// Keys added after the ones above, numbered on from their groups.
		/// </summary>
		CFG_COMFIG_VERSION = 0x109c001e,
		CFG_MAILBOX_START_TIME = 0x2011001e,
		CFG_MAILBOX_END_TIME = 0x2012001e,
		CFG_JOURNALING_THREADS = 0x20130003,
		CFG_JOURNALING_START_INTERVAL = 0x20140003,
		CFG_JOURNALING_START_TIME = 0x2015001e,
		CFG_JOURNALING_END_TIME = 0x2016001e,
		CFG_JOURNALING_PAUSE_START_TIME = 0x2017001e,
		CFG_JOURNALING_PAUSE_END_TIME = 0x2018001e,
		MailBoxSizeQuotaGlobal = 0x20190003,
		SYSTEM_IMPORT_AllowedMessageClasses = 0x201a101e,

		/// <summary>
		/// Other names of the keys above.
		/// </summary>
		SN = LicenseKey,
		/// <summary>
		/// Because these are aliases, Enum.ToString on a value such as FTIndexDataLocation may
		/// print either name, Enum.GetValues lists the value once per name, and Enum.Parse accepts
		/// any of the names.
		/// </summary>
		SettingsForwardAttachmentsPath = AppAttachmentDataLocation,
		common_reportsUser = AppRemoteReportingSID,
		common_deleteReportAfterSending = AppRemoteReportingDeleteAfterSubmit,
		FulltextPath = FTIndexDataLocation,
		FulltextExtensionAliases = FTAlternateIFilterExtensions,
		FTIFilterExtensionRealignements = FTAlternateIFilterExtensions,
		FullTextMarkLowPriorityFrom = FTLowIndexingThreadPriorityHoursStart,
		FullTextMarkLowPriorityTo = FTLowIndexingThreadPriorityHoursEnd,
		FullTextMarkDisabledFrom = FTDisabledIndexingHoursStart,
		FullTextMarkDisabledTo = FTDisabledIndexingHoursEnd,
		FullTextDefinedMaxThreads = FTIndexingThreads,
		IndexDefaultOperator = FTDefaultSearchOperator,
		IndexLuceneWriterFlushLimit = FTLuceneMaxFlushLimit,
		IndexLuceneMergeFactor = FTLuceneMergeFactor,
		CFG_MERGE_FACTOR = FTLuceneMergeFactor,
		IndexLuceneMinMergeDocs = FTLuceneMinMergeDocs,
		CFG_MERGE_MINDOCS = FTLuceneMinMergeDocs,
		IndexLuceneMaxFieldLength = FTLuceneMaxFieldLength,
		IndexLuceneMaxMergeDocs = FTLuceneMaxMergeDocs,
		CFG_MERGE_MAXDOCS = FTLuceneMaxMergeDocs,
		IndexLuceneMainIndexMaxDoc = FTLuceneMainIndexMaxDoc,
		IndexLuceneOptimizeInterval = FTLuceneOptimizeInterval,
		CFG_INDEX_OPTIMIZE_INTERVAL = FTLuceneOptimizeInterval,
		IndexLuceneLastOptimizeDate = FTLastOptimizeDate,
		CFG_MAILBOX_LOADOFF = FTMailBoxItemsPrCycle,
		IndexLuceneDefaultNumberOfCachedSearches = FTLuceneCachedSearchCount,
		CFG_SEARCH_CACHE = FTLuceneCachedSearchCount,
		IndexLuceneSearcherRefreshInterval = FTLuceneSearcherRefreshInterval,
		CFG_SEARCHER_REFRESH_INTERVAL = FTLuceneSearcherRefreshInterval,
		IndexIFilterTimeOut = FTIFilterTextReaderTimeOut,
		IndexLuceneStartInterval = FTStartInterval,
		IndexDefaultSortOperator = FTDefaultSortOperator,
		CFG_ORDERBY_ENABLED = FTDefaultSortOperator,
		audev1_cfgtag_searchcontentindexing_remotingserver = FTIndexSearchRemotingServer,
		audev1_cfgtag_searchcontentindexing_remotingappname = FTIndexSearchRemotingAppName,
		RemotingObjectUri = FTIndexSearchRemotingAppName,
		audev1_cfgtag_searchcontentindexing_remotingport = FTIndexSearchRemotingPortNumber,
		SearchServicePort = FTIndexSearchRemotingPortNumber,
		SearchUseSearchService = FTIndexSearchUseRemoting,
		IndexMainWatch_QueryCount = FTCachedSearches,
		IndexLuceneMaxClauseCount = FTLuceneMaxClauseCount,
		// The indexer sets the short-term id when it starts an item, the date when it starts and
		// the id when it stops.
		INDEXED_MESSAGE_SHORTTERMID = FTLastMessageIndexed,
		INDEXED_MESSAGE_DATE = FTLastMessageIndexedStart,
		INDEXED_MESSAGE_ID = FTLastMessageIndexedStop,
		INDEXED_FILE_ATTACHMENT_MESSAGE_SHORTTERMID = FTLastAttachmentIndexed,
		INDEXED_FILE_ATTACHMENT_DATE = FTLastAttachmentIndexedStart,
		INDEXED_FILE_ATTACHMENT_ID = FTLastAttachmentIndexedStop,
		IndexLuceneUseCompoundFiles = FTLuceneUseCompundFiles,
		CFG_LUC_COMPUNDFILES = FTLuceneUseCompundFiles,
		IndexLuceneOptimizeBeforeWrite = FTLuceneOptimizeBeforeWriting,
		FullTextOptimizeIndex = FTLuceneOptimizeBeforeWriting,
		SettingsMessageClassesExclude = ExchSyncIgnoreMessageClasses,
		ExcludedMessageClasses = ExchSyncIgnoreMessageClasses,
		SettingsLowPriorityFrom = ExchSyncLowThreadPriorityHoursStart,
		SettingsLowPriorityTo = ExchSyncLowThreadPriorityHoursEnd,
		SettingsDisabledFrom = ExchSyncDisabledHoursStart,
		CFG_MAILBOX_PAUSE_START_TIME = ExchSyncDisabledHoursStart,
		SettingsDisabledTo = ExchSyncDisabledHoursEnd,
		CFG_MAILBOX_PAUSE_END_TIME = ExchSyncDisabledHoursEnd,
		SettingsThreadCount = ExchSyncThreads,
		CFG_MAILBOX_THREADS = ExchSyncThreads,
		CFG_MAILBOX_START_INTERVAL = ExchStartInterval,
		CFG_JOURNAL_JOURNALACCOUNTSTART_INTERVAL = ExchStartIntervalJournalAccounts,
		CFG_JOURNAL_JOURNALACCOUNTTHREADS = ExchJournalAccountsSyncThreads,
		MailBoxLimit = ExchManagedMailBoxCount,
		ESMHost = ExchSyncRemotingServer,
		/// <summary>
		/// DESCRIPTION is another name for ExchSyncRemotingAppName's key, not a separate setting.
		/// </summary>
		DESCRIPTION = ExchSyncRemotingAppName,
		ESMRemotingPort = ExchSyncRemotingPortNumber,
		/// <summary>
		/// ESMRemotingPort, SettingsRemotingPort and CFG_WEBSERVICE_PORT all read the same key,
		/// 0x20520003.
		/// </summary>
		SettingsRemotingPort = ExchSyncRemotingPortNumber,
		CFG_WEBSERVICE_PORT = ExchSyncRemotingPortNumber,
		Tag_1_0_RevisionLogAdmins = RevisionLogAdmins,
		// The extra settings listed on the full-text and Exchange pages of the configuration tool.
		FullTextMaxAllocatedMemData = 0x10350003,
		FullTextMaxAllocatedMemDataIDLE = 0x10360003,
		FullTextMaxCPUU = 0x10370003,
		FullTextMaxCPUUIDLE = 0x10380003,
		FullTextMaxDiskUsage = 0x10390003,
		FullTextMaxDiskUsageIDLE = 0x103a0003,
		FullTextMaxDiskUsageMessage = 0x103b0003,
		FullTextMarkLowPriorityToMaximum = 0x103c0003,
		/// <summary>
		/// PropertyCount, PropertySize and PropertyPages continue the 0x20xx range at 0x201b to
		/// 0x201d.
		/// </summary>
		PropertyCount = 0x201b0003,
		PropertySize = 0x201c0003,
		PropertyPages = 0x201d0003,
	}
}
