using System;
using System.Runtime.InteropServices;
using Vision.MAPI.Wrap.Common;

namespace ValvoLio.OL.Addin
{
    class ComObjectBase : IDisposable
    {
        //Data -----------------------
        private IntPtr      _ComPtr         =       IntPtr.Zero;
        private object      _ComObject      =       null;

        //c'tor/d'tor ---------------
        internal ComObjectBase(object comObject)
        {
            _ComObject = comObject;
            _ComPtr = Marshal.GetIUnknownForObject(comObject);           
        }

        //Properties ----------------
        #region object ComObject {get;}
        /// <summary>
        ///     Gets the instance of the ComObject passed at construction time.
        /// </summary>
        internal object ComObject
        {
            get
            {
                return _ComObject;
            }
        }
        #endregion

        public override bool Equals(object obj)
        {
            //Quite a special funtion -- 
            //Handles both sides of an equality unlike all other
            //Equals function implemenations from the CLR
            
            bool            retVal;          

            if (obj is ComObjectBase)
            {
                retVal = _ComPtr.Equals((obj as ComObjectBase)._ComPtr);
            }
            else if (obj is IntPtr)
            {
                retVal = _ComPtr.Equals((IntPtr)obj);
            }
            else if (obj != null && Marshal.IsComObject(obj))
            {
                IntPtr comPtr = Marshal.GetIUnknownForObject(obj);

                retVal = _ComPtr.Equals(comPtr);

                Marshal.Release(comPtr);
            }
            else
            {
                retVal = base.Equals(obj);
            }

            return retVal;
        }       
        
        #region IDisposable Members

        public virtual void Dispose()
        {            
            if (_ComObject != null)
            {
                Release(_ComObject);
                _ComObject = null;
            }

            if (_ComPtr != IntPtr.Zero)
            {
                Marshal.Release(_ComPtr);                
                _ComPtr = IntPtr.Zero;                
            }
        }

        #endregion

        /// <summary>
        /// Releases the object's runtime callable wrapper. Only a COM object has one; a stand-in's
        /// objects are not one.
        /// </summary>
        protected static void Release(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
                Marshal.ReleaseComObject(comObject);
        }
    }
}
