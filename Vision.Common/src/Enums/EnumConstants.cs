/*
 * Gives names to numeric constants for MAPI, Exchange access rights and Win32 clipboard,
 * drag-and-drop, menu and rich-edit calls, so callers can pass typed values instead of bare
 * numbers. Most enums stand alone, but MAPIDEF takes members from MDB, MAPILOGON from LOGON, eMNID
 * from MNID and ModRecipFlag from MODRECIP, so editing a source member changes its copy too. Many
 * members are aliases that share one value. Enums holding 0x80000000 use a uint base so that value
 * fits.
 */
namespace Vision.Common.Enums
{
    using System;

    /// <summary>
    /// MAPI attachment methods (PR_ATTACH_METHOD); the short and af- names are other spellings of
    /// the same values.
    /// </summary>
    public enum ATTACH : uint
    {
        NO_ATTACHMENT = 0,
        ATTACH_BYVALUE = 1,
        ATTACH_EMBEDDED_MSG = 5,
        OLE = 6,
        /// <summary>
        /// Aliases compile to the same number as the member they name, so a comparison matches any
        /// spelling, but ToString or Enum.GetName on such a value may return any of the names that
        /// share it.
        /// </summary>
        BYVALUE = ATTACH_BYVALUE,
        afByValue = ATTACH_BYVALUE,
        EMBEDDED_MSG = ATTACH_EMBEDDED_MSG,
        EmbeddedMessage = ATTACH_EMBEDDED_MSG,
        EMBEDED_MESSAGE = ATTACH_EMBEDDED_MSG,
        MAPI_S_EMBEDDED_MSG = ATTACH_EMBEDDED_MSG,
        afOLE = OLE
    }

    /// <summary>
    /// Bits of PR_ACCESS, tested one at a time.
    /// </summary>
    [Flags]
    public enum ACCESS
    {
        /// <summary>
        /// Each member is one bit, so a value of 3 means MODIFY and READ together; test a bit with
        /// (value &amp; ACCESS.READ) != 0.
        /// </summary>
        MODIFY = 1,
        READ = 2,
        DELETE = 4
    }

    /// <summary>
    /// Values are positions, not bits; BEGINNING is an alias for 0, which is also
    /// default(BOOKMARK).
    /// </summary>
    public enum BOOKMARK : uint
    {
        BOOKMARK_BEGINNING = 0,
        BOOKMARK_CURRENT = 1,
        BOOKMARK_END = 2,
        BEGINNING = BOOKMARK_BEGINNING
    }

    public enum CLIPFORMAT : uint
    {
        CF_BITMAP = 2,
        CF_DIB = 8,
        CF_DIF = 5,
        CF_DSPBITMAP = 130,
        CF_DSPENHMETAFILE = 0x8e,
        CF_DSPMETAFILEPICT = 0x83,
        CF_DSPTEXT = 0x81,
        CF_ENHMETAFILE = 14,
        /// <summary>
        /// FIRST and LAST members bound inclusive ranges rather than naming single formats: 0x200
        /// to 0x2ff and 0x300 to 0x3ff, so a format f falls in a range when FIRST &lt;= f
        /// &amp;&amp; f &lt;= LAST.
        /// </summary>
        CF_GDIOBJFIRST = 0x300,
        CF_GDIOBJLAST = 0x3ff,
        CF_HDROP = 15,
        CF_LOCALE = 0x10,
        /// <summary>
        /// CF_MAX is 0x11, one above CF_LOCALE, the highest of the small-numbered formats listed
        /// here.
        /// </summary>
        CF_MAX = 0x11,
        CF_METAFILEPICT = 3,
        CF_OEMTEXT = 7,
        CF_OWNERDISPLAY = 0x80,
        CF_PALETTE = 9,
        CF_PENDATA = 10,
        CF_PRIVATEFIRST = 0x200,
        CF_PRIVATELAST = 0x2ff,
        CF_RIFF = 11,
        CF_SYLK = 4,
        CF_TEXT = 1,
        CF_TIFF = 6,
        CF_UNICODETEXT = 13,
        CF_WAVE = 12
    }

    public enum CONTENTSTABLE : uint
    {
        /// <summary>
        /// MAPI_UNICODE is 0x80000000, above int.MaxValue, which is why this enum and the others
        /// holding it are based on uint.
        /// </summary>
        MAPI_ASSOCIATED = 0x40,
        MAPI_DEFERRED_ERRORS = 8,
        MAPI_UNICODE = 0x80000000
    }

    public enum DIRECTION
    {
        /// <summary>
        /// No explicit values are given, so DIR_FORWARD is 0 and DIR_BACKWARD is 1.
        /// </summary>
        DIR_FORWARD,
        DIR_BACKWARD
    }

    [Flags]
    public enum DROPEFFECT : uint
    {
        DROPEFFECT_COPY = 1,
        DROPEFFECT_LINK = 4,
        DROPEFFECT_MOVE = 2,
        /// <summary>
        /// DROPEFFECT_NONE is 0, and HasFlag with a zero value returns true for every value, so
        /// test for it with equality instead.
        /// </summary>
        DROPEFFECT_NONE = 0,
        DROPEFFECT_SCROLL = 0x80000000
    }

    public enum DT : uint
    {
        /// <summary>
        /// Recipient kinds use the small values 0 to 6 and are compared for equality; members from
        /// 0x10000 up use higher bits and do not collide with them.
        /// </summary>
        DT_AGENT = 3,
        DT_DISTLIST = 1,
        DT_FOLDER = 0x1000000,
        DT_FOLDER_LINK = 0x2000000,
        DT_FOLDER_SPECIAL = 0x4000000,
        DT_FORUM = 2,
        DT_GLOBAL = 0x20000,
        DT_LOCAL = 0x30000,
        DT_MAILUSER = 0,
        DT_MESSAGE = 0x7000000,
        DT_MODIFIABLE = 0x10000,
        DT_NOT_SPECIFIC = 0x50000,
        DT_ORGANIZATION = 4,
        DT_PRIVATE_DISTLIST = 5,
        DT_REMOTE_MAILUSER = 6,
        DT_WAN = 0x40000
    }

    [Flags]
    public enum DVASPECT : uint
    {
        DVASPECT_CONTENT = 1,
        DVASPECT_DOCPRINT = 8,
        DVASPECT_ICON = 4,
        DVASPECT_THUMBNAIL = 2
    }

    public enum DataType : long
    {
        /// <summary>
        /// MV_FLAG is OR-ed onto a base type, so PT_UNICODE | MV_FLAG gives 0x101F; because the
        /// base is long, values need a cast when passed as int or uint.
        /// </summary>
        MV_FLAG = 0x1000L,
        PT_APPTIME = 7L,
        PT_BINARY = 0x102L,
        PT_BOOLEAN = 11L,
        PT_CLSID = 0x48L,
        PT_CURRENCY = 6L,
        PT_DOUBLE = 5L,
        PT_ERROR = 10L,
        PT_I2 = 2L,
        PT_I4 = 3L,
        PT_I8 = 20L,
        PT_NULL = 1L,
        PT_OBJECT = 13L,
        PT_R4 = 4L,
        PT_STRING8 = 30L,
        PT_SYSTIME = 0x40L,
        PT_UNICODE = 0x1fL,
        PT_UNSPECIFIED = 0L,
        PT_SHORT = PT_I2,
        PT_LONG = PT_I4,
        PT_FLOAT = PT_R4,
        SHORT = PT_I2,
        INT = PT_I4,
        FLOAT = PT_R4,
        DOUBLE = PT_DOUBLE,
        CURRENCY = PT_CURRENCY,
        APPTIME = PT_APPTIME,
        Error = PT_ERROR,
        BOOLEAN = PT_BOOLEAN,
        OBJECT = PT_OBJECT,
        I8 = PT_I8,
        STRING_A = PT_STRING8,
        STRING = PT_UNICODE,
        FILETIME = PT_SYSTIME,
        GUID = PT_CLSID,
        BINARY = PT_BINARY
    }

    public enum E2KACL
    {
        /// <summary>
        /// Several rights share a value: AppendMsg and CreateContainer are 4, ListContents and
        /// ReadBody are 1, CreateItem and WriteBody are 2, so a mask cannot tell these names apart;
        /// without [Flags], ToString on a combined value prints a number.
        /// </summary>
        fsdrightAppendMsg = 4,
        fsdrightContact = 0x8000,
        fsdrightCreateContainer = 4,
        fsdrightCreateItem = 2,
        fsdrightDelete = 0x10000,
        fsdrightDeleteOwnItem = 0x400,
        fsdrightExecute = 0x20,
        fsdrightListContents = 1,
        fsdrightOwner = 0x4000,
        fsdrightReadAttributes = 0x80,
        fsdrightReadBody = 1,
        fsdrightReadControl = 0x20000,
        fsdrightReadProperty = 8,
        fsdrightReserved1 = 0x40,
        fsdrightSynchronize = 0x100000,
        fsdrightViewItem = 0x800,
        fsdrightWriteAttributes = 0x100,
        fsdrightWriteBody = 2,
        fsdrightWriteOwner = 0x80000,
        fsdrightWriteOwnProperty = 0x200,
        fsdrightWriteProperty = 0x10,
        fsdrightWriteSD = 0x40000
    }

    public enum E2KMB : uint
    {
        /// <summary>
        /// Constants from different groups reuse small values: ADS_ACEFLAG_INHERIT_ACE,
        /// ADS_USERDISABLED and E2K_MB_SEND_AS are all 2, and ADS_ACE_REVISION_DS and
        /// E2K_MB_EXTERNAL_ACCOUNT are both 4, so a value means something only alongside the call
        /// that receives it.
        /// </summary>
        ADS_ACE_REVISION_DS = 4,
        ADS_ACEFLAG_INHERIT_ACE = 2,
        ADS_ACETYPE_ACCESS_ALLOWED = 0,
        ADS_USERDISABLED = 2,
        E2K_MB_EXTERNAL_ACCOUNT = 4,
        E2K_MB_FULL_MB_ACCESS = 1,
        E2K_MB_READ_PERMISSIONS = 0x20000,
        E2K_MB_SEND_AS = 2,
        E2K_MB_TAKE_OWNERSHIP = 0x80000
    }

    public enum E55ACL
    {
        /// <summary>
        /// Role members are fixed combinations of the frights bits: Editor 0x47b is ReadAny 1,
        /// Create 2, EditOwned 8, DeleteOwned 0x10, EditAny 0x20 and DeleteAny 0x40, plus a 0x400
        /// bit that has no member name here.
        /// </summary>
        Author = 0x41b,
        Contributor = 0x402,
        Editor = 0x47b,
        frightsContact = 0x200,
        frightsCreate = 2,
        frightsCreateSubfolder = 0x80,
        frightsDeleteAny = 0x40,
        frightsDeleteOwned = 0x10,
        frightsEditAny = 0x20,
        frightsEditOwned = 8,
        frightsOwner = 0x100,
        frightsReadAny = 1,
        NoneditingAuthor = 0x413,
        Owner = 0x7fb,
        PublishingAuthor = 0x49b,
        PublishingEditor = 0x4fb,
        Reviewer = 0x401,
        /// <summary>
        /// rightsAll 0x1fb is the OR of every frights bit except Contact:
        /// 1+2+8+0x10+0x20+0x40+0x80+0x100; Owner 0x7fb adds Contact 0x200 and the 0x400 bit.
        /// </summary>
        rightsAll = 0x1fb,
        rightsNone = 0,
        rightsReadOnly = frightsReadAny,
        /// <summary>
        /// rightsReadWrite works out to 1 | 0x20 = 0x21.
        /// </summary>
        rightsReadWrite = (frightsReadAny | frightsEditAny)
    }

    public enum EDITORFORMAT
    {
        PlainText = 1,
        Rtf = 3,
        /// <summary>
        /// Unknown is 0, the enum's default, so an unset field reads as Unknown; the formats run
        /// PlainText 1, Html 2, Rtf 3.
        /// </summary>
        Unknown = 0,
        Html = 2,
        EDITOR_FORMAT_DONTKNOW = Unknown,
        cfNotSet = Unknown,
        Plain = PlainText,
        cfText = PlainText,
        cfHTML = Html,
        emHTML = Html,
        cfRTF = Rtf,
        emRTF = Rtf,
    }

    public enum ENTRYIDABFLAGS
    {
        /// <summary>
        /// Each member is a distinct single bit and can be OR-ed with the others.
        /// </summary>
        MAPI_NOTRECIP = 0x40,
        MAPI_NOTRESERVED = 8,
        MAPI_NOW = 0x10,
        MAPI_SHORTTERM = 0x80,
        MAPI_THISSESSION = 0x20
    }

    public enum EXCHIVERB
    {
        EXCHIVERB_FORWARD = 0x68,
        EXCHIVERB_REPLYTOALL = 0x67,
        EXCHIVERB_REPLYTOSENDER = 0x66
    }

    public enum FOLDER : uint
    {
        /// <summary>
        /// Folder kinds and open flags share values: FOLDER_GENERIC, OPEN_IF_EXISTS and GENERIC are
        /// all 1, and FOLDER_ROOT and Default are both 0, so the meaning depends on the argument
        /// that receives the value.
        /// </summary>
        FOLDER_GENERIC = 1,
        FOLDER_ROOT = 0,
        FOLDER_SEARCH = 2,
        MAPI_DEFERRED_ERRORS = 8,
        MAPI_UNICODE = 0x80000000,
        OPEN_IF_EXISTS = 1,
        Default = 0,
        GENERIC = FOLDER_GENERIC
    }

    public enum FolderType : uint
    {
        /// <summary>
        /// Generic equals FOLDER.FOLDER_GENERIC numerically but is declared separately, so the two
        /// are not linked.
        /// </summary>
        Generic = 1
    }

    public enum FUZZYLEVEL
    {
        /// <summary>
        /// Low values choose the match kind and the bits from 0x10000 up modify it, so FL_SUBSTRING
        /// | FL_IGNORECASE gives 0x10001.
        /// </summary>
        FL_FULLSTRING = 0,
        FL_IGNORECASE = 0x10000,
        FL_IGNORENONSPACE = 0x20000,
        FL_LOOSE = 0x40000,
        FL_PREFIX = 2,
        FL_SUBSTRING = 1,
        IGNORECASE = FL_IGNORECASE
    }

    public enum GetClipboardDataFlags
    {
        /// <summary>
        /// Values 0 to 4 are distinct codes, not bits, and are compared for equality.
        /// </summary>
        RECO_COPY = 2,
        RECO_CUT = 3,
        RECO_DRAG = 4,
        RECO_DROP = 1,
        RECO_PASTE = 0
    }

    public enum GetObjectOptions
    {
        /// <summary>
        /// ALL_INTERFACES 7 is POLEOBJ 1 | PSTG 2 | POLESITE 4.
        /// </summary>
        REO_GETOBJ_ALL_INTERFACES = 7,
        REO_GETOBJ_NO_INTERFACES = 0,
        REO_GETOBJ_POLEOBJ = 1,
        REO_GETOBJ_POLESITE = 4,
        REO_GETOBJ_PSTG = 2,
    }

    public enum HIERARCHYTABLE : uint
    {
        CONVENIENT_DEPTH = 1,
        MAPI_DEFERRED_ERRORS = 8,
        MAPI_UNICODE = 0x80000000,
        DEFER = MAPI_DEFERRED_ERRORS
    }

    public enum IMPORTANCE
    {
        /// <summary>
        /// IMPORTANCE_LOW is 0, so default(IMPORTANCE) reads as low, not normal.
        /// </summary>
        IMPORTANCE_HIGH = 2,
        IMPORTANCE_LOW = 0,
        IMPORTANCE_NORMAL = 1,
        HIGH = IMPORTANCE_HIGH,
        LOW = IMPORTANCE_LOW,
        NORMAL = IMPORTANCE_NORMAL,
    }

    public enum LOGOFF : uint
    {
        /// <summary>
        /// Every member is a distinct single bit, so options combine with | without overlap.
        /// </summary>
        LOGOFF_ABORT = 8,
        LOGOFF_COMPLETE = 0x10000,
        LOGOFF_INBOUND = 0x20000,
        LOGOFF_NO_WAIT = 1,
        LOGOFF_ORDERLY = 2,
        LOGOFF_OUTBOUND = 0x40000,
        LOGOFF_OUTBOUND_QUEUE = 0x80000,
        LOGOFF_PURGE = 4,
        LOGOFF_QUIET = 0x10
    }

    public enum LOGON : uint
    {
        MAPI_ALLOW_OTHERS = 8,
        MAPI_EXPLICIT_PROFILE = 0x10,
        MAPI_EXTENDED = 0x20,
        MAPI_FORCE_DOWNLOAD = 0x1000,
        MAPI_LOGON_UI = 1,
        MAPI_NEW_SESSION = 2,
        MAPI_NO_MAIL = 0x8000,
        MAPI_NT_SERVICE = 0x10000,
        MAPI_PASSWORD_UI = 0x20000,
        MAPI_SERVICE_UI_ALWAYS = 0x2000,
        /// <summary>
        /// Preset combinations: 0x1009 is FORCE_DOWNLOAD 0x1000 | ALLOW_OTHERS 8 | LOGON_UI 1, and
        /// 0x1012 is FORCE_DOWNLOAD | EXPLICIT_PROFILE 0x10 | NEW_SESSION 2.
        /// </summary>
        MAPI_SIMPLE_DEFAULT = 0x1009,
        MAPI_SIMPLE_EXPLICIT = 0x1012,
        MAPI_TIMEOUT_SHORT = 0x100000
    }

    public enum MAPIDEF : uint
    {
        MAPI_ASSOCIATED = 0x40,
        MAPI_BEST_ACCESS = 0x10,
        MAPI_CREATE = 2,
        MAPI_DEFERRED_ERRORS = 8,
        /// <summary>
        /// Value 1 is shared by MAPI_MODIFY, MDB_NO_DIALOG and AB_NO_DIALOG, and ModifyCreate works
        /// out to 1 | 2 = 3.
        /// </summary>
        MAPI_MODIFY = 1,
        MAPI_NO_CACHE = 0x200,
        MAPI_UNICODE = 0x80000000,
        MAPI_NONE = 0,
        None = MAPI_NONE,
        NONE = MAPI_NONE,
        ModifyCreate = MAPI_MODIFY | MAPI_CREATE,
        Unicode = MAPI_UNICODE,
        /// <summary>
        /// Members of another enum need an explicit cast to become constants here; C# allows
        /// referring to MDB even though it is declared further down.
        /// </summary>
        MDB_NO_DIALOG = (uint)MDB.MDB_NO_DIALOG,
        MDB_TEMPORARY = (uint)MDB.MDB_TEMPORARY,
        AB_NO_DIALOG = 1
    }

    public enum MAPIConstants
    {
        MAPI_BEST_ACCESS = 0x10
    }

    public enum MAPIINIT
    {
        /// <summary>
        /// The short names are aliases of the MAPI_ members, so either spelling yields the same
        /// bit.
        /// </summary>
        MAPI_MULTITHREAD_NOTIFICATIONS = 1,
        MAPI_NO_COINIT = 8,
        MAPI_NT_SERVICE = 0x10000,
        MULTITHREAD_NOTIFICATIONS = MAPI_MULTITHREAD_NOTIFICATIONS,
        NO_COINIT = MAPI_NO_COINIT,
        NT_SERVICE = MAPI_NT_SERVICE
    }

    /// <summary>
    /// MAPILogonEx flags, the same values as the MAPI_ members of LOGON.
    /// </summary>
    [Flags]
    public enum MAPILOGON : uint
    {
        /// <summary>
        /// Each value is taken from LOGON through a cast, so these stay equal to the LOGON members.
        /// </summary>
        NEW_SESSION = (uint)LOGON.MAPI_NEW_SESSION,
        EXPLICIT_PROFILE = (uint)LOGON.MAPI_EXPLICIT_PROFILE,
        EXTENDED = (uint)LOGON.MAPI_EXTENDED,
        NO_MAIL = (uint)LOGON.MAPI_NO_MAIL,
        NT_SERVICE = (uint)LOGON.MAPI_NT_SERVICE
    }

    public enum MDB : uint
    {
        MDB_NO_DIALOG = 1,
        MDB_NO_MAIL = 0x80,
        MDB_ONLINE = 0x100,
        MDB_TEMPORARY = 0x20,
        MDB_WRITE = 4
    }

    [Flags]
    public enum MFMENU : uint
    {
        /// <summary>
        /// Four members are 0 (BYCOMMAND, ENABLED, STRING, UNCHECKED), so HasFlag with any of them
        /// is true for every value; detect them by the other bits being clear.
        /// </summary>
        MF_BYCOMMAND = 0,
        MF_BYPOSITION = 0x400,
        MF_CHECKED = 8,
        MF_DISABLED = 2,
        MF_ENABLED = 0,
        MF_GRAYED = 1,
        MF_HILITE = 0x80,
        MF_POPUP = 0x10,
        MF_SEPARATOR = 0x800,
        MF_STRING = 0,
        MF_UNCHECKED = 0
    }

    public enum MNID : uint
    {
        /// <summary>
        /// MNID_ID is 0 and therefore the default kind.
        /// </summary>
        MNID_ID = 0,
        MNID_STRING = 1
    }

    public enum eMNID : uint
    {
        /// <summary>
        /// Copies MNID.MNID_STRING by cast, so both stay 1.
        /// </summary>
        MNID_STRING = (uint)MNID.MNID_STRING
    }

    public enum MODRECIP : uint
    {
        MODRECIP_ADD = 2,
        MODRECIP_MODIFY = 4,
        MODRECIP_REMOVE = 8
    }

    public enum ModRecipFlag : uint
    {
        /// <summary>
        /// Copies MODRECIP.MODRECIP_ADD by cast, so Add is 2.
        /// </summary>
        Add = (uint)MODRECIP.MODRECIP_ADD
    }

    public enum MSGFLAG
    {
        /// <summary>
        /// Members are single bits that can be OR-ed together; unsent is an alias for 8.
        /// </summary>
        MSGFLAG_ASSOCIATED = 0x40,
        MSGFLAG_FROMME = 0x20,
        MSGFLAG_HASATTACH = 0x10,
        MSGFLAG_NRN_PENDING = 0x200,
        MSGFLAG_READ = 1,
        MSGFLAG_RESEND = 0x80,
        MSGFLAG_RN_PENDING = 0x100,
        MSGFLAG_SUBMIT = 4,
        MSGFLAG_UNMODIFIED = 2,
        MSGFLAG_UNSENT = 8,
        unsent = MSGFLAG_UNSENT
    }

    public enum OPENSTORE : uint
    {
        /// <summary>
        /// All 22 members are distinct single bits, so any combination can be OR-ed and tested bit
        /// by bit.
        /// </summary>
        OPENSTORE_ALTERNATE_SERVER = 0x100,
        OPENSTORE_CACHE_EXCHANGE = 0x8000,
        OPENSTORE_CALLBACK_LOGON = 0x1000,
        OPENSTORE_CLI_WITH_NAMEDPROP_FIX = 0x10000,
        OPENSTORE_CLI_WITH_REPLID_GUID_MAPPING_FIX = 0x40000,
        OPENSTORE_ENABLE_LAZY_LOGGING = 0x20000,
        OPENSTORE_FAIL_IF_NO_MAILBOX = 0x4000,
        OPENSTORE_HOME_LOGON = 4,
        OPENSTORE_IGNORE_HOME_MDB = 0x200,
        OPENSTORE_INTERNET_ANONYMOUS = 0x80,
        OPENSTORE_LOCAL = 0x2000,
        OPENSTORE_NO_LOCALIZATION = 0x80000,
        OPENSTORE_NO_MAIL = 0x400,
        OPENSTORE_OVERRIDE_HOME_MDB = 0x10,
        OPENSTORE_OVERRIDE_LAST_MODIFIER = 0x800,
        OPENSTORE_PUBLIC = 2,
        OPENSTORE_REMOTE_TRANSPORT = 0x40,
        OPENSTORE_RESTORE_DATABASE = 0x100000,
        OPENSTORE_TAKE_OWNERSHIP = 8,
        OPENSTORE_TRANSPORT = 0x20,
        OPENSTORE_USE_ADMIN_PRIVILEGE = 1,
        OPENSTORE_XFOREST_MOVE = 0x200000
    }

    public enum ObjectType
    {
        /// <summary>
        /// These are codes, not bits: 7 equals 1 | 2 | 4, so compare object types for equality;
        /// None and MAPI_FALSE are both 0.
        /// </summary>
        MAPI_ABCONT = 4,
        MAPI_ADDRBOOK = 2,
        MAPI_ATTACH = 7,
        MAPI_DISTLIST = 8,
        MAPI_FOLDER = 3,
        MAPI_FORMINFO = 12,
        MAPI_MAILUSER = 6,
        MAPI_MESSAGE = 5,
        MAPI_PROFSECT = 9,
        MAPI_SESSION = 11,
        MAPI_STATUS = 10,
        MAPI_STORE = 1,
        None = 0,
        MAPI_FALSE = None
    }
}
