/*
 * Attachment type that CSCAttachment wraps and XMLMessage.OpenAttach returns; adds nothing to
 * IIMAPIProp.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIAttach : IIMAPIProp
{
}
