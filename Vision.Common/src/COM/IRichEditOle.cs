using System;
using Vision.Common.Enums;
using Vision.Common.Structures;

namespace Vision.Common.COM
{
    /// <summary>
    /// The OLE interface of a rich edit control (EM_GETOLEINTERFACE).
    /// </summary>
    public interface IRichEditOle
    {
        void GetClientSite(out IOleClientSite lplpolesite);

        int GetObjectCount();

        int GetLinkCount();

        void GetObject(int iob, ref REOBJECT lpreobject, GetObjectOptions flags);

        void InsertObject(REOBJECT lpreobject);

        void ConvertObject(int iob, Guid rclsidNew, string lpstrUserTypeNew);

        void ActivateAs(Guid rclsid, Guid rclsidAs);

        void SetHostNames(string lpstrContainerApp, string lpstrContainerObj);

        void SetLinkAvailable(int iob, bool fAvailable);

        void SetDvaspect(int iob, uint dvaspect);

        void HandsOffStorage(int iob);

        void SaveCompleted(int iob, IStorage lpstg);

        void InPlaceDeactivate();

        void ContextSensitiveHelp(bool fEnterMode);

        void GetClipboardData(ref CHARRANGE lpchrg, GetClipboardDataFlags reco, out IDataObject lplpdataobj);

        void ImportDataObject(IDataObject lpdataobj, int cf, IntPtr hMetaPict);
    }

    /// <summary>
    /// The container site of an embedded OLE object.
    /// </summary>
    public interface IOleClientSite
    {
    }

    /// <summary>
    /// An OLE object that loads from and saves to a storage.
    /// </summary>
    public interface IPersistStorage
    {
    }

    /// <summary>
    /// Data handed on through the clipboard or drag and drop.
    /// </summary>
    public interface IDataObject
    {
    }

    public interface IOleObject
    {
        /// <summary>
        /// The object's size in HIMETRIC units (0.01 mm).
        /// </summary>
        void GetExtent(int dwDrawAspect, out SIZEL pSizel);

        void SetColorScheme(int pLogpal);
    }

    public interface IViewObject
    {
        void GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hicTargetDev, out int ppColorSet);
    }
}
