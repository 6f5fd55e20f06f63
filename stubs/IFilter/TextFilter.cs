// Stand-in for the Windows IFilter document filters (not on this machine): plain text and HTML only.
// Installing them is a step of setting up the machine, as Windows has its filters installed: the
// command `mono bin/IFilter/IFilter.exe` records them in the registry as a .NET filter is recorded
// (persistent handler, filter class, InprocServer32 Class/Assembly/CodeBase), so that every program
// that indexes (Vision.Content.Indexing's IFilterReader) finds, loads and reads them through the same
// IFilter and IPersistFile interfaces.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Vision.Common.COM;

namespace Filters
{
	[ComVisible(true)]
	[Guid("5A1C7E2B-3F4D-4B8E-9C61-0D2E8F7A1B01")]
	public class TextFilter : IFilter, IPersistFile
	{
		private string _File;
		private string _Text;
		private int _Position;
		private bool _Chunked;

		protected virtual string ToText(string content)
		{
			return content;
		}

		public void Load(string pszFileName, int dwMode)
		{
			_File = pszFileName;
			_Text = ToText(File.ReadAllText(pszFileName));
		}

		public IFilterReturnCodes Init(IFILTER_INIT grfFlags, int cAttributes, FULLPROPSPEC[] aAttributes, out IFILTER_FLAGS pdwFlags)
		{
			pdwFlags = 0;
			return _Text == null ? IFilterReturnCodes.FILTER_E_ACCESS : IFilterReturnCodes.S_OK;
		}

		/// <summary>
		/// The whole text is one chunk.
		/// </summary>
		public IFilterReturnCodes GetChunk(out STAT_CHUNK pStat)
		{
			pStat = new STAT_CHUNK();
			if (_Chunked)
				return IFilterReturnCodes.FILTER_E_END_OF_CHUNKS;

			_Chunked = true;
			pStat.idChunk = 1;
			pStat.flags = CHUNKSTATE.CHUNK_TEXT;
			pStat.breakType = CHUNK_BREAKTYPE.CHUNK_EOS;
			return IFilterReturnCodes.S_OK;
		}

		public IFilterReturnCodes GetText(ref uint pcwcBuffer, char[] awcBuffer)
		{
			int count = Math.Min((int)pcwcBuffer, _Text.Length - _Position);
			_Text.CopyTo(_Position, awcBuffer, 0, count);
			_Position += count;
			pcwcBuffer = (uint)count;
			return count == 0 ? IFilterReturnCodes.FILTER_E_NO_MORE_TEXT : IFilterReturnCodes.S_OK;
		}

		public void GetClassID(out Guid pClassID)
		{
			pClassID = GetType().GUID;
		}

		public void GetCurFile(out string ppszFileName)
		{
			ppszFileName = _File;
		}

		public int IsDirty()
		{
			return 1;
		}

		public void Save(string pszFileName, bool fRemember)
		{
		}

		public void SaveCompleted(string pszFileName)
		{
		}

		/// <summary>
		/// Makes each filter the persistent handler of its extensions, with itself as the registered
		/// filter class.
		/// </summary>
		public static void Main()
		{
			Register(typeof(TextFilter), ".txt");
			Register(typeof(HtmlFilter), ".htm", ".html");
		}

		private static void Register(Type filter, params string[] extensions)
		{
			string clsid = filter.GUID.ToString("B");
			foreach (string extension in extensions)
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Classes\" + extension + @"\PersistentHandler"))
					key.SetValue("", clsid);

			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Classes\CLSID\" + clsid + @"\PersistentAddinsRegistered\" + typeof(IFilter).GUID.ToString("B")))
				key.SetValue("", clsid);

			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Classes\CLSID\" + clsid + @"\InprocServer32"))
			{
				key.SetValue("", "mscoree.dll");
				key.SetValue("Class", filter.FullName);
				key.SetValue("Assembly", filter.Assembly.FullName);
				key.SetValue("CodeBase", new Uri(filter.Assembly.Location).AbsoluteUri);
				key.SetValue("ThreadingModel", "Both");
			}
		}
	}

	/// <summary>
	/// The text of an HTML page: scripts, styles and tags dropped, entities decoded.
	/// </summary>
	[ComVisible(true)]
	[Guid("5A1C7E2B-3F4D-4B8E-9C61-0D2E8F7A1B02")]
	public class HtmlFilter : TextFilter
	{
		protected override string ToText(string content)
		{
			content = Regex.Replace(content, @"<(script|style)\b.*?</\1\s*>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			return WebUtility.HtmlDecode(Regex.Replace(content, "<[^>]*>", " "));
		}
	}
}
