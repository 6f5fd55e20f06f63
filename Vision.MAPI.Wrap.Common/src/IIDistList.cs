/*
 * Distribution list type that adds no members to IIMAPIContainer.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIDistList : IIMAPIContainer
{
}
