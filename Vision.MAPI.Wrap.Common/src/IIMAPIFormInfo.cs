/*
 * Describes one form known to a form manager, of the kind ResolveMessageClass returns. Its
 * property set, verbs, icon and form container come back as raw native pointers.
 */
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIFormInfo : IIMAPIProp
{
    public SCODE CalcFormPropSet(
        uint ulFlags,
        out nint ppFormPropArray);
    public SCODE CalcVerbSet(
        uint ulFlags,
        out nint ppMAPIVerbArray);
    public SCODE MakeIconFromBinary(
        uint nPropID,
        out nint phicon);
    public SCODE SaveForm(string szFileName);
    public SCODE OpenFormContainer(
        out nint ppformcontainer);
}
