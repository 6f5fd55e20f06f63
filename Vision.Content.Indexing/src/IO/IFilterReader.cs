/*
 * Presents the text of a file as a TextReader by pulling it chunk by chunk from the IFilter that
 * IFilterCache creates. Initialize must be called before reading. Until it succeeds, every read
 * returns nothing. Each read goes through Extract, which moves to the next text chunk when needed,
 * copies the text out and remembers whether the current chunk may hold more. A deadline fixed at
 * construction stops reading once passed. PrefferedApartmentState reads the filter's registered
 * threading model, so a caller can choose the apartment of the thread that uses the filter.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.COM;
using Microsoft.Win32;

namespace Vision.Content.Indexing.IO
{
	public class IFilterReader : TextReader, IDisposable
	{
		private IFilter _Filter;

		private FileInfo _RealPath;
		/// <summary>
		/// The name used to pick the filter by extension. _RealPath is the file the filter actually
		/// loads.
		/// </summary>
		private FileInfo _Alias;
		/// <summary>
		/// True when the next read must first advance to a new text chunk.
		/// </summary>
		private bool _RefreshChunk = true;
		private IFilterReturnCodes _LastInitializeStatus;
		private DateTime _TimeOut;
		private bool _TimedOut = false;

		public FileInfo Alias
		{
			get { return _Alias; }
			set { _Alias = value; }
		}


		public IFilterReturnCodes LastInitializeStatus {
			get { return _LastInitializeStatus; }
		}

		public bool TimedOut {
			get { return _TimedOut; }
			set { _TimedOut = value; }
		}

		public IFilterReader(FileInfo realPath, FileInfo alias, TimeSpan timeOut)
		{
			_Alias = alias;
			_RealPath = realPath;

			// The deadline is absolute and counts from construction, so time before Initialize
			// uses it up too.
			_TimeOut = DateTime.Now.Add(timeOut);
		}

		/// <summary>
		/// Releases the COM filter if the reader was never disposed.
		/// </summary>
		~IFilterReader()
		{
			this.Dispose();
		}

		public IFilterReturnCodes Initialize()
		{
			IFilterReturnCodes ret = IFilterCache.Instance.Init (Alias, out _Filter);
			// BAD_FORMAT means no filter is registered for the alias's extension, so the real file
			// name gets a second try.
			if (ret == IFilterReturnCodes.IFILTER_INIT_BAD_FORMAT) {
				ret = IFilterCache.Instance.Init (_RealPath, out _Filter);
			}

			if (ret == IFilterReturnCodes.IFILTER_INIT_NONE) {
				IPersistFile file = (IPersistFile) _Filter;
				// The real file is loaded even when the filter was chosen by the alias name.
				file.Load (_RealPath.FullName, 0);
				ret = this.InitalizeFilter();
			}

			_LastInitializeStatus = ret;
			return ret;
		}

		private IFilterReturnCodes InitalizeFilter()
		{
			IFILTER_FLAGS flags = 0;
			IFILTER_INIT initializationFlag = IFILTER_INIT.IFILTER_INIT_CANON_PARAGRAPHS |
																IFILTER_INIT.IFILTER_INIT_HARD_LINE_BREAKS |
																IFILTER_INIT.IFILTER_INIT_CANON_HYPHENS |
																IFILTER_INIT.IFILTER_INIT_CANON_SPACES |
																IFILTER_INIT.IFILTER_INIT_APPLY_INDEX_ATTRIBUTES |
																IFILTER_INIT.IFILTER_INIT_APPLY_OTHER_ATTRIBUTES |
																IFILTER_INIT.IFILTER_INIT_SEARCH_LINKS |
																IFILTER_INIT.IFILTER_INIT_APPLY_CRAWL_ATTRIBUTES |
																IFILTER_INIT.IFILTER_INIT_FILTER_OWNED_VALUE_OK;

			// No attributes are requested, and the returned flags are not used.
			return _Filter.Init (initializationFlag, 0, null, out flags);
		}
		public override int Read(char[] buffer, int index, int count)
		{
			return Extract (buffer, index, count, 0);
		}

		public override int Read()
		{
			char [] one = new char [1];
			// Returns -1 when nothing could be extracted: end of text, timeout, too many empty
			// chunks, or no filter.
			return Extract (one, 0, 1, 0) > 0 ? one [0] : -1;
		}

		public override int ReadBlock(char[] buffer, int index, int count)
		{
			// Returns whatever a single Extract yields, which can be fewer characters than count
			// before the end.
			return Extract (buffer, index, count, 0);
		}

		/// <summary>
		/// Calls GetChunk until a chunk flagged CHUNK_TEXT arrives or GetChunk returns any code
		/// other than IFILTER_INIT_NONE. That code, such as the end of chunks, is passed back, and
		/// Extract then returns 0.
		/// </summary>
		private IFilterReturnCodes RefreshChunkNow()
		{
			STAT_CHUNK chunk = new STAT_CHUNK();
			IFilterReturnCodes ret = IFilterReturnCodes.IFILTER_INIT_NONE;

			while (ret == IFilterReturnCodes.IFILTER_INIT_NONE) {
				if (chunk.flags == CHUNKSTATE.CHUNK_TEXT) {
					break;
				}

				ret = _Filter.GetChunk (out chunk);
			}

			return ret;
		}

		private int Extract(char[] buffer, int index, int count, int runNumber)
		{
			int ret = 0;

			if (DateTime.Now > _TimeOut) {
				// Once set, every later read returns 0 unless the TimedOut setter clears it.
				this._TimedOut = true;
			}

			if (this._TimedOut == false && _Filter != null) {
				char [] mBuffer = new char [count];

				IFilterReturnCodes result = IFilterReturnCodes.IFILTER_INIT_NONE;
				if (this._RefreshChunk == true) {
					result = this.RefreshChunkNow ();
				}

				if (result == IFilterReturnCodes.IFILTER_INIT_NONE) {
					// len goes in as the capacity and comes back as the number of characters
					// written.
					uint len = Convert.ToUInt32 (count);
					IFilterReturnCodes textResult = _Filter.GetText (ref len, mBuffer);

					if (len > 0) {
						// FILTER_E_NO_MORE_TEXT still carries the last text of a chunk. Its
						// characters are kept, and the next read fetches a new chunk.
						if (textResult == IFilterReturnCodes.IFILTER_INIT_NONE ||
							textResult == IFilterReturnCodes.FILTER_E_NO_MORE_TEXT) {
	
						    	ret = Convert.ToInt32 (len);
						    	Array.Copy (mBuffer, 0, buffer, index, Convert.ToInt32 (len));
	
							    if (textResult == IFilterReturnCodes.IFILTER_INIT_NONE) {
								    this._RefreshChunk = false;
						    	} else {
				    				this._RefreshChunk = true;
						    	}
							    
					    		return ret;
    						}
					}
    				
				    // No usable text came back, so the read retries on a fresh chunk. Each retry
				    // raises runNumber by one, and after 1000 empty tries the read returns 0.
				    runNumber++;
    				    
				    if (runNumber < 1000) {
					    this._RefreshChunk = true;
					    ret = Extract (buffer, index, count, runNumber);
				    } else {
					    this._RefreshChunk = false;
					    ret = 0;
				    }
				}
			}

			return ret;
		}

		/// <summary>
		/// STA is the default. Only a registered model of "both" or "free" (compared in lower case)
		/// gives MTA; any other value, or no registered filter, keeps STA.
		/// </summary>
		public static ApartmentState PrefferedApartmentState (FileInfo name)
		{
			ApartmentState state = ApartmentState.STA;
			
			Guid inprocServerGuid = IFilterCache.Instance.FindPersistentInprocServer32 (name);
			if (inprocServerGuid.Equals (Guid.Empty) == false) {
				switch (IFilterReader.ThreadingModel (inprocServerGuid).ToLower()) {
					case "both": 
					case "free":
						state = ApartmentState.MTA;
					break;

					case "appartment":
						state = ApartmentState.STA;
					break;
				}
			}

			return state;
		}

		/// <summary>
		/// Returns the InprocServer32 ThreadingModel value, or an empty string when the key or
		/// value is missing.
		/// </summary>
		private static string ThreadingModel (Guid inprocServerGuid)
		{
			string threadingModel = "";

			string key = string.Format ("SOFTWARE\\Classes\\CLSID\\{0}\\InprocServer32", inprocServerGuid.ToString ("B"));
			using (RegistryKey localMachineRegistry = Registry.LocalMachine.OpenSubKey(key)) {
				if (localMachineRegistry != null) {
					if (localMachineRegistry.GetValue("ThreadingModel") != null) {
						threadingModel = localMachineRegistry.GetValue("ThreadingModel").ToString ();
					}
					localMachineRegistry.Close ();
				}
			}

			return threadingModel;
		}

		/// <summary>
		/// Releases the COM filter once and sets it to null, after which reads return 0. Errors
		/// from the release are ignored.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			lock (this) {
				if (_Filter != null) {
					try {
						Marshal.ReleaseComObject (_Filter);
					} catch {
					}

					_Filter = null;
				}

				GC.SuppressFinalize (this);
			}

			base.Dispose (disposing);
		}
	}
}
