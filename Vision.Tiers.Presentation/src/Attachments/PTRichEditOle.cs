/*
 * Wraps a rich edit control's IRichEditOle COM pointer so managed code can call it and release it
 * at a chosen moment. Each interface member passes its arguments unchanged to the held pointer and
 * returns its result, so out and ref values come straight from the control. Dispose releases the
 * pointer and clears the field, whether it is called directly or from the finalizer; any forwarded
 * call after that dereferences null.
 */
namespace Vision.Tiers.Presentation.Attachments {
  using System;
  using Vision.Common;
  using Vision.Common.COM;
  using Vision.Common.Enums;
  using Vision.Common.Structures;
  using System.Runtime.InteropServices;
  using Vision.Tiers.Business;

  /// <summary>
	///   The RichEdOle class implements the IRichEditOle interface on a rich edit control.
  /// </summary>
  internal class PTRichEditOle : IDisposable, IRichEditOle {
    #region Private Declarations ------------------------------------------
    /// <summary>
    /// Pointer that every IRichEditOle member forwards to; set by the constructor and cleared by
    /// Dispose.
    /// </summary>
    private IRichEditOle _ComInterface;
    #endregion
    #region Constructor ---------------------------------------------------
    internal PTRichEditOle(IRichEditOle comInterface) {
      // Stores the caller's reference as given, and this object's Dispose releases it.
      this._ComInterface = comInterface;
    }
    /// <summary>
    /// Destructor to ensure all internal resources are released and cleaned up.
    /// </summary>
    ~PTRichEditOle() {
      // Runs only if Dispose was never called, because Dispose suppresses finalization.
      this.Dispose();
    }
    #endregion
    #region IDisposable Members ------------------------------------------------
    /// <summary>
    /// FXCop code to ensure the class is released and all internal resources cleaned up.
    /// </summary>
    public void Dispose() {
      GC.SuppressFinalize(this);			// turn off calls to the destructor
      // The null check makes a second Dispose do nothing instead of releasing the wrapper again.
      if (_ComInterface != null) {
        // Decrements the runtime callable wrapper's reference count on the underlying COM object.
        Marshal.ReleaseComObject(_ComInterface);
      }
      _ComInterface = null;
    }
    #endregion
    #region IRichEditOle Members ------------------------------------------------
    public void GetClientSite(out IOleClientSite lplpolesite) {
      this._ComInterface.GetClientSite(out lplpolesite);
    }

    public Int32 GetObjectCount() {
      return this._ComInterface.GetObjectCount();
    }
    public Int32 GetLinkCount() {
      return this._ComInterface.GetLinkCount();
    }
    public void GetObject(Int32 iob, ref REOBJECT lpreobject, GetObjectOptions 
      flags) {
        // The control fills the caller's REOBJECT in place through the ref parameter for the
        // object at index iob.
        this._ComInterface.GetObject(iob, ref lpreobject, flags);
    }
    public void InsertObject(REOBJECT lpreobject) {
      this._ComInterface.InsertObject(lpreobject);
    }
    public void ConvertObject(Int32 iob, Guid rclsidNew, string lpstrUserTypeNew) {
      this._ComInterface.ConvertObject(iob, rclsidNew, lpstrUserTypeNew);
    }
    public void ActivateAs(Guid rclsid, Guid rclsidAs) {
      this._ComInterface.ActivateAs(rclsid, rclsidAs);
    }
    public void SetHostNames(string lpstrContainerApp, string lpstrContainerObj) {
      this._ComInterface.SetHostNames(lpstrContainerApp, lpstrContainerObj);
    }
    public void SetLinkAvailable(Int32 iob, bool fAvailable) {
      this._ComInterface.SetLinkAvailable(iob, fAvailable);
    }
    public void SetDvaspect(Int32 iob,UInt32 dvaspect) {
      this._ComInterface.SetDvaspect(iob, dvaspect);
    }
    public void HandsOffStorage(Int32 iob) {
      this._ComInterface.HandsOffStorage(iob);
    }
    public void SaveCompleted(Int32 iob, IStorage lpstg) {
      this._ComInterface.SaveCompleted(iob, lpstg);
    }
    public void InPlaceDeactivate() {
      this._ComInterface.InPlaceDeactivate();
    }
    public void ContextSensitiveHelp(bool fEnterMode) {
      this._ComInterface.ContextSensitiveHelp(fEnterMode);
    }
    public void GetClipboardData(ref CHARRANGE lpchrg, GetClipboardDataFlags reco, out IDataObject lplpdataobj) {
      // The character range goes by ref and the data object comes back through out, so both pass
      // straight through to the control.
      this._ComInterface.GetClipboardData(ref lpchrg, reco, out lplpdataobj);
    }
    public void ImportDataObject(IDataObject lpdataobj, Int32 cf, IntPtr hMetaPict) {
      this._ComInterface.ImportDataObject(lpdataobj, cf, hMetaPict);
    }
    #endregion
  }
}
