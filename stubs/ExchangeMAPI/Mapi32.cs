// Stand-in for mapi32.dll and the Exchange server behind it (neither exists on this machine): the
// MAPI subsystem calls that Vision.MAPI.Wrap made natively. Objects are handed out as
// "pointers" that are GCHandles: a reference is a handle, AddRef allocates another, Release frees it.
// The mailboxes come from the folder named by the EXCHANGE_MAPI_SEED setting (see Server).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.MAPI.Wrap.Common;

namespace ExchangeMAPI
{
	public static class Mapi32
	{
		public const SCODE S_OK = 0;
		/// <summary>The setting, an environment variable or appSettings key, naming the seed folder.</summary>
		public const string SeedSetting = "EXCHANGE_MAPI_SEED";
		private const string ProfileRoot = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles\";
		private const int E_NOINTERFACE = unchecked((int)0x80004002);

		private static int _Initialized;
		private static Server _Server;

		/// <summary>
		/// While set, every call that reaches the server fails with MAPI_E_NETWORK_ERROR, as in an outage.
		/// </summary>
		public static bool NetworkDown;

		/// <summary>
		/// The server seeded from the folder the setting names now; it is loaded again only when the
		/// setting names another folder.
		/// </summary>
		public static Server Server
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable(SeedSetting) ?? ConfigurationManager.AppSettings[SeedSetting];
				lock (Interfaces)
				{
					if (_Server == null || _Server.SeedFolder != folder)
						_Server = new Server(folder);
					return _Server;
				}
			}
		}

		private static readonly Dictionary<Guid, Type> Interfaces = new Dictionary<Guid, Type>
		{
			{ Identifiers.IID_IMAPISession, typeof(Session) }, { Identifiers.IID_IMsgStore, typeof(Store) },
			{ Identifiers.IID_IExchangeManageStore, typeof(Store) }, { Identifiers.IID_IMAPIProp, typeof(MapiProp) },
			{ Identifiers.IID_IMAPIContainer, typeof(Container) }, { Identifiers.IID_IMAPIFolder, typeof(Folder) },
			{ Identifiers.IID_IMessage, typeof(Message) }, { Identifiers.IID_IAttachment, typeof(Attachment) },
			{ Identifiers.IID_IMAPITable, typeof(Table) }, { Identifiers.IID_IAddrBook, typeof(AddressBook) },
			{ Identifiers.IID_IABContainer, typeof(Container) }, { Identifiers.IID_IExchangeExportChanges, typeof(Exporter) }
		};

		public static SCODE MAPIInitialize(uint ulVersion, uint ulFlags)
		{
			Interlocked.Increment(ref _Initialized);
			return S_OK;
		}

		public static void MAPIUninitialize()
		{
			Interlocked.Decrement(ref _Initialized);
		}

		/// <summary>
		/// A profile named like a seeded mailbox logs on to that mailbox; any other profile must exist in
		/// the registry (Vision.Exchange.Archiving writes them there) and opens mailboxes by their store entry ID.
		/// </summary>
		public static SCODE MAPILogonEx(uint ulUIParam, string lpszProfileName, string lpszPassword, uint flFlags, out Session lppSession)
		{
			lppSession = null;
			if (_Initialized <= 0)
				return SCODE.MAPI_E_NOT_INITIALIZED;
			if (NetworkDown)
				return SCODE.MAPI_E_NETWORK_ERROR;
			Server server = Server;
			Store own = server.Mailbox(lpszProfileName);
			if (own == null)
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfileRoot + lpszProfileName))
					if (key == null)
						return SCODE.MAPI_E_LOGON_FAILED;
			lppSession = new Session(server, lpszProfileName, own);
			return S_OK;
		}

		public static SCODE DeleteProfile(string lpszProfileName, uint ulFlags)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfileRoot + lpszProfileName))
				if (key == null)
					return SCODE.MAPI_E_NOT_FOUND;
			Registry.CurrentUser.DeleteSubKeyTree(ProfileRoot + lpszProfileName);
			return S_OK;
		}

		/// <summary>
		/// Gives a new reference (handle) to the object behind pUnk when it has the interface iid.
		/// </summary>
		public static int QueryInterface(IntPtr pUnk, ref Guid iid, out IntPtr ppv)
		{
			object target = GCHandle.FromIntPtr(pUnk).Target;
			Type type;
			ppv = IntPtr.Zero;
			if (target == null || (Interfaces.TryGetValue(iid, out type) && !type.IsInstanceOfType(target)))
				return E_NOINTERFACE;
			ppv = AddRef(pUnk);
			return 0;
		}

		public static IntPtr AddRef(IntPtr pUnk)
		{
			return Pointer(GCHandle.FromIntPtr(pUnk).Target);
		}

		public static void Release(IntPtr pUnk)
		{
			GCHandle.FromIntPtr(pUnk).Free();
		}

		public static IntPtr Pointer(object obj)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(obj));
		}

		public static MMAPIERROR GetLastError(uint hResult)
		{
			return new MMAPIERROR { Error = ((SCODE)hResult).ToString(), Component = "Exchange stand-in", LowLevelError = (SCODE)hResult };
		}

		internal static SCODE Check()
		{
			return NetworkDown ? SCODE.MAPI_E_NETWORK_ERROR : S_OK;
		}
	}
}
