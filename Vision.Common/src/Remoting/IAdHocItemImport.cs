/*
 * Contract for importing single items by source key into a folder chosen through Initialize.
 */
using System;

namespace Vision.Common.Remoting
{
	public interface IAdHocItemImport:IDisposable
	{
		Guid StoreKey{get;}
		void Initialize(string mailBox, byte[] folderSourceKey);
		MessageEntryID Import(byte[] itemSourceKey);
	}
}
