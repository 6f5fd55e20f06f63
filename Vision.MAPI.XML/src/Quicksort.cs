using System;
using Vision.Common.Enums;

namespace Vision.MAPI.XML
{
    /// <summary>
    /// Sorts property tags in place by their numeric value.
    /// </summary>
    internal class Quicksort
    {
        public static void Sort(PropTag[] tags)
        {
            Array.Sort(tags);
        }
    }
}
