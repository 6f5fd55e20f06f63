/*
 * Reports and controls a provider's state through the property interface. It validates that state,
 * opens the provider's settings dialog, changes its password and flushes transport queues.
 */
namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIStatus : IIMAPIProp
{
    public uint ValidateState(
        uint ulUIParam,
        uint ulFlags);
    public int SettingsDialog(
        uint ulUIParam,
        uint ulFlags);
    public int ChangePassword(
        string lpOldPass,
        string lpNewPass,
        uint ulFlags);
    public int FlushQueues(
        uint ulUIParam,
        uint cbTargetTransport,
        EENTRYID lpTargetTransport,
        uint ulFlags);
}
