/*
 * An exception that carries a MAPI error record. The constructors pick a numeric code and store
 * the record. Message shows the record's error text, and ToString adds the record's low-level
 * code, component, context and version. Because it derives from Win32Exception, the chosen code
 * becomes NativeErrorCode.
 */
using System;
using Vision.MAPI.Wrap.Common;
using System.ComponentModel;
using Vision.Common.Enums;
using Vision.Common;

namespace Vision.MAPI.CSharp.Client
{
    public class CSCMAPIERROR : Win32Exception
    {
        #region Fields (1)

        private MMAPIERROR _Err;
        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// When hr equals 0x80040101, err.LowLevelError is used as the code instead of hr. The
        /// chosen code is cast to uint and passed through ToolBox.UIntToint before it reaches the
        /// int constructor.
        /// </summary>
        internal CSCMAPIERROR(SCODE hr, MMAPIERROR err)
            : this(ToolBox.UIntToint((uint)(
            ((int)hr == unchecked((int)0x80040101))
            ? err.LowLevelError : hr)), err) { }

        /// <summary>
        /// Win32Exception(int, string) stores hr as NativeErrorCode. A null record gives an empty
        /// base message, but Message is overridden and never reads it.
        /// </summary>
        internal CSCMAPIERROR(int hr, MMAPIERROR err)
            : base(hr, (err == null) ? "" : err.Error)
        {
            _Err = err;
        }
        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Falls back to "Unknown error" when there is no record or its Error text is null or
        /// empty, so callers always get non-empty text.
        /// </summary>
        public override string Message
        {
            get
            {
                return
                    ((_Err == null) ? "Unknown error" :
                        ((string.IsNullOrEmpty(_Err.Error)) ?
                        "Unknown error" : _Err.Error));
            }
        }
        #endregion Properties

        #region Methods (1)

        // Public Methods (1) 

        public override string ToString()
        {
            string msg = Message;
            if (_Err != null)
            {

                // A code defined in SCODE is printed as it is, next to its unsigned value. Any
                // other code is described by the system text that Win32Exception supplies.
                if (Enum.IsDefined(typeof(SCODE), _Err.LowLevelError))
                    msg += string.Format("LowLevelError = {0}({1})\r\n", _Err.LowLevelError, 
                        (uint)_Err.LowLevelError);
                else
                {
                    Exception err = new Win32Exception(ToolBox.UIntToint((uint)_Err.LowLevelError));

                    msg += string.Format("LowLevelError = {0}({1})\r\n",
                        err.Message, (uint)_Err.LowLevelError);
                }
                if (!string.IsNullOrEmpty(_Err.Component))
                    msg += string.Format("Component = {0}\r\n", _Err.Component);
                // Context and Version are appended whenever a record exists, even when they are
                // empty, while Component is skipped when empty.
                msg += string.Format("Context = {0}\r\n", _Err.Context);
                msg += string.Format("Version = {0}\r\n", _Err.Version);
            }
            return msg;
        }
        #endregion Methods
    }
}
