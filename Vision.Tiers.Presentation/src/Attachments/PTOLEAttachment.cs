/*
 * Loads an OLE object from a compound storage and renders its content view into a white-backed
 * bitmap. ExtractRenderingImage opens a storage file and passes it to ExtractEmbeddedImage, which
 * borrows a hidden rich edit control's OLE client site so that OleLoad can create the object as
 * IPersistStorage. GetImage then reads the object's extent through GetPictureSize, which first
 * applies any color set from GetPalette, converts that extent from HIMETRIC to pixels at the
 * screen DPI, and paints the object with OleDraw. Null comes back when the storage cannot be
 * opened, the object cannot be loaded, or drawing fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using Vision.Common.Structures;
using Vision.Common.COM;
using Vision.Common;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// Extract image from OLE Attachments
	/// </summary>
	public class PTOLEAttachment 
	{
		#region DATA MEMBERS ***********************************************************************


		/// <summary>
		/// Interface ID requested from OleLoad and asked for again through QueryInterface on the
		/// loaded object.
		/// </summary>
		public static Guid IID_IPersistStorage = new Guid("{0000010A-0000-0000-C000-000000000046}");

		// Device context constants also used in GetDeviceCaps like: dc.GetDeviceCaps( POLYGONALCAPS );
		private const float HIMETRIC_PER_PIXEL = 26.458334f;
		/// <summary>
		/// The same content aspect is used for GetColorSet, GetExtent and OleDraw, so the size,
		/// colors and drawing all refer to one view.
		/// </summary>
		private const int   DVASPECT_CONTENT   = 1;
		/// <summary>
		/// Indices for GetDeviceCaps that return the device's logical pixels per inch, horizontally
		/// and vertically.
		/// </summary>
		private const int   LOGPIXELSX         = 88;
		private const int   LOGPIXELSY         = 90;


		//Load object from storage based on iid
		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		static extern int OleLoad(IStorage pStg, byte[] riid, 
			IntPtr pClientSite, out IntPtr ppvObj);

		//Open storage
		[DllImport("ole32.dll")]
		static extern int StgOpenStorage
			([MarshalAs(UnmanagedType.LPWStr)] string wcsName, IntPtr stgPriority,
			int grfMode, IntPtr snbExclude, int reserved, out IStorage storage);

		//device context for graphic purposes
		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
		/// <summary>
		/// MulDiv multiplies and then divides with a 64-bit intermediate, so scaling a large extent
		/// by the DPI cannot overflow int.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		static extern int MulDiv(int Mul, int Nom, int Den);
		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		public static extern int OleDraw(	IntPtr pUnk, int dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);

		#endregion

		#region CONSTRUCTOR ************************************************************************

		/// <summary>
		/// Initializes a new instance of the PTOLEAttachment class
		/// </summary>
		internal PTOLEAttachment()
		{
		}
		#endregion


		#region METHODS ****************************************************************************

		//Extracts image from the passed storage
		internal Bitmap ExtractEmbeddedImage(IStorage storage)
		{
			Bitmap bmpImage=null;

			// The rich edit control only supplies the client site for OleLoad, and it is disposed
			// at the end of this block, so the image must be built inside it.
			using(PTRichEdit richEdit = new PTRichEdit())
			{

				IPersistStorage iPersist = GetIPersistInterface(storage,richEdit);

				if (iPersist!=null)
				{
					try
					{
						bmpImage=GetImage(iPersist);
					}
					catch
					{
						throw;
					}

					finally
					{

						// Runs in finally, so the loaded object's wrapper is released even when
						// GetImage throws; the catch only rethrows.
						System.Runtime.InteropServices.Marshal.ReleaseComObject(iPersist);
						iPersist = null;

					}

				}
			}
			return bmpImage;
		}

		internal Bitmap ExtractRenderingImage(string fileName)
		{

			Bitmap bmpImage = null;
			IStorage pOutStorage = null;

			// STGM_SHARE_EXCLUSIVE is passed as the open mode; on any nonzero result no storage is
			// released and null is returned.
			int ReturnValue = StgOpenStorage(fileName,IntPtr.Zero,(int)STGM.STGM_SHARE_EXCLUSIVE,IntPtr.Zero,0,out pOutStorage);

			if(ReturnValue==0)
			{
				 // On success the storage is released right after extraction, because the returned
				 // bitmap does not depend on it.
				 bmpImage = ExtractEmbeddedImage(pOutStorage);
				System.Runtime.InteropServices.Marshal.ReleaseComObject(pOutStorage);
			}

			pOutStorage=null;


			return bmpImage;

		}

				//gets a pointer to the Ipersist interface
				private IPersistStorage GetIPersistInterface(IStorage storage,PTRichEdit richEdit)
				{

					IPersistStorage iPersist = null;
					using(PTRichEditOle richEditOle = richEdit.GetRichEditOleInterface())
					{
						IntPtr ppiPersist=IntPtr.Zero;
						IOleClientSite _IOleClientSite;

						richEditOle.GetClientSite(out _IOleClientSite);
                        IntPtr pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(_IOleClientSite);
						int ppvObj=0;
						IntPtr ppObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(ppvObj);
						// Instantiates the object from the storage with the rich edit's client
						// site and asks for IPersistStorage; any nonzero HRESULT leaves iPersist
						// null.
						int val=OleLoad(storage,IID_IPersistStorage.ToByteArray(),pUnk,out ppObject);

						if(val==0)
						{
                            // The pointer from QueryInterface is wrapped in a typed object, and
                            // the raw pointers are released below once that wrapping is done.
                            System.Runtime.InteropServices.Marshal.QueryInterface(ppObject, ref IID_IPersistStorage, out ppiPersist);
							iPersist = (IPersistStorage)System.Runtime.InteropServices.Marshal.GetTypedObjectForIUnknown(
								ppiPersist , typeof(IPersistStorage));
						}


						if (ppObject != IntPtr.Zero)
							System.Runtime.InteropServices.Marshal.Release(ppObject);
						if (ppiPersist != IntPtr.Zero)
							System.Runtime.InteropServices.Marshal.Release(ppiPersist);
						System.Runtime.InteropServices.Marshal.Release(pUnk);

						return iPersist;
					}
				}

				//gets the size of the image embedded
				private SIZEL GetPictureSize(IPersistStorage iPersist)
				{

					SIZEL imageSize;


					// The color set is read before the extent so that, if one exists,
					// SetColorScheme is applied to the object first.
					int Color = GetPalette(iPersist);

					// QueryInterface for the interface this GUID names; the result is wrapped as
					// IOleObject.
					Guid iid= new Guid( "00000112-0000-0000-C000-000000000046" );
					IntPtr ppi=IntPtr.Zero;
					IntPtr pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(iPersist);
                    System.Runtime.InteropServices.Marshal.QueryInterface(pUnk, ref iid, out ppi);
					IOleObject _IOleObject = (IOleObject) System.Runtime.InteropServices.Marshal.GetTypedObjectForIUnknown(
						ppi , typeof( IOleObject ) );

					if(Color!=0) _IOleObject.SetColorScheme(Color);

					imageSize=new SIZEL();
            
					// GetExtent reports the content size in HIMETRIC units (hundredths of a
					// millimeter), which GetImage converts to pixels.
					_IOleObject.GetExtent(DVASPECT_CONTENT,out imageSize);

					System.Runtime.InteropServices.Marshal.ReleaseComObject(_IOleObject);
					System.Runtime.InteropServices.Marshal.Release(pUnk);
					System.Runtime.InteropServices.Marshal.Release(ppi);

					_IOleObject = null;

					return imageSize;
				}

				//gets the pallete fro the object
				private int GetPalette (IPersistStorage iPersist)
				{
					Guid iid= new Guid( "0000010d-0000-0000-C000-000000000046" );
					IntPtr ppi=IntPtr.Zero;
					IntPtr pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(iPersist);
                    System.Runtime.InteropServices.Marshal.QueryInterface(pUnk, ref iid, out ppi);
					int m_Palette=0;
					IViewObject _IViewObject = (IViewObject) System.Runtime.InteropServices.Marshal.GetTypedObjectForIUnknown(
						ppi , typeof( IViewObject ) );
        
					// DVASPECT_CONTENT with index -1 requests the color set for the content view of
					// the whole object; 0 means none was returned.
					_IViewObject.GetColorSet(DVASPECT_CONTENT,-1,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,out m_Palette);

					System.Runtime.InteropServices.Marshal.ReleaseComObject(_IViewObject);
					System.Runtime.InteropServices.Marshal.Release(pUnk);
					System.Runtime.InteropServices.Marshal.Release(ppi);
					_IViewObject = null;

					return m_Palette;
				}

				//Create an image from the picture object
				private Bitmap GetImage(IPersistStorage iPersist)
				{

					SIZEL imageSize=GetPictureSize(iPersist);

					// This 1×1 bitmap exists only to provide a device context for reading the DPI.
					Bitmap		 dcBitmap = new Bitmap(1, 1);
					Graphics	 dc      = Graphics.FromImage(dcBitmap);
					IntPtr pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(iPersist);

					IntPtr    hdc = dc.GetHdc();
					int       nXppli = GetDeviceCaps( hdc,LOGPIXELSX);
					int       nYppli = GetDeviceCaps( hdc,LOGPIXELSY);
					// There are 2540 HIMETRIC units per inch, so the width becomes cx × DPI /
					// 2540; for example, 5080 at 96 DPI gives MulDiv(5080, 96, 2540) = 192 pixels.
					imageSize.cx = MulDiv( imageSize.cx, nXppli, 2540 );
					imageSize.cy = MulDiv( imageSize.cy, nYppli, 2540 );

					// The HDC is released before the Graphics object is used again.
					dc.ReleaseHdc( hdc );
					Rectangle rect = new Rectangle( 0, 0, imageSize.cx, imageSize.cy );
					Bitmap bitmap = new Bitmap(imageSize.cx, imageSize.cy);

					Graphics bitmapGraphics = Graphics.FromImage(bitmap);
					System.Drawing.SolidBrush	bBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
					
					// Filling with white first makes any area the object does not paint come out
					// white rather than transparent.
					bitmapGraphics.FillRectangle(bBrush,0,0,imageSize.cx,imageSize.cy);


					hdc = bitmapGraphics.GetHdc();

					// OleDraw paints the content aspect into the pixel rectangle on the bitmap's
					// device context.
					int retValue=OleDraw(pUnk, DVASPECT_CONTENT, hdc, ref rect);
					bitmapGraphics.ReleaseHdc(hdc);


					System.Runtime.InteropServices.Marshal.Release(pUnk);

					//Check the return value to verify whether the image has been created
					if (retValue==0)
					{
						// Only an OleDraw result of 0 (S_OK) returns the bitmap; any other result
						// returns null.
						return bitmap;
					}
					else
						return null;

				}
		



		#endregion

	}



}
