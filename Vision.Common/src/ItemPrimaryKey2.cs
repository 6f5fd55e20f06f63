using System;

namespace Vision.Common
{
	/// <summary>
	/// The database key of an archived item. Keys made from an int (stores, attachments) keep
	/// their 4-byte form in GetBytes, keys made from a long (messages, folders) their 8-byte form;
	/// equality compares the value only.
	/// </summary>
	[Serializable]
	public class ItemPrimaryKey2
	{
		private long _Identifier;
		private bool _Int32;

		public ItemPrimaryKey2(long identifier)
		{
			_Identifier = identifier;
		}

		public ItemPrimaryKey2(int identifier)
		{
			_Identifier = identifier;
			_Int32 = true;
		}

		public long Identifier
		{
			get { return _Identifier; }
		}

		public byte[] GetBytes()
		{
			if (_Int32)
				return BitConverter.GetBytes((int)_Identifier);
			return BitConverter.GetBytes(_Identifier);
		}

		public override bool Equals(object obj)
		{
			ItemPrimaryKey2 other = obj as ItemPrimaryKey2;
			return other != null && other._Identifier == _Identifier;
		}

		public override int GetHashCode()
		{
			return _Identifier.GetHashCode();
		}

		public override string ToString()
		{
			return _Identifier.ToString();
		}
	}
}
