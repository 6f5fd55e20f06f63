/*
 * Declares an internal class, Tools, with no members.
 */
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common
{
    internal class Tools
    {
    }
}
