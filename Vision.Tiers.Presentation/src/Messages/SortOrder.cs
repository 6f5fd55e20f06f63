/*
 * Sort direction choices; None is the zero value, so it is the default.
 */
namespace Vision.Tiers.Presentation.Messages
{
    public enum SortOrder
    {
        None = 0,
        ASC = 1,
        DESC = 2
    }
}
