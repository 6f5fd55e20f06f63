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
            Sort(tags, 0, tags.Length - 1);
        }

        private static void Sort(PropTag[] tags, int left, int right)
        {
            while (left < right)
            {
                uint pivot = (uint)tags[left + (right - left) / 2];
                int i = left;
                int j = right;
                while (i <= j)
                {
                    while ((uint)tags[i] < pivot)
                        i++;
                    while ((uint)tags[j] > pivot)
                        j--;
                    if (i <= j)
                    {
                        PropTag swap = tags[i];
                        tags[i] = tags[j];
                        tags[j] = swap;
                        i++;
                        j--;
                    }
                }
                // Recurses into the left part and loops on the right one.
                Sort(tags, left, j);
                left = i;
            }
        }
    }
}
