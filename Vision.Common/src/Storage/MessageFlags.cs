using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum MessageFlags
    {
        /// <summary>
        /// Bit flags combined by OR; Merged sits at 0x10000, far above the low bits.
        /// </summary>
        Deleted = 1,
        HasAttachments = 2,
        Visible = 4,
        ComplianceAjusted = 8,
        HideFromSearches = 16,
        Merged = 0x10000,
        IsDeleted = Deleted,
        // A compliance-adjusted message is shown abstracted; 8 is also the MAPI unsent bit.
        Abstract = ComplianceAjusted,
        MSGFLAG_UNSENT = ComplianceAjusted,
    }
}
