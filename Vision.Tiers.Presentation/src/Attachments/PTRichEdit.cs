using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vision.Common;
using Vision.Common.COM;
using System.ComponentModel;

namespace Vision.Tiers.Presentation.Attachments
{
    /// <summary>
    /// Reprsente une richtext d'outlook
    /// </summary>
	internal class PTRichEdit : RichTextBox
	{
		[DllImport ("User32.dll", CharSet=CharSet.Auto)]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 message, IntPtr wParam, IntPtr lParam);


		public PTRichEditOle GetRichEditOleInterface(){


			// EM_GETOLEINTERFACE is WM_USER (0x400) plus 60.
			const int EM_GETOLEINTERFACE = 0x0400 + 60;
			IRichEditOle richEditOle = null;

			//need to allocate some (unmanaged) memory for the operation
			//to return its value. We do this using the following:

			IntPtr pUnk = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
			// The slot is zeroed so a failed send leaves no stray pointer to read.
			Marshal.WriteIntPtr(pUnk, IntPtr.Zero);

			try
			{
				//send the message to the RichTextBox.
				int result = SendMessage(this.Handle, EM_GETOLEINTERFACE, IntPtr.Zero, pUnk);

				// A zero result means the control returned no OLE interface, which is reported as
				// a Win32Exception.
				if (result != 0)
				{
					IntPtr iUnknown = IntPtr.Zero;

					try
					{
						//At this point, the IRichEditOle interface has been written to the unmanaged LongPtr.
						//we need to pull it off and wrap it in an object.
						iUnknown = Marshal.ReadIntPtr(pUnk);
                        // Get an RCW for IRichEditOle
						// this uses Interface not COM guid
						Guid iidIRichEditOle = new Guid("00020D00-0000-0000-c000-000000000046");
						IntPtr pRichEditOle = IntPtr.Zero;

                        // The pointer written by the control is queried for IRichEditOle before
                        // wrapping, so the original reference can be released in the finally.
                        Marshal.QueryInterface(iUnknown, ref iidIRichEditOle, out pRichEditOle);
                        richEditOle = (IRichEditOle)Marshal.GetTypedObjectForIUnknown( pRichEditOle , typeof(IRichEditOle) );
						if (richEditOle == null)
						{
							throw new Exception("Failed to get the object wrapper for the interface.");
						}
					}
					finally
					{
						//Now that the interface is wrapped, we don't need the little thing that it came in.
						//Remember that COM interface pointers are IUnknown,
						//so we use Release here.
						if (iUnknown != IntPtr.Zero)
						{
							Marshal.Release(iUnknown);
						}
					}
				}
				else
				{
					//throw an exception
					throw new Win32Exception(result);
				}
			}
			finally
			{
				//clean up the unmanaged memory
				Marshal.FreeCoTaskMem(pUnk);
			}
			// When the send succeeds, richEditOle is already non-null here, since a null wrapper
			// throws above.
			return new PTRichEditOle(richEditOle);
		}



	}
}
