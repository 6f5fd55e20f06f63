/*
 * Profile section type that adds no members to IIMAPIProp.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIProfSect : IIMAPIProp
{
}
