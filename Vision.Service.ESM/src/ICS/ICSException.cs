/*
 * Wraps an error code and message in a Win32Exception, accepting the code as either a signed int
 * or an SCODE.
 */
using Vision.Common;
using Vision.Common.Enums;
using System.ComponentModel;

namespace Vision.Service.ESM.ICS
{
    public class ICSException : Win32Exception
    {
        public ICSException(int err, string message)
            : base(err, message)
        {
        }
        /// <summary>
        /// The SCODE is cast to uint, passed through ToolBox.UIntToint, and the result goes to the
        /// int constructor.
        /// </summary>
        public ICSException(SCODE err, string message)
            : this(ToolBox.UIntToint((uint)err), message)
        {
        }
    }
}
