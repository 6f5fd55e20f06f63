/*
 * The first open, the destination open and SaveChanges run in sequence, each only after the one
 * before succeeds, so the returned SCODE is the first failure or else the result of the save.
 */
using System;

using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    public partial class MAPIXML
    {
        /// <summary>
        /// Copies the message embedded in an attachment, objects included, into a message created on
        /// the destination attachment, and saves it there.
        /// </summary>
        private SCODE CopyEmbeddedMessage(PropTag sourceTag, IIMAPIProp iProps, IIMAPIProp dest)
        {
            SCODE error = iProps.OpenProperty(sourceTag, Identifiers.IID_IMessage, 0, MAPIDEF.None, out IIUnknown ret);
            if (error == SCODE.Success)
            {
                using (IIMessage source = (IIMessage)ret)
                {
                    // Opened under the same tag with ModifyCreate, so the copy sits where the
                    // source message was read.
                    error = dest.OpenProperty(sourceTag, Identifiers.IID_IMessage, 0, MAPIDEF.ModifyCreate, out IIUnknown destUnknown);
                    if (error == SCODE.Success)
                    {
                        using (IIMessage destMessage = (IIMessage)destUnknown)
                        {
                            this.Copy(source, destMessage, false);
                            error = destMessage.SaveChanges(0);
                        }
                    }
                }
            }
            // Both messages are disposed by their using blocks before this returns.
            return error;
        }
    }
}
