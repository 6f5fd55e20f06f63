/*
 * Contract for paging through stored entry identifiers, either messages or attachments, exposing
 * totals, page size and current position, plus a reset.
 */
using System;

using Vision.Common;
using Vision.Common.Storage;


namespace Vision.Tiers.Presentation
{
    public interface IPages
    {
        StoreSource StoreSource { get; }
        PagerType Type { get; }
        ulong Count { get; }
        uint PageCount { get; }
        uint PageNumber { get; }
        uint PageSize { get; }

        EntryID[] CurrentPage();
        EntryID[] NextPage();
        EntryID[] PreviuosPage();
        void Reset();
    }

    public enum PagerType
    {
        Messages = 0,
        Attachments = 1
    }
}
