/*
 * Lazily loads and caches the security descriptor for an Exchange row. For messages, it fetches a
 * stored record by the row's descriptor checksum through the business tier. For folders, it reads
 * the SecurityDescriptor column of the row itself. In both cases the stored buffer begins with a
 * 16-bit offset, and the descriptor is the bytes from that offset to the end.
 */
namespace Vision.Tiers.Presentation
{
	using Vision.Tiers.Business;
	using System.Data;
	using System;
	using Vision.Common.Security;

	public class PTExchangeData : PTRow
	{
		private byte[] _SDBuffer;
		private bool _IsFolder;

		#region Internal Properties...
		internal byte[] SecurityDescriptorData
		{
			get
			{
				// A null _SDBuffer means nothing has been cached yet; once set, later reads skip
				// all lookups.
				if (this._SDBuffer == null)
				{
                    if (!_IsFolder)
                    {
                        using (BTMessage bt = new BTMessage(true))
                        {
                            DataRow sdRecord = bt.GetExchangeSecurityDescriptor(this.SecurityDescriptorChecksum);

                            if (sdRecord != null && sdRecord["SecurityDescriptor"] != DBNull.Value)
                            {
                                byte[] sdBuffer = (byte[])sdRecord["SecurityDescriptor"];

                                // For a message record of two bytes or fewer, _SDBuffer stays
                                // null, so the property returns null and queries again on the next
                                // read.
                                if (sdBuffer.Length > 2)
                                {
                                    // The offset is read in machine byte order; for example, a
                                    // 10-byte buffer with offset 4 yields the 6 bytes at positions
                                    // 4 through 9.
                                    System.Int16 offset = BitConverter.ToInt16(sdBuffer, 0);

                                    Byte[] binarySD = new Byte[sdBuffer.Length - offset];
                                    Array.Copy(sdBuffer, offset, binarySD, 0, binarySD.Length);
                                    _SDBuffer = binarySD;
                                }
                            }
                            else
                            {
                                // A missing record or null column caches an empty array, so the
                                // query is not repeated.
                                _SDBuffer = new byte[0];
                            }
                        }
                    }
                    else
                    {
                        // Set before the checks so that a null column or a short buffer still
                        // caches an empty result.
                        _SDBuffer = new byte[0];

                        if (Row["SecurityDescriptor"] != DBNull.Value)
                        {
                            byte[] sdBuffer = (byte[])Row["SecurityDescriptor"];

                            if (sdBuffer.Length > 2)
                            {
                                short offset = BitConverter.ToInt16(sdBuffer, 0);
                                byte[] binarySD = new byte[sdBuffer.Length - offset];
                                Array.Copy(sdBuffer, offset, binarySD, 0, binarySD.Length);
                                _SDBuffer = binarySD;
                            }
                        }
                    }
				}

				return _SDBuffer;
			}
		}

		internal Guid SecurityDescriptorChecksum
		{
			// A null column maps to Guid.Empty, which is still passed to the message lookup as the
			// checksum.
			get { return (Row["SecurityDescriptorChecksum"] != DBNull.Value) ? (Guid) Row["SecurityDescriptorChecksum"] : Guid.Empty; }
		}

		#endregion

		internal PTExchangeData(DataRow row, bool isFolder) : base(row)
		{
			_IsFolder = isFolder;
		}
	}
}
