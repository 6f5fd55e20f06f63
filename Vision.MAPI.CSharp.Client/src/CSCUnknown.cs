using System;
using System.ComponentModel;
using Vision.Common;
using Vision.Common.Exceptions;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client
{
  /// <summary>
  /// Represent a basic MAPI interface
  /// </summary>
  public class CSCUnknown : IUnknown
  {
    #region Fields

    /// <summary>
    /// Encapsulated MAPI wrapper object, null once disposed.
    /// </summary>
    private IIUnknown _Unknown;
    private CSCSession _Session;

    #endregion

    #region Properties

		/// <summary>
		/// Returns the instance of MAPI wrapper for COM object encapsulated.
		/// Usualy used to refer to layer interface into COM codes.
		/// </summary>
    public IIUnknown COMObject
    {
      get {return _Unknown;}
    }

    /// <summary>
    /// Related Session
    /// </summary>
    public CSCSession CSCSession
    {
      get { return _Session; }
    }

    /// <summary>
    /// Indicate if the object instance has not been disposed.
    /// </summary>
    internal bool Alive
    {
      get
      {
        if (_Unknown != null)
          return true;
        else
          return false;
      }
    }

    #endregion

    #region Constructors / destructor

    internal CSCUnknown(IIUnknown unk, CSCSession session)
    {
      _Unknown = unk;
      _Session = session;
    }

    /// <summary>
    /// Ensure Disposed has been called
    /// </summary>
    ~CSCUnknown()
    {
      // Only reached when Dispose was never called; Dispose suppresses finalization once it has
      // released the wrapper.
      if (Alive)
      {
        new System.Exception(
          String.Format(
          "Object type :{0}", GetType().ToString()));
      }
    }

    #endregion

    #region Methodes

    /// <summary>
    /// Refresh COM Object stored, only allowed once the object has been disposed
    /// </summary>
    /// <param name="unk">the new MAPIWrap com object encaspulated into CSC</param>
    protected internal virtual void Revitalize(IIUnknown unk)
    {
      // The wrapper may only be swapped after Dispose has set it to null, so a live COM object is
      // never orphaned without being released.
      if (!Alive)
      {
        _Unknown = unk;
      }
      else
      {
        throw new System.Exception(ToString()+ " object NOT disposed");
      }
    }


		/// <summary>
		/// Construct a MAPI exception coherent and throw it
		/// </summary>
		/// <param name="message">Message to insert into the new exception</param>
		/// <param name="hr">MAPI scode</param>
		internal void ThrowException(string message, int hr)
		{
			this.ThrowException(message, (SCODE) hr);
		}

		/// <summary>
		/// Construct a MAPI exception coherent and throw it
		/// </summary>
		/// <param name="message">Message to insert into the new exception</param>
		/// <param name="hr">MAPI scode</param>
		internal void ThrowException(string message, SCODE hr)
		{
			// The SCODE is reinterpreted as unsigned and then handed to UIntToint, so failure
			// codes with the high bit set reach the exception intact.
			throw new MAPIException(message + " failed.", ToolBox.UIntToint((uint)hr));
		}

    /// <summary>
    /// Construct a MAPI exception coherent and throw it
    /// </summary>
    /// <param name="message">Message to insert into the new exception</param>
    /// <param name="ex">MAPI scode</param>
    internal void ThrowException(string message, Win32Exception ex)
    {
      throw new MAPIException(message + " failed.", ex);
    }

    #endregion

    #region IIUnknown Members

		/// <summary>
    /// Destroy current COM wrapper
    /// </summary>
    public virtual void Dispose()
    {
      // Prevent from multi thread calling
      lock (this)
      {
        // Checking for null makes a second Dispose call do nothing, and the lock keeps two threads
        // from disposing the same wrapper twice.
        if (_Unknown != null)
        {
          _Unknown.Dispose();
          _Unknown = null;
          // Finalization is suppressed only after a real release, so an object that is never
          // disposed still reaches the finalizer check.
          GC.SuppressFinalize(this);
        }
      }
    }

    #endregion

  }
}
