/*
 * Administers MAPI profiles by name. It lists profiles in a table, creates, deletes, copies and
 * renames them, changes their passwords, picks the default and opens service administration for
 * one profile. Copy and rename take the source profile's password along with the new name.
 */
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIProfAdmin : IIUnknown
{
    public SCODE GetLastError(
        uint hResult,
        uint ulFlags,
        out MMAPIERROR lppMAPIError);
    public SCODE GetProfileTable(
        uint ulFlags,
        out IIMAPITable lppTable);
    public SCODE CreateProfile(
        string lpszProfileName,
        string lpszPassword,
        uint ulUIParam,
        uint ulFlags);
    public SCODE DeleteProfile(
        string lpszProfileName,
        uint ulFlags);
    public SCODE ChangeProfilePassword(
        string lpszProfileName,
        string lpszOldPassword,
        string lpszNewPassword,
        uint ulFlags);
    public SCODE CopyProfile(
        string lpszOldProfileName,
        string lpszOldPassword,
        string lpszNewProfileName,
        uint ulUIParam,
        uint ulFlags);
    public SCODE RenameProfile(
        string lpszOldProfileName,
        string lpszOldPassword,
        string lpszNewProfileName,
        uint ulUIParam,
        uint ulFlags);
    public SCODE SetDefaultProfile(
        string lpszProfileName,
        uint ulFlags);
    /// <summary>
    /// Takes the profile's name and password so that the returned IIMsgServiceAdmin acts on that
    /// one profile's services.
    /// </summary>
    public SCODE AdminServices(
        string lpszProfileName,
        string lpszPassword,
        uint ulUIParam,
        uint ulFlags,
        out IIMsgServiceAdmin lppServiceAdmin);
}
