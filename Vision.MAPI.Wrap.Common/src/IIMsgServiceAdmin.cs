/*
 * Message service admin type; only the members of IIUnknown apply.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIMsgServiceAdmin : IIUnknown
{
}
