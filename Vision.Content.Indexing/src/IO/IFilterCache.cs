/*
 * Finds and creates the Windows IFilter that the registry assigns to a file's extension.
 * FindPersistentInprocServer32 resolves the extension to a persistent handler CLSID. It reads the
 * extension's own PersistentHandler key first, or else the extension's class name, that class's
 * CLSID and that CLSID's PersistentHandler. It then reads the CLSID registered under the handler's
 * PersistentAddinsRegistered key. Init creates an object of that CLSID. Every lookup reads
 * HKEY_LOCAL_MACHINE\SOFTWARE\Classes and yields Guid.Empty when a key is missing or its value is
 * not a GUID. One shared instance is created lazily, and the same static lock serializes Init.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.COM;

namespace Vision.Content.Indexing.IO
{
	internal class IFilterCache
	{
		private static object LockCheck = new object();
		private static IFilterCache _Instance = null;

		public static IFilterCache Instance {
			get {
				// Creation happens under the lock, so concurrent first calls still get the same
				// instance.
				lock (LockCheck) {
					if (_Instance == null) {
                        _Instance = new IFilterCache ();
					}

					return _Instance;
				}
			}
		}

		private IFilterCache()
		{
		}

		/// <summary>
		/// Returns IFILTER_INIT_NONE with filter set when creation succeeds. Returns
		/// IFILTER_INIT_BAD_FORMAT with filter null when no handler is registered for the
		/// extension; IFilterReader then retries with another path. Any exception while finding the
		/// type, creating it or casting it gives IFILTER_INIT_APARTMENT_FAILED with filter still
		/// null.
		/// </summary>
		public IFilterReturnCodes Init(FileInfo file, out IFilter filter)
		{
			IFilterReturnCodes ret = IFilterReturnCodes.IFILTER_INIT_NONE;
			filter = null;

			lock (LockCheck) {
				Guid guid = FindPersistentInprocServer32 (file);
				if (guid == Guid.Empty) {
					ret = IFilterReturnCodes.IFILTER_INIT_BAD_FORMAT;
				} else {
					try {
                        // A managed filter described under InprocServer32 wins; otherwise the COM
                        // type for the CLSID is used.
                        Type t = ManagedServerType (guid) ?? Type.GetTypeFromCLSID (guid);
                        filter = (IFilter)Activator.CreateInstance (t);
					} catch {
						ret = IFilterReturnCodes.IFILTER_INIT_APARTMENT_FAILED;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Reads the default value of the extension key, a class name, then the default value of
		/// that class's CLSID subkey. A missing key, an empty name or an unparsable CLSID leaves
		/// Guid.Empty.
		/// </summary>
		private static Guid FindCLSIDForFileDescription(FileInfo name)
		{
			Guid clsid = Guid.Empty;

				// get the HKEY_CLASSES_ROOT\.<extension> key
			using (RegistryKey local = Registry.LocalMachine) {
				// FileInfo.Extension includes the leading dot, which matches the registry key
				// names for extensions.
				using (RegistryKey curKey = local.OpenSubKey(@"SOFTWARE\Classes\" + name.Extension)) {

					if (curKey != null) {
						string val = (string)curKey.GetValue("");
						if (val != null && val != "") {
							using (RegistryKey localMachineRegistry = local.OpenSubKey(@"SOFTWARE\Classes\" + val + @"\CLSID")) {
								if (localMachineRegistry != null) {
									try {
										// The swallowed exception covers a missing or malformed
										// value, so the result stays Guid.Empty.
										clsid = new Guid((string)localMachineRegistry.GetValue(""));
									} catch {	
										
									}
									localMachineRegistry.Close();
								}
							}
						}
						curKey.Close();
					}
				}

				local.Close();
			}

			return clsid;
		}

		/// <summary>
		/// First step of the lookup: the handler CLSID registered directly on the extension.
		/// </summary>
		public Guid FindPersistentHandlerCLSID (FileInfo name)
		{
			Guid clsid = Guid.Empty;

			using (RegistryKey curKey = Registry.LocalMachine.OpenSubKey (@"SOFTWARE\Classes\" + name.Extension + @"\PersistentHandler")) {
				if (curKey != null) {
					object val = curKey.GetValue("");
					try	{
						// A missing value gives a null string, which makes the Guid constructor
						// throw; the catch turns that into Guid.Empty.
						clsid = new Guid (((string)val));
					} catch {
					}

					curKey.Close();
				}
			}

			return clsid;
		}

		/// <summary>
		/// Second route: the PersistentHandler of the CLSID found through the extension's class
		/// name. The "B" format gives the braced form used in registry key names.
		/// </summary>
		private Guid FindPersistentHandlerCLSID (Guid clsid)
		{
			Guid ret = Guid.Empty;

			string key = string.Format ("SOFTWARE\\Classes\\CLSID\\{0}\\PersistentHandler", clsid.ToString ("B"));
			using (RegistryKey curKey = Registry.LocalMachine.OpenSubKey (key)) {
				if (curKey != null) {
					object val = curKey.GetValue (string.Empty);
					try {
						ret = new Guid (((string)val));
					} catch {
					}

					curKey.Close ();
				}
			}

			return ret;
		}

		/// <summary>
		/// Reads the CLSID registered for the handler under a fixed GUID subkey of
		/// PersistentAddinsRegistered; that CLSID is what Init creates.
		/// </summary>
		private Guid FindPersistentHandlerRegistration(Guid clsid)
		{
			Guid ret = Guid.Empty;

			string key = string.Format ("SOFTWARE\\Classes\\CLSID\\{0}\\PersistentAddinsRegistered\\{1}", clsid.ToString("B"), "{89BCB740-6119-101A-BCB7-00DD010655AF}");
			using (RegistryKey curKey = Registry.LocalMachine.OpenSubKey (key)) {
				if (curKey != null) {
					object val = curKey.GetValue ("");
					try	{
						ret = new Guid (((string)val));
					} catch {
					}

					curKey.Close();
				}
			}

			return ret;
		}

		/// <summary>
		/// The handler comes from the extension first. The class-name route is tried only when that
		/// yields Guid.Empty. The final registration read happens only once a handler CLSID is
		/// known.
		/// </summary>
		public Guid FindPersistentInprocServer32 (FileInfo name)
		{
			Guid ret = Guid.Empty;
			
			Guid clsid = this.FindPersistentHandlerCLSID (name);

			if (clsid.Equals (Guid.Empty)) {
				Guid key = FindCLSIDForFileDescription (name); 

				if (key.Equals (Guid.Empty) == false) {
					clsid = this.FindPersistentHandlerCLSID (key);
				}
			}

			if (clsid.Equals (Guid.Empty) == false) {
				ret = this.FindPersistentHandlerRegistration (clsid);
			}

			return ret;
		}

		/// <summary>
		/// A filter written in .NET is registered with its class and assembly under InprocServer32,
		/// and is created from them, its assembly loaded from its CodeBase when it is not found by
		/// name. Null for any other filter, which COM creates.
		/// </summary>
		private static Type ManagedServerType (Guid clsid)
		{
			string key = string.Format ("SOFTWARE\\Classes\\CLSID\\{0}\\InprocServer32", clsid.ToString ("B"));
			using (RegistryKey curKey = Registry.LocalMachine.OpenSubKey (key)) {
				if (curKey == null || curKey.GetValue ("Class") == null) {
					return null;
				}

				object codeBase = curKey.GetValue ("CodeBase");
				// throwOnError is true only when no CodeBase is registered, so an unresolved type
				// then throws and Init reports it. With a CodeBase, a miss returns null and the
				// type is loaded from the assembly at the CodeBase URI's local path, again
				// throwing if absent.
				return Type.GetType (curKey.GetValue ("Class") + ", " + curKey.GetValue ("Assembly"), codeBase == null)
					?? Assembly.LoadFrom (new Uri ((string)codeBase).LocalPath).GetType ((string)curKey.GetValue ("Class"), true);
			}
		}

		/// <summary>
		/// Returns the default value of the CLSID's InprocServer32 key, or an empty string when the
		/// key is missing.
		/// </summary>
		private string FindPersistentInprocServer32DLL (Guid inprocServerGuid)
		{
			string file = "";

			string key = string.Format ("SOFTWARE\\Classes\\CLSID\\{0}\\InprocServer32", inprocServerGuid.ToString ("B"));
			using (RegistryKey localMachineRegistry = Registry.LocalMachine.OpenSubKey(key)) {
				// extract the dll file from the path to the dll file
				if (localMachineRegistry != null) {
					file = localMachineRegistry.GetValue("").ToString();
					localMachineRegistry.Close ();
				}
			}

			return file;
		}
	}
}
