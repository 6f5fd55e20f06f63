// Stand-in for Exchange and mapi32 (neither exists on this machine): the property bag behind every
// MAPI object (IMAPIProp), property streams and named properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.Common.IO;
using Vision.MAPI.Wrap.Common;
using static ExchangeMAPI.Tags;

namespace ExchangeMAPI
{
	public class MapiProp
	{
		internal const SCODE S_OK = Mapi32.S_OK;
		internal const uint MAPI_MODIFY = 1, MAPI_CREATE = 2;
		/// <summary>
		/// Strings and binaries larger than this are not returned inline: GetProps and table rows give
		/// MAPI_E_NOT_ENOUGH_MEMORY, and the value must be read through OpenProperty as a stream.
		/// </summary>
		public const int LargeValue = 32768;
		private static readonly uint[] StoreTags = { PR_STORE_ENTRYID, PR_STORE_RECORD_KEY, PR_STORE_SUPPORT_MASK };

		internal Store Store;
		internal readonly Dictionary<uint, object> Props = new Dictionary<uint, object>();

		internal MapiProp(Store store)
		{
			Store = store;
		}

		internal object this[uint tag]
		{
			get
			{
				uint found;
				object value;
				return TryGet(tag, out found, out value) ? value : null;
			}
			set { Set(tag, value); }
		}

		/// <summary>
		/// A string property answers for either string type, PT_UNSPECIFIED for any type; the store-wide
		/// properties are answered by the store.
		/// </summary>
		internal bool TryGet(uint tag, out uint found, out object value)
		{
			foreach (KeyValuePair<uint, object> p in Props)
				if (Id(p.Key) == Id(tag) && (Type(p.Key) == Type(tag) || Type(tag) == PT_UNSPECIFIED || IsString(p.Key) && IsString(tag)))
				{
					found = Type(tag) == PT_UNSPECIFIED ? p.Key : tag;
					value = p.Value;
					return true;
				}
			found = tag;
			value = null;
			return Store != null && Store != this && StoreTags.Contains(tag) && Store.TryGet(tag, out found, out value);
		}

		internal void Set(uint tag, object value)
		{
			if (!Props.ContainsKey(tag))
				foreach (uint key in Props.Keys.Where(k => Id(k) == Id(tag)).ToList())
					Props.Remove(key);
			Props[tag] = value;
		}

		private static bool IsString(uint tag)
		{
			return Type(tag) == PT_UNICODE || Type(tag) == PT_STRING8;
		}

		internal static bool Same(byte[] a, byte[] b)
		{
			return a != null && b != null && a.SequenceEqual(b);
		}

		internal static SSPropValue Error(uint tag, SCODE sc)
		{
			return new SSPropValue((PropTag)ChangeType(tag, PT_ERROR), unchecked((int)sc));
		}

		internal SSPropValue Value(uint tag)
		{
			uint found;
			object value;
			if (!TryGet(tag, out found, out value))
				return Error(tag, SCODE.MAPI_E_NOT_FOUND);
			if (Type(found) == PT_OBJECT)
				return new SSPropValue((PropTag)found, 0);
			if (value is string && ((string)value).Length * 2 > LargeValue || value is byte[] && ((byte[])value).Length > LargeValue)
				return Error(found, SCODE.MAPI_E_NOT_ENOUGH_MEMORY);
			return new SSPropValue((PropTag)found, value);
		}

		internal SSPropValue[] Row(uint[] columns)
		{
			return Array.ConvertAll(columns, Value);
		}

		public SCODE GetProps(SSPropTagArray lpPropTagArray, out SSPropValue[] lppPropArray)
		{
			lppPropArray = null;
			SCODE sc = Mapi32.Check();
			if (sc == S_OK)
			{
				lppPropArray = Row(lpPropTagArray == null || lpPropTagArray.aulPropTag == null ? Props.Keys.ToArray() : lpPropTagArray.aulPropTag.Select(t => (uint)t).ToArray());
				if (lppPropArray.Any(v => Type((uint)v.ulPropTag) == PT_ERROR))
					sc = SCODE.MAPI_W_ERRORS_RETURNED;
			}
			return sc;
		}

		public SCODE GetPropList(out SSPropTagArray lppPropTagArray)
		{
			lppPropTagArray = new SSPropTagArray(Props.Keys.Select(t => (PropTag)t).ToArray());
			return S_OK;
		}

		/// <summary>
		/// Error and object values are passed over.
		/// </summary>
		public SCODE SetProps(SSPropValue[] lpPropArray, ref SSPropProblemArray lppProblems)
		{
			foreach (SSPropValue value in lpPropArray.Where(v => Type((uint)v.ulPropTag) != PT_ERROR && Type((uint)v.ulPropTag) != PT_OBJECT))
				Set((uint)value.ulPropTag, value.TagValue);
			return S_OK;
		}

		public virtual SCODE SaveChanges(uint ulFlags)
		{
			return S_OK;
		}

		/// <summary>
		/// Opens a string or binary property as a stream; an object property is opened by the subclass.
		/// </summary>
		public virtual SCODE OpenProperty(uint ulPropTag, Guid lpiid, uint ulFlags, out object lppUnk)
		{
			uint found;
			object value;
			lppUnk = null;
			bool exists = TryGet(ulPropTag, out found, out value);
			if (lpiid != Identifiers.IID_IStream && lpiid != Identifiers.IID_IStreamDocfile || exists && !(value is string || value is byte[]))
				return SCODE.MAPI_E_INTERFACE_NOT_SUPPORTED;
			if (!exists && (ulFlags & MAPI_CREATE) == 0)
				return SCODE.MAPI_E_NOT_FOUND;
			lppUnk = new StreamWrap(new PropStream(this, ulPropTag, (ulFlags & MAPI_CREATE) == 0 ? value : null, (ulFlags & (MAPI_MODIFY | MAPI_CREATE)) != 0));
			return S_OK;
		}

		/// <summary>
		/// Named properties are numbered per store from 0x8000 up; flag MAPI_CREATE adds unknown names.
		/// </summary>
		public SCODE GetIDsFromNames(MMAPINAMEID[] lppPropNames, uint ulFlags, out SSPropTagArray lppPropTags)
		{
			PropTag[] tags = new PropTag[lppPropNames.Length];
			for (int i = 0; i < tags.Length; i++)
			{
				int n = Store.Names.FindIndex(name => Same(name, lppPropNames[i]));
				if (n < 0 && (ulFlags & MAPI_CREATE) != 0)
				{
					Store.Names.Add(lppPropNames[i]);
					n = Store.Names.Count - 1;
				}
				tags[i] = (PropTag)(n < 0 ? PT_ERROR : (uint)(0x8000 + n) << 16);
			}
			lppPropTags = new SSPropTagArray(tags);
			return tags.Contains((PropTag)PT_ERROR) ? SCODE.MAPI_W_ERRORS_RETURNED : S_OK;
		}

		/// <summary>
		/// Without tags, all named properties of the store (of the given property set, if any) are listed.
		/// </summary>
		public SCODE GetNamesFromIDs(ref SSPropTagArray lppPropTags, Guid lpPropSetGuid, out MMAPINAMEID[] lpppPropNames)
		{
			if (lppPropTags == null || lppPropTags.aulPropTag == null)
				lppPropTags = new SSPropTagArray(Enumerable.Range(0, Store.Names.Count)
					.Where(n => lpPropSetGuid == Guid.Empty || Store.Names[n].lpguid == lpPropSetGuid)
					.Select(n => (PropTag)((uint)(0x8000 + n) << 16)).ToArray());
			lpppPropNames = lppPropTags.aulPropTag.Select(t => Id((uint)t) - 0x8000 < Store.Names.Count ? Store.Names[(int)Id((uint)t) - 0x8000] : null).ToArray();
			return lpppPropNames.Contains(null) ? SCODE.MAPI_W_ERRORS_RETURNED : S_OK;
		}

		private static bool Same(MMAPINAMEID a, MMAPINAMEID b)
		{
			return a.lpguid == b.lpguid && a.ulKind == b.ulKind
				&& (a.ulKind == 0 ? a.Kind.lID == b.Kind.lID : string.Equals(a.Kind.lpwstrName, b.Kind.lpwstrName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Sets the named property (MNID_STRING) of this store, creating its ID when it is new.
		/// </summary>
		internal void SetNamed(Guid set, string name, object value)
		{
			SSPropTagArray tags;
			GetIDsFromNames(new[] { new MMAPINAMEID(set, 1, new KKIND(0, name)) }, MAPI_CREATE, out tags);
			Set((uint)tags.aulPropTag[0] | PT_UNICODE, value);
		}
	}

	/// <summary>
	/// A folder or an address book container.
	/// </summary>
	public abstract class Container : MapiProp
	{
		internal Container(Store store) : base(store)
		{
		}

		public abstract SCODE GetContentsTable(uint ulFlags, out Table lppTable);

		public abstract SCODE GetHierarchyTable(uint ulFlags, out Table lppTable);

		public abstract SCODE OpenEntry(byte[] lpEntryID, out uint lpulObjType, out object lppUnk);
	}

	/// <summary>
	/// A property opened as a stream (handed out as an IStream through StreamWrap): it reads the value
	/// and, when opened for writing, stores it back on Commit or Flush. Strings are UTF-16 (PT_UNICODE)
	/// or UTF-8 (PT_STRING8).
	/// </summary>
	public class PropStream : MemoryStream
	{
		private readonly MapiProp _Owner;
		private readonly uint _Tag;
		private readonly bool _Writable;

		internal PropStream(MapiProp owner, uint tag, object value, bool writable)
		{
			_Owner = owner;
			_Tag = tag;
			_Writable = writable;
			byte[] data = value as byte[] ?? (value is string ? Encoding(tag).GetBytes((string)value) : new byte[0]);
			base.Write(data, 0, data.Length);
			Position = 0;
		}

		private static Encoding Encoding(uint tag)
		{
			return Type(tag) == PT_UNICODE ? System.Text.Encoding.Unicode : System.Text.Encoding.UTF8;
		}

		public override void Flush()
		{
			if (_Writable)
				_Owner.Set(_Tag, Type(_Tag) == PT_UNICODE || Type(_Tag) == PT_STRING8 ? (object)Encoding(_Tag).GetString(ToArray()) : ToArray());
		}
	}
}
