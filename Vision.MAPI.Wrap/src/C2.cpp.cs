/*
 * Holds the module's shared startup and teardown state as static fields. FixedAddressValueType
 * keeps each field at one address, so native code may hold pointers to it.
 */
using System;
using System.Net.Security;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal unsafe partial class Module1 {
	[FixedAddressValueType()]
	internal static b.Progress.State initProgress1;

	[FixedAddressValueType()]
	internal static bool initializedFlag;

	[FixedAddressValueType()]
	internal static b.Progress.State initProgress4;

	[FixedAddressValueType()]
	internal static b.Progress.State initProgress2;

	[FixedAddressValueType()]
	internal static int unloadHandled;

	[FixedAddressValueType()]
	internal static int unloadEnabled;

	[FixedAddressValueType()]
	internal static b.Progress.State initProgress3;

	/// <summary>
	/// These are the begin and end pointers and the capacity of the per-domain exit list that
	/// _initatexit_app_domain fills. Begin equal to end means the list is empty.
	/// </summary>
	[FixedAddressValueType()]
	internal static ulong __exit_list_size_app_domain;

	[FixedAddressValueType()]
	internal static delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType()]
	internal static delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType()]
	internal static int rootReferenceCount;

	[FixedAddressValueType()]
	internal static void* rootHandle;
}
