using System;

namespace Vision.Common.Identifiers
{
	/// <summary>
	/// Names an archived item by its store key and item ids, without the store's database id, for
	/// search results, remoting and web links. Byte form: the 16 store-key bytes, then the 8-byte
	/// message id, then (attachments) the 4-byte attachment id; the string form is that as hex.
	/// </summary>
	[Serializable]
	public abstract class ShortTermIdentifier
	{
		private Guid _StoreKey;

		protected ShortTermIdentifier(Guid storeKey)
		{
			_StoreKey = storeKey;
		}

		protected ShortTermIdentifier(byte[] data)
		{
			byte[] key = new byte[16];
			Array.Copy(data, key, key.Length);
			_StoreKey = new Guid(key);
		}

		public Guid StoreKey
		{
			get { return _StoreKey; }
		}

		public virtual byte[] ToByteArray()
		{
			return _StoreKey.ToByteArray();
		}

		public override string ToString()
		{
			return BitConverter.ToString(ToByteArray()).Replace("-", "");
		}
	}
}
