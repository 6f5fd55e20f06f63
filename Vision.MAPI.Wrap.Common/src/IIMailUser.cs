/*
 * Mail user type that adds no members to IIMAPIProp.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIMailUser : IIMAPIProp
{
}
