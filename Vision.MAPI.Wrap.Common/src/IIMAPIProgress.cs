/*
 * Type of the progress argument of XMLMessage.DeleteAttach; adds nothing to IIUnknown.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIProgress : IIUnknown
{
}
