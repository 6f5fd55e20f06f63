/*
 * Wraps a stream for subclasses that supply a checksum Guid, reading through it into whole buffers
 * and closing it on disposal or finalization.
 */
using System;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ValvoLio.WebApplication
{
	internal abstract class StreamToken : IDisposable
	{
		private Stream _Source;
		internal abstract Guid CheckSum { get;  }
		internal Stream BaseStream { get { return _Source; } }

		public StreamToken (Stream source)
		{	_Source = source;	}

		~StreamToken ()
		{	Dispose();	}

		internal int Read (byte[] buffer)
		{
			// Fills from buffer index 0; the count may be below buffer.Length, and 0 means end of
			// stream.
			int read = _Source.Read(buffer, 0, buffer.Length);

			return read;
		}

		#region IDisposable Members
		
		public void Dispose ()
		{
			lock(this)
			{
				GC.SuppressFinalize(this);

				// Nulling the source makes later Dispose calls skip closing it again.
				if (_Source != null)
				{	_Source.Close();	_Source = null;		}
			}
		}

		#endregion
	}
}
