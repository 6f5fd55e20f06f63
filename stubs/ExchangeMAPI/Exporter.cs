// Stand-in for Exchange and mapi32 (neither exists on this machine): the incremental change exporter
// (IExchangeExportChanges) of a folder's contents or sub-folders. It compares the source and change
// keys with those of the last synchronisation, kept in the caller's state stream, and reports the
// differences to the importer (collector) given to Config.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using static ExchangeMAPI.Tags;
using IStream = Vision.Common.COM.IStream;

namespace ExchangeMAPI
{
	public class Exporter
	{
		private const uint SYNC_NEW_MESSAGE = 0x800, SYNC_CATCHUP = 0x400;
		private const SCODE SYNC_E_IGNORE = (SCODE)0x80040801;
		private static readonly uint[] MessageChange = { PR_SOURCE_KEY, PR_LAST_MODIFICATION_TIME, PR_CHANGE_KEY, PR_ENTRYID, PR_MESSAGE_SIZE };
		private static readonly uint[] FolderChange = { PR_PARENT_SOURCE_KEY, PR_SOURCE_KEY, PR_CHANGE_KEY, PR_DISPLAY_NAME_W,
			PR_FOLDER_TYPE, PR_CONTAINER_CLASS_W, PR_ENTRYID, PR_PARENT_ENTRYID, PR_LAST_MODIFICATION_TIME };

		private readonly Folder _Folder;
		private readonly bool _Contents;
		private uint _Flags;
		private object _Collector;
		/// <summary>Change keys by source key (base64) as of the last synchronisation.</summary>
		private Dictionary<string, byte[]> _State = new Dictionary<string, byte[]>();

		internal Exporter(Folder folder, bool contents)
		{
			_Folder = folder;
			_Contents = contents;
		}

		public SCODE Config(IStream lpStream, uint ulFlags, object lpCollector)
		{
			STATSTG stat;
			ulong position;
			uint read;
			_Flags = ulFlags;
			_Collector = lpCollector;
			_State.Clear();
			lpStream.Stat(out stat, 1);
			byte[] data = new byte[stat.cbSize];
			lpStream.Seek(0, 0, out position);
			lpStream.Read(data, (uint)data.Length, out read);
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			for (int n = data.Length == 0 ? 0 : reader.ReadInt32(); n > 0; n--)
				_State[reader.ReadString()] = Convert.FromBase64String(reader.ReadString());
			return Mapi32.S_OK;
		}

		/// <summary>
		/// Reports every change in one step: new and changed messages or folders, then deletions
		/// (SYNC_CATCHUP only takes the current keys). A failing importer ends it before the state moves.
		/// </summary>
		public SCODE Synchronize(out uint pulSteps, out uint pulProgress)
		{
			pulSteps = pulProgress = 0;
			SCODE sc = Mapi32.Check();
			MapiProp[] items = _Contents ? _Folder.Messages.ToArray() : _Folder.Tree().Skip(1).ToArray();
			Dictionary<string, byte[]> now = items.ToDictionary(i => Convert.ToBase64String((byte[])i[PR_SOURCE_KEY]), i => (byte[])i[PR_CHANGE_KEY]);
			MapiProp[] changed = items.Where(i => !_State.ContainsKey(Convert.ToBase64String((byte[])i[PR_SOURCE_KEY]))
				|| !MapiProp.Same(_State[Convert.ToBase64String((byte[])i[PR_SOURCE_KEY])], (byte[])i[PR_CHANGE_KEY])).ToArray();
			EENTRYLIST deleted = new EENTRYLIST { lpbin = _State.Keys.Where(k => !now.ContainsKey(k)).Select(k => new SSBinary(Convert.FromBase64String(k))).ToArray() };
			deleted.cValues = (uint)deleted.lpbin.Length;
			for (int i = 0; i < changed.Length && sc == Mapi32.S_OK && (_Flags & SYNC_CATCHUP) == 0; i++)
			{
				sc = _Contents ? Import((Message)changed[i]) : ((IIExchangeImportHierarchyChanges)_Collector).ImportFolderChange((uint)FolderChange.Length, changed[i].Row(FolderChange));
				if (sc == SYNC_E_IGNORE)
					sc = Mapi32.S_OK;
			}
			if (sc == Mapi32.S_OK && deleted.cValues > 0 && (_Flags & SYNC_CATCHUP) == 0)
				sc = _Contents ? ((IIExchangeImportContentsChanges)_Collector).ImportMessageDeletion(0, deleted)
					: ((IIExchangeImportHierarchyChanges)_Collector).ImportFolderDeletion(0, deleted);
			if (sc != Mapi32.S_OK)
				return sc;
			_State = now;
			pulSteps = pulProgress = (uint)changed.Length + deleted.cValues;
			return sc;
		}

		/// <summary>
		/// A message that the importer hands back gets the properties of the changed one and is saved.
		/// </summary>
		private SCODE Import(Message message)
		{
			IIMessage copy = null;
			bool known = _State.ContainsKey(Convert.ToBase64String((byte[])message[PR_SOURCE_KEY]));
			SCODE sc = ((IIExchangeImportContentsChanges)_Collector).ImportMessageChange((uint)MessageChange.Length, message.Row(MessageChange), known ? 0 : SYNC_NEW_MESSAGE, ref copy);
			if (sc == Mapi32.S_OK && copy != null)
				using (copy)
				{
					SSPropProblemArray problems = null;
					copy.SetProps(message.Row(message.Props.Keys.ToArray()).Where(v => Type((uint)v.ulPropTag) != PT_ERROR && Type((uint)v.ulPropTag) != PT_OBJECT).ToArray(), ref problems);
					sc = copy.SaveChanges(0);
				}
			return sc;
		}

		public SCODE UpdateState(IStream lpStream)
		{
			ulong position;
			uint written;
			MemoryStream data = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(data);
			writer.Write(_State.Count);
			foreach (KeyValuePair<string, byte[]> key in _State)
			{
				writer.Write(key.Key);
				writer.Write(Convert.ToBase64String(key.Value));
			}
			lpStream.SetSize(0);
			lpStream.Seek(0, 0, out position);
			lpStream.Write(data.ToArray(), (uint)data.Length, out written);
			return Mapi32.S_OK;
		}
	}
}
