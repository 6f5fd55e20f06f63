/*
 * Gathers fixed name strings for use within one assembly, grouped by prefix into section, table
 * item, tag and name-ID names; as const fields, their values are copied into each referencing site
 * at compile time.
 */
namespace Vision.MAPI.XML {
    internal class Constants {
        /// <summary>
        /// The NODE_SECTION_ values all differ from one another, so a string comparison alone tells
        /// any two apart.
        /// </summary>
        internal const string NODE_SECTION_DOCUMENT = "ValvoLio";
        internal const string NODE_SECTION_BINARIES = "Binaries";
        internal const string NODE_SECTION_RECEIVERS = "Receivers";
        internal const string NODE_SECTION_SENDERS = "Senders";
        internal const string NODE_SECTION_RECIPIENT_TABLE = "Recipients";
        internal const string NODE_SECTION_ATTACHMENT_TABLE = "Attachments";
        internal const string NODE_SECTION_MESSAGE = "Message";
        internal const string NODE_SECTION_NAMEID = "NameID";
        internal const string NODE_SECTION_NAMEDPROPERTIES = "NamedProperties";
        internal const string NODE_TABLE_ITEM = "Item";
        internal const string NODE_TABLE_ITEM_NUMBER = "Pos";
        /// <summary>
        /// The tag names are single letters, and each differs from the others in this group.
        /// </summary>
        internal const string NODE_TAG = "T";
        internal const string NODE_TAG_ID = "I";
        internal const string NODE_TAG_DATATYPE = "D";
        internal const string NODE_TAG_POSITION = "P";
        internal const string NODE_TAG_BINARY_LARGE = "L";
        internal const string NODE_TAG_BINARY_SIZE = "S";
        /// <summary>
        /// NODE_NAMEID_ROW and NODE_NAMEID_KIND_ID both hold "ID", so matching the value alone
        /// cannot show which of the two was meant.
        /// </summary>
        internal const string NODE_NAMEID_ROW = "ID";
        internal const string NODE_NAMEID_ROW_DEFINITION = "Def";
        internal const string NODE_NAMEID_NEXT_TAG_ID = "NextTagID";
        internal const string NODE_NAMEID_TAG_ID = "TagID";
        internal const string NODE_NAMEID_GUID = "GUID";
        internal const string NODE_NAMEID_KIND = "Kind";
        internal const string NODE_NAMEID_KIND_ID = "ID";
        internal const string NODE_NAMEID_KIND_NAME = "Name";
    }
}
