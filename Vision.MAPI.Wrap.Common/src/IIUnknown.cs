/*
 * Root of every wrapper interface here. It exposes the underlying native COM pointer and the
 * interface type, and it is disposable.
 */
using System;
using Vision.Common.Product;

namespace Vision.MAPI.Wrap.Common;

public interface IIUnknown : IDisposable
{
    public IntPtr COMPointer { get; }
    public InterfaceType InterfaceType { get; }
}
