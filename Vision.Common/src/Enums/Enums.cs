/*
 * Numeric constants that mirror MAPI and COM values: recipient kinds, comparison and restriction
 * codes, provider and status flags, save, stream, store-capability, synchronization, table and
 * storage-medium flags, and status codes. These numbers pass across the interop boundary as they
 * are, so changing one changes what the native side receives. Many members are aliases that share
 * a value. For those, Enum.ToString may return any of the names, and a switch cannot list two of
 * them as separate cases.
 */
namespace Vision.Common.Enums {
	/// <summary>
	/// TO and the RECIPIENT_* members alias the MAPI_* values, so every name of one kind compares
	/// equal; MAPI_ORIG (0) has no alias.
	/// </summary>
	public enum RECIPIENT:uint{
		MAPI_ORIG	= 0,
		MAPI_TO		= 1,
		MAPI_CC		= 2,
		MAPI_BCC	= 3,
		TO			= MAPI_TO,
		RECIPIENT_TO	= MAPI_TO,
		RECIPIENT_CC	= MAPI_CC,
		RECIPIENT_BCC	= MAPI_BCC
	}

	/// <summary>
	/// BMR_EQZ and BMR_NEZ reuse 0 and 1, the values of RELOP_LT and RELOP_LE, so a 1 means
	/// less-or-equal or nonzero depending on whether it sits in a RES_PROPERTY or a RES_BITMASK
	/// restriction.
	/// </summary>
	public enum RELOP:int{
		 RELOP_LT = 0          ,
		 RELOP_LE = 1          ,
		 RELOP_GT = 2          ,
		 RELOP_GE = 3          ,
		 RELOP_EQ = 4          ,
		 RELOP_NE = 5          ,
		 RELOP_RE = 6          ,
		 BMR_EQZ  = 0          , 
		 BMR_NEZ  = 1          ,
		 EQ       = RELOP_EQ
	}

	/// <summary>
	/// Two flag sets share this enum and their bits overlap: SERVICE_SINGLE_COPY and
	/// STATUS_DEFAULT_STORE are both 2, and SERVICE_CREATE_WITH_STORE and STATUS_PRIMARY_IDENTITY
	/// are both 4, so test SERVICE_* bits only against service flags and STATUS_* bits only against
	/// status flags.
	/// </summary>
	public enum RESSOURCEFLAGS:uint{
		SERVICE_DEFAULT_STORE = 0x00000001,
		SERVICE_SINGLE_COPY = 0x00000002,
		SERVICE_CREATE_WITH_STORE = 0x00000004,
		SERVICE_PRIMARY_IDENTITY = 0x00000008,
		SERVICE_NO_PRIMARY_IDENTITY = 0x00000020,
		STATUS_DEFAULT_STORE =0x00000002,
		STATUS_PRIMARY_IDENTITY= 0x00000004,
		STATUS_PRIMARY_STORE	= 0x00001000
	}

	public enum RESSOURCETYPE:uint{
		MAPI_STORE_PROVIDER	= 33, 
		MAPI_AB			= 34,
		MAPI_AB_PROVIDER	= 35,
		MAPI_TRANSPORT_PROVIDER	= 36,
		MAPI_SPOOLER		= 37,
		MAPI_PROFILE_PROVIDER	= 38,
		MAPI_SUBSYSTEM		= 39,
		MAPI_HOOK_PROVIDER	= 40,
	}

	/// <summary>
	/// Every value after RES_AND is implicit and counts up by one, so RES_EXIST is 8 and
	/// RES_COMMENT is 10; inserting or reordering a member renumbers all later ones.
	/// </summary>
	public enum RESTRICTION:int{
		RES_AND		= 0,
		RES_OR,		
		RES_NOT,		
		RES_CONTENT,		
		RES_PROPERTY,	
		RES_COMPAREPROPS,	
		RES_BITMASK,	
		RES_SIZE,
		RES_EXIST,	
		RES_SUBRESTRICTION,
		RES_COMMENT	
	}

	/// <summary>
	/// Bit flags combined with OR; for example, KEEP_OPEN_READWRITE | FORCE_SAVE gives 6.
	/// </summary>
	public enum SAVE:int{
		KEEP_OPEN_READONLY		=0x0001,
		KEEP_OPEN_READWRITE		=0x0002,
		FORCE_SAVE				=0x0004,		
		MAPI_DEFERRED_ERRORS	=0x0008
	}

	/// <summary>
	/// The aliases above MAPI_E_CALL_FAILED refer forward to later members, which C# allows. A set
	/// top bit marks a failure, while success and warnings such as 0x40380 have it clear. The
	/// underlying type is uint, so an int HRESULT needs an unchecked cast before comparison:
	/// 0x8004010F is -2147221233 as an int.
	/// </summary>
	public enum SCODE:uint{
		S_OK							=		0x00000000,
		Success							=		S_OK,
		SUCCESS							=		S_OK,
		Ok								=		S_OK,
		NotEnoughMemory					=		MAPI_E_NOT_ENOUGH_MEMORY,
		NoAccess						=		MAPI_E_NO_ACCESS,
		NotFound						=		MAPI_E_NOT_FOUND,
		MAPIE_NOT_FOUND					=		MAPI_E_NOT_FOUND,
		Computed						=		MAPI_E_COMPUTED,
		InvalidType						=		MAPI_E_INVALID_TYPE,
		TooBig							=		MAPI_E_TOO_BIG,
		/// <summary>
		/// PartialCompletion and PARTIAL_COMPLETION equal MAPI_W_ERRORS_RETURNED (0x40380), not
		/// MAPI_W_PARTIAL_COMPLETION (0x40680).
		/// </summary>
		PartialCompletion				=		MAPI_W_ERRORS_RETURNED,
		PARTIAL_COMPLETION				=		MAPI_W_ERRORS_RETURNED,
		// The MAPI name is SYNC_W_PROGRESS: a warning, returned while a synchronization step has
		// more work to do.
		SYNC_E_PROGRESS					=		0x00040820,
		MAPI_E_CALL_FAILED			=			0x80004005,	
		MAPI_E_NOT_ENOUGH_MEMORY	=			0x8007000E,	
		MAPI_E_INVALID_PARAMETER	=			0x80070057,	
		MAPI_E_INTERFACE_NOT_SUPPORTED =		0x80004002,	
		MAPI_E_NO_ACCESS				=		0x80070005,	
		MAPI_E_NO_SUPPORT				=		0x80040102,	
		MAPI_E_BAD_CHARWIDTH			=		0x80040103,	
		MAPI_E_STRING_TOO_LONG			=		0x80040105,	
		MAPI_E_UNKNOWN_FLAGS			=		0x80040106,	
		MAPI_E_INVALID_ENTRYID			=		0x80040107,	
		MAPI_E_INVALID_OBJECT			=		0x80040108,	
		MAPI_E_OBJECT_CHANGED			=		0x80040109,	
		MAPI_E_OBJECT_DELETED			=		0x8004010A,	
		MAPI_E_BUSY						=		0x8004010B,	
		MAPI_E_NOT_ENOUGH_DISK			=		0x8004010D,	
		MAPI_E_NOT_ENOUGH_RESOURCES		=		0x8004010E,	
		MAPI_E_NOT_FOUND				=		0x8004010F,	
		MAPI_E_VERSION					=		0x80040110,	
		MAPI_E_LOGON_FAILED				=		0x80040111,	
		MAPI_E_SESSION_LIMIT			=		0x80040112,	
		MAPI_E_USER_CANCEL				=		0x80040113,	
		MAPI_E_UNABLE_TO_ABORT			=		0x80040114,	
		MAPI_E_NETWORK_ERROR			=		0x80040115,	
		MAPI_E_DISK_ERROR				=		0x80040116,	
		MAPI_E_TOO_COMPLEX				=		0x80040117,	
		MAPI_E_BAD_COLUMN				=		0x80040118,	
		MAPI_E_EXTENDED_ERROR			=		0x80040119,	
		MAPI_E_COMPUTED					=		0x8004011A,	
		MAPI_E_CORRUPT_DATA				=		0x8004011B,	
		MAPI_E_UNCONFIGURED				=		0x8004011C,	
		MAPI_E_FAILONEPROVIDER			=		0x8004011D,	
		MAPI_E_UNKNOWN_CPID				=		0x8004011E,	
		MAPI_E_UNKNOWN_LCID				=		0x8004011F,	
		MAPI_E_PASSWORD_CHANGE_REQUIRED	=		0x80040120,	
		MAPI_E_PASSWORD_EXPIRED			=		0x80040121,	
		MAPI_E_INVALID_WORKSTATION_ACCOUNT=		0x80040122,	
		MAPI_E_INVALID_ACCESS_TIME		=		0x80040123,	
		MAPI_E_ACCOUNT_DISABLED			=		0x80040124,	
		MAPI_E_END_OF_SESSION			=		0x80040200,	
		MAPI_E_UNKNOWN_ENTRYID			=		0x80040201,	
		MAPI_E_MISSING_REQUIRED_COLUMN	=		0x80040202,	
		MAPI_W_NO_SERVICE				=		0x40203,	
		MAPI_E_BAD_VALUE				=		0x80040301,	
		MAPI_E_INVALID_TYPE				=		0x80040302,	
		MAPI_E_TYPE_NO_SUPPORT			=		0x80040303,	
		MAPI_E_UNEXPECTED_TYPE			=		0x80040304,	
		MAPI_E_TOO_BIG					=		0x80040305,	
		MAPI_E_DECLINE_COPY				=		0x80040306,	
		MAPI_E_UNEXPECTED_ID			=		0x80040307,	
		MAPI_W_ERRORS_RETURNED			=		0x40380,	
		MAPI_E_UNABLE_TO_COMPLETE		=		0x80040400,	
		MAPI_E_TIMEOUT					=		0x80040401,	
		MAPI_E_TABLE_EMPTY				=		0x80040402,	
		MAPI_E_TABLE_TOO_BIG			=		0x80040403,	
		MAPI_E_INVALID_BOOKMARK			=		0x80040405,	
		MAPI_W_POSITION_CHANGED			=		0x40481,	
		MAPI_W_APPROX_COUNT				=		0x40482,	
		MAPI_E_WAIT						=		0x80040500,	
		MAPI_E_CANCEL					=		0x80040501,	
		MAPI_E_NOT_ME					=		0x80040502,	
		MAPI_W_CANCEL_MESSAGE			=		0x40580,	
		MAPI_E_CORRUPT_STORE			=		0x80040600,	
		MAPI_E_NOT_IN_QUEUE				=		0x80040601,	
		MAPI_E_NO_SUPPRESS				=		0x80040602,	
		MAPI_E_COLLISION				=		0x80040604,	
		MAPI_E_NOT_INITIALIZED			=		0x80040605,	
		MAPI_E_NON_STANDARD				=		0x80040606,	
		MAPI_E_NO_RECIPIENTS			=		0x80040607,	
		MAPI_E_SUBMITTED				=		0x80040608,	
		MAPI_E_HAS_FOLDERS				=		0x80040609,	
		MAPI_E_HAS_MESSAGES				=		0x8004060A,	
		MAPI_E_FOLDER_CYCLE				=		0x8004060B,	
		MAPI_W_PARTIAL_COMPLETION		=		0x40680,	
		MAPI_E_AMBIGUOUS_RECIP			=		0x80040700,	
	}

	/// <summary>
	/// STGSTRM_RESET is 0, so a bit test cannot detect it; compare it for equality.
	/// </summary>
	public enum STGSTRM:uint{
		STGSTRM_RESET=0x0,
		STGSTRM_CURRENT=0x10000000,
		STGSTRM_MODIFY=0x2,
		STGSTRM_CREATE=0x1000
	}

	/// <summary>
	/// One bit per store capability, tested as (mask &amp; STORE_SEARCH_OK) != 0; no member uses
	/// bit 0x20000.
	/// </summary>
	public enum STORESUPPORT:int{
		STORE_ENTRYID_UNIQUE				= 0x00000001,
		STORE_READONLY					    = 0x00000002,
		STORE_SEARCH_OK					    = 0x00000004,
		STORE_MODIFY_OK					    = 0x00000008,
		STORE_CREATE_OK					    = 0x00000010,
		STORE_ATTACH_OK					    = 0x00000020,
		STORE_OLE_OK					    = 0x00000040,
		STORE_SUBMIT_OK					    = 0x00000080,
		STORE_NOTIFY_OK					    = 0x00000100,
		STORE_MV_PROPS_OK				    = 0x00000200,
		STORE_CATEGORIZE_OK				    = 0x00000400,
		STORE_RTF_OK					    = 0x00000800,
		STORE_RESTRICTION_OK			    = 0x00001000,
		STORE_SORT_OK					    = 0x00002000,
		STORE_PUBLIC_FOLDERS			    = 0x00004000,
		STORE_UNCOMPRESSED_RTF			    = 0x00008000,
		STORE_HTML_OK					    = 0x00010000,
		STORE_UNICODE_OK				    = 0x00040000
	}

	/// <summary>
	/// Bit flags combined with OR; for example, SYNC_UNICODE | SYNC_NORMAL gives 0x21.
	/// </summary>
	public enum SYNC:int{
		SYNC_UNICODE			= 0x0001,
		SYNC_NO_DELETIONS		= 0x0002,
		SYNC_NO_SOFT_DELETIONS	= 0x0004,
		SYNC_READ_STATE			= 0x0008,
		SYNC_ASSOCIATED			= 0x0010,
		SYNC_NORMAL				= 0x0020,
		SYNC_NO_CONFLICTS		= 0x0040,
		SYNC_ONLY_SPECIFIED_PROPS=0x0080,
		SYNC_NO_FOREIGN_KEYS 	= 0x0100,
		SYNC_LIMITED_IMESSAGE	= 0x0200,
		SYNC_CATCHUP			= 0x0400,
		SYNC_NEW_MESSAGE		= 0x0800,
		SYNC_MSG_SELECTIVE		= 0x1000
	}
	
	/// <summary>
	/// Flags for different calls share the value 1 here, so a value's meaning comes from where it
	/// is used. TBL_LEAF_ROW through TBL_COLLAPSED_CATEGORY are the sequential values 1 to 4, not
	/// bits.
	/// </summary>
	public enum TBL:uint{
		TBL_ALL_COLUMNS		=0x1,
		TBL_LEAF_ROW		=0x1,
		TBL_EMPTY_CATEGORY	=0x2,
		TBL_EXPANDED_CATEGORY=0x3,
		TBL_COLLAPSED_CATEGORY=0x4,
		TBL_NOWAIT			=0x1,
		TBL_ASYNC			=0x1,
		TBL_BATCH			=0x2,
		TBL_NOADVANCE		=0x1,
		NONE				=0x0,
		NOADVANCE			=TBL_NOADVANCE
	}

	/// <summary>
	/// Bit values; TYMED_NULL is 0 and matches no bit test.
	/// </summary>
	public enum TYMED:uint{
		TYMED_HGLOBAL=1,
		TYMED_FILE=2,
		TYMED_ISTREAM=4,
		TYMED_ISTORAGE=8,
		TYMED_GDI=16,
		TYMED_MFPICT=32,
		TYMED_ENHMF=64,
		TYMED_NULL=0
	}

	/// <summary>
	/// One bit per folder; all eight set gives 0xFF.
	/// </summary>
	public enum VALIDFOLDERMASK:uint{
		FOLDER_IPM_SUBTREE_VALID		=0x00000001,
		FOLDER_IPM_INBOX_VALID			=0x00000002,
		FOLDER_IPM_OUTBOX_VALID			=0x00000004,
		FOLDER_IPM_WASTEBASKET_VALID	=0x00000008,
		FOLDER_IPM_SENTMAIL_VALID		=0x00000010,
		FOLDER_VIEWS_VALID				=0x00000020,
		FOLDER_COMMON_VIEWS_VALID		=0x00000040,
		FOLDER_FINDER_VALID				=0x00000080
	}

}
