using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Structures
{
    /// <summary>
    /// A size in HIMETRIC units or pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SIZEL
    {
        public int cx;
        public int cy;
    }

    /// <summary>
    /// A range of characters in a rich edit control.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CHARRANGE
    {
        public int cpMin;
        public int cpMax;
    }

    /// <summary>
    /// An OLE object in a rich edit control.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct REOBJECT
    {
        public int cbStruct;
        public int cp;
        public Guid clsid;
        public IntPtr poleobj;
        public IntPtr pstg;
        public IntPtr polesite;
        public SIZEL sizel;
        public uint dvaspect;
        public uint dwFlags;
        public uint dwUser;
    }
}
