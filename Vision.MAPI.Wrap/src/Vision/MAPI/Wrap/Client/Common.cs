/*
 * Wraps native MAPI COM interface pointers in managed classes that implement the Common.II*
 * interfaces, with CCUnknown as the base that holds a raw IUnknown pointer. Most wrappers have an
 * IntPtr conversion that calls QueryInterface with that wrapper's own IID, so the new object holds
 * its own reference, and a failed query surfaces as InvalidCastException. The implemented members
 * do not call through the native pointer: they cast the inherited Target to a managed object such
 * as Table, MapiProp, Container, Folder, Message, Store, Session or Exporter, forward the call,
 * and pass any returned object through Wrap so callers get wrapper interfaces back. Many other
 * members throw NotSupportedException, and the Exchange extension callback reports success with
 * zeroed outputs. Initialization and Profiles expose static MAPI initialize, logon, uninitialize
 * and profile-deletion entry points, and logon returns its session through the same Wrap path.
 */
namespace Vision.MAPI.Wrap.Client
{
    using System;
    using ExchangeMAPI;
    using Vision.Common.Enums;
    using Vision.MAPI.Wrap.Common;
    
    
    /// <summary>
    /// Carries only a message string, which goes straight to System.Exception; it adds no fields or
    /// behaviour of its own.
    /// </summary>
    public class CCNotDisposedException : System.Exception
    {
        public CCNotDisposedException(string info) : 
                base(info)
        {
        }
    }
    public partial class CCUnknown : Common.IIUnknown, ICloneable
    {
        
        /// <summary>
        /// This is a static field, so the base class and every subclass that does not declare its
        /// own IID share it. It is never assigned in this code.
        /// </summary>
        public static System.Guid IID;

        /// <summary>
        /// The raw interface pointer behind this wrapper. The constructors store it without AddRef,
        /// while the COMPointer setter and FakeDispose overwrite it without Release. The IIUnknown
        /// overload of QueryInterface reads it directly from another wrapper.
        /// </summary>
        private unsafe IUnknown* unknownPtr;

        private int disposed;

        /// <summary>
        /// The getter returns the stored pointer without adding a reference, so the caller must not
        /// release it. The setter replaces the pointer without releasing the old one or adding a
        /// reference to the new one.
        /// </summary>
        public virtual unsafe System.IntPtr COMPointer
        {
            // After FakeDispose, or after the setter is given IntPtr.Zero, the stored pointer is
            // null and this getter returns IntPtr.Zero.
            get
            {
                return new System.IntPtr(unknownPtr);
            }
            set
            {
                // No QueryInterface happens here, so any interface pointer is accepted and
                // reinterpreted as IUnknown*. Passing IntPtr.Zero leaves the wrapper in the same
                // null state that FakeDispose produces.
                unknownPtr = ((IUnknown*)(value.ToPointer()));
            }
        }

        /// <summary>
        /// The unqualified IID here binds to CCUnknown's own static field. The derived wrappers
        /// that declare their own IID use that one in their conversions instead, because a static
        /// field declared in a subclass hides the base field.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIUnknown op_Explicit(System.IntPtr pointer)
        {
            Common.IIUnknown retval;
            // QueryInterface returns the requested interface with its own reference added,
            // so the new wrapper owns one reference that is separate from the caller's. A failed
            // query throws InvalidCastException and no wrapper is created.
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            // ToPointer turns the queried IntPtr back into void* for the constructor, which adopts
            // the single reference QueryInterface returned.
            retval = new CCUnknown(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// Calls the bool overload with false. Whatever that overload does with the flag decides
        /// what happens to the held reference.
        /// </summary>
        public virtual void Dispose()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Stores the pointer as given and does not AddRef, so the wrapper takes over a reference
        /// the caller already owns. A null pointer is accepted without error.
        /// </summary>
        public unsafe CCUnknown(void* pointer)
        {
            this.disposed = 0;
            unknownPtr = ((IUnknown*)(pointer));
        }

        /// <summary>
        /// Every IntPtr conversion in this code except the export-changes one goes through this
        /// overload. The iid is taken by ref so each wrapper's static field can be handed straight
        /// to Mapi32.QueryInterface's ref parameter, and the interface comes back through ppv.
        /// </summary>
        internal static System.IntPtr QueryInterface(ref System.Guid iid, System.IntPtr unk)
        {
            System.IntPtr func;
            int res;
            System.IntPtr ppv = System.IntPtr.Zero;
            try
            {
                // A zero HRESULT (S_OK) is the only result treated as success. Any other code,
                // including a failure like E_NOINTERFACE, becomes InvalidCastException, so callers
                // never see the raw HRESULT.
                res = Mapi32.QueryInterface(unk, ref iid, out ppv);
                // As a worked case, res = 0 returns ppv. res = 1 is S_FALSE, which COM counts as a
                // success code, but it still throws here because only exactly zero passes.
                if (res == 0)
                {
                    func = ppv;
                }
                else
                {
                    throw new System.InvalidCastException();
                }
            }
            catch (System.Exception e)
            {
                // The caught object is thrown again, so callers see the same exception type and
                // message raised inside the try. That is either an error from
                // Mapi32.QueryInterface or the InvalidCastException from the HRESULT check.
                throw e;
            }
            // This line is reached only when res was zero, so func is always the ppv returned by a
            // successful query.
            return func;
        }

        /// <summary>
        /// Queries an existing wrapper instead of a raw pointer. The other wrapper keeps its own
        /// reference unchanged, and the returned IntPtr carries the separate reference from the
        /// query.
        /// </summary>
        internal static unsafe System.IntPtr QueryInterface(ref System.Guid iid, Common.IIUnknown unk)
        {
            CCUnknown ccUnk = null;
            System.IntPtr func;
            int res;
            System.IntPtr ipUnk;
            System.IntPtr ppv = System.IntPtr.Zero;
            // This is a direct cast, so an IIUnknown implementation that does not derive from
            // CCUnknown throws InvalidCastException here, before any COM call is made.
            ccUnk = ((CCUnknown)(unk));
            // A null unk passes the cast as null. Reading its pointer inside the try then throws
            // NullReferenceException, which the catch passes on unchanged.
            try
            {
                // The raw pointer field is read from the other wrapper. If that wrapper has been
                // through FakeDispose, the pointer is null and Marshal.QueryInterface throws.
                ipUnk = new System.IntPtr(ccUnk.unknownPtr);
                // The same rule as the IntPtr overload applies: only a zero result yields a
                // pointer, and every other code becomes InvalidCastException.
                res = Mapi32.QueryInterface(ipUnk, ref iid, out ppv);
                if (res == 0)
                {
                    func = ppv;
                }
                else
                {
                    throw new System.InvalidCastException();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return func;
        }

        /// <summary>
        /// Drops the pointer without releasing it and suppresses finalization. Use this only when
        /// some other owner is responsible for the reference, because afterwards the wrapper holds
        /// no interface.
        /// </summary>
        internal unsafe void FakeDispose()
        {
            unknownPtr = null;
            // GC.SuppressFinalize takes the object off the finalization queue, so no finalizer
            // runs for this wrapper after its pointer is dropped.
            GC.SuppressFinalize(this);
        }
    }
    
    
    /// <summary>
    /// Wraps the advise-sink interface. It has no conversion, and notification delivery is not
    /// implemented.
    /// </summary>
    public class CCMAPIAdviseSink : CCUnknown, Common.IIMAPIAdviseSink
    {
        /// <summary>
        /// Declaring IID here hides CCUnknown.IID. Code in this class, and callers writing
        /// CCMAPIAdviseSink.IID, get the advise-sink identifier, while CCUnknown.IID itself is
        /// untouched.
        /// </summary>
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIAdviseSink;

        /// <summary>
        /// Like every wrapper constructor here, it forwards the pointer to CCUnknown, which adopts
        /// it without AddRef.
        /// </summary>
        internal unsafe CCMAPIAdviseSink(void* pointer) : 
                base(pointer)
        {
        }

        /// <summary>
        /// Every call throws NotSupportedException. nint is the C# alias for the native-sized
        /// integer, the same type as IntPtr.
        /// </summary>
        public int OnNotify(uint cNotif, nint lpNotifications) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Table wrapper. The column, count, seek, position, find, sort and row-query members forward
    /// to the managed Table held in Target, converting the BOOKMARK, DIRECTION and TBL enums to
    /// uint on the way.
    /// </summary>
    public class CCMAPITable : CCUnknown, Common.IIMAPITable
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPITable;

        internal unsafe CCMAPITable(void* pointer) :
                base(pointer)
        {
        }

        /// <summary>
        /// This is a real C# explicit operator, so (CCMAPITable)ptr compiles and returns the
        /// concrete class rather than an interface. A failed query throws InvalidCastException
        /// before any wrapper is created.
        /// </summary>
        public static unsafe explicit operator CCMAPITable(System.IntPtr pointer)
        {
            CCMAPITable retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPITable(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// The property casts Target again on every access and keeps no cached copy. If Target
        /// holds an object of an unrelated type, the cast throws InvalidCastException at the first
        /// forwarded call.
        /// </summary>
        internal Table Table => (Table)this.Target;

        /// <summary>
        /// The result is whatever LastError produces for hResult; ulFlags is not passed on.
        /// </summary>
        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError) => LastError(hResult, out lppMAPIError);
        public SCODE SetColumns(SSPropTagArray lpPropTagArray, uint ulFlags) => Table.SetColumns(lpPropTagArray, ulFlags);
        public SCODE QueryColumns(uint ulFlags, out SSPropTagArray lpPropTagArray) => Table.QueryColumns(ulFlags, out lpPropTagArray);
        public SCODE GetRowCount(uint ulFlags, out uint lpulCount) => Table.GetRowCount(ulFlags, out lpulCount);
        /// <summary>
        /// The BOOKMARK origin is converted to uint and the signed row count is passed unchanged.
        /// The number of rows actually moved comes back through lplRowsSought.
        /// </summary>
        public SCODE SeekRow(BOOKMARK bkOrigin, int lRowCount, out int lplRowsSought) => Table.SeekRow((uint)bkOrigin, lRowCount, out lplRowsSought);
        public SCODE QueryPosition(out uint lpulRow, out uint lpulNumerator, out uint lpulDenominator) => Table.QueryPosition(out lpulRow, out lpulNumerator, out lpulDenominator);
        /// <summary>
        /// Both enums are converted to uint. FindRow has no out parameter, so the SCODE is the only
        /// result.
        /// </summary>
        public SCODE FindRow(SSRestriction lpRestriction, BOOKMARK BkOrigin, DIRECTION ulFlags) => Table.FindRow(lpRestriction, (uint)BkOrigin, (uint)ulFlags);
        public SCODE SortTable(SSSortOrderSet lpSortCriteria, uint ulFlags) => Table.SortTable(lpSortCriteria, ulFlags);
        /// <summary>
        /// The row count stays signed, as in MAPI, where a negative count reads backwards from the
        /// current position. The TBL flags are converted to uint.
        /// </summary>
        public SCODE QueryRows(int lRowCount, TBL ulFlags, out SSRowSet lppRows) => Table.QueryRows(lRowCount, (uint)ulFlags, out lppRows);
        /// <summary>
        /// From Advise down to SetCollapseState, every member of this class throws
        /// NotSupportedException.
        /// </summary>
        public SCODE Advise(uint ulEventMask, IIMAPIAdviseSink lpAdviseSink, out uint lpulConnection) => throw new NotSupportedException();
        public SCODE Unadvise(uint ulConnection) => throw new NotSupportedException();
        public SCODE GetStatus(out uint lpulTableStatus, out uint lpulTableType) => throw new NotSupportedException();
        public SCODE SeekRowApprox(uint ulNumerator, uint ulDenominator) => throw new NotSupportedException();
        public SCODE Restrict(SSRestriction lpRestriction, uint ulFlags) => throw new NotSupportedException();
        public SCODE FreeBookmark(uint bkPosition) => throw new NotSupportedException();
        public SCODE QuerySortOrder(out SSSortOrderSet lppSortCriteria) => throw new NotSupportedException();
        public SCODE Abort() => throw new NotSupportedException();
        public SCODE ExpandRow(byte[] pbInstanceKey, int ulRowCount, uint ulFlags, out SSRowSet lppRows, out uint lpulMoreRows) => throw new NotSupportedException();
        public SCODE CollapseRow(byte[] pbInstanceKey, uint ulFlags, out uint lpulRowCount) => throw new NotSupportedException();
        public SCODE WaitForCompletion(uint ulFlags, uint ulTimeout, out uint lpulTableStatus) => throw new NotSupportedException();
        public SCODE GetCollapseState(uint ulFlags, uint cbInstanceKey, byte[] lpbInstanceKey, out uint lpcbCollapseState, out byte[] lppbCollapseState) => throw new NotSupportedException();
        public SCODE SetCollapseState(uint ulFlags, uint cbCollapseState, uint[] pbCollapseState, out uint lpbkLocation) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Property-object wrapper and base class for the container, address-book, attachment,
    /// mail-user, message, form-info, store and profile-section wrappers. Its implemented members
    /// forward to the MapiProp in Target.
    /// </summary>
    public class CCMAPIProp : CCUnknown, Common.IIMAPIProp
    {
        
        /// <summary>
        /// This hides CCUnknown.IID for CCMAPIProp, and also for derived classes that declare no
        /// IID of their own, such as CCMailUser and CCProfSect.
        /// </summary>
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIProp;

        internal unsafe CCMAPIProp(void* pointer) : 
                base(pointer)
        {
        }

        /// <summary>
        /// The return type is declared as the interface IIMAPIProp, so callers see the interface
        /// rather than the concrete CCMAPIProp.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPIProp op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPIProp retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPIProp(unk.ToPointer());
            return retval;
        }

        internal MapiProp Prop => (MapiProp)this.Target;

        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError) => LastError(hResult, out lppMAPIError);
        /// <summary>
        /// ulFlags goes through unchanged, so MapiProp.SaveChanges alone decides what the flags
        /// mean.
        /// </summary>
        public SCODE SaveChanges(uint ulFlags) => Prop.SaveChanges(ulFlags);
        /// <summary>
        /// The MAPIDEF flags are not passed on. MapiProp.GetProps receives only the tag array and
        /// fills lppPropArray.
        /// </summary>
        public SCODE GetProps(SSPropTagArray lpPropTagArray, MAPIDEF ulFlags, out SSPropValue[] lppPropArray) => Prop.GetProps(lpPropTagArray, out lppPropArray);
        /// <summary>
        /// As with GetProps, ulFlags is dropped, and the tag list comes straight from
        /// MapiProp.GetPropList.
        /// </summary>
        public SCODE GetPropList(MAPIDEF ulFlags, out SSPropTagArray lppPropTagArray) => Prop.GetPropList(out lppPropTagArray);
        /// <summary>
        /// lppProblems is passed by ref, so MapiProp.SetProps can fill in or replace the problem
        /// array the caller supplied.
        /// </summary>
        public SCODE SetProps(SSPropValue[] lpPropArray, ref SSPropProblemArray lppProblems) => Prop.SetProps(lpPropArray, ref lppProblems);
        /// <summary>
        /// The tag array goes by ref and the property-set GUID is forwarded, but ulFlags is not.
        /// </summary>
        public SCODE GetNamesFromIDs(ref SSPropTagArray lppPropTags, Guid lpPropSetGuid, uint ulFlags, out MMAPINAMEID[] lpppPropNames) => Prop.GetNamesFromIDs(ref lppPropTags, lpPropSetGuid, out lpppPropNames);
        /// <summary>
        /// Unlike GetNamesFromIDs, this call does forward ulFlags.
        /// </summary>
        public SCODE GetIDsFromNames(MMAPINAMEID[] lppPropNames, uint ulFlags, out SSPropTagArray lppPropTags) => Prop.GetIDsFromNames(lppPropNames, ulFlags, out lppPropTags);
        /// <summary>
        /// DeleteProps, CopyTo and CopyProps all throw NotSupportedException.
        /// </summary>
        public SCODE DeleteProps(SSPropTagArray lpPropTagArray, ref SSPropProblemArray lppProblems) => throw new NotSupportedException();
        public SCODE CopyTo(Guid[] rgiidExclude, SSPropTagArray lpExcludeProps, uint ulUIParam, IntPtr lpProgress, Guid lpInterface, IIUnknown lpDestObj, uint ulFlags, ref SSPropProblemArray lppProblems) => throw new NotSupportedException();
        public SCODE CopyProps(SSPropTagArray lpIncludeProps, uint ulUIParam, IntPtr lpProgress, Guid lpInterface, IIUnknown lpDestObj, uint ulFlags, ref SSPropProblemArray lppProblems) => throw new NotSupportedException();

        /// <summary>
        /// The tag and the MAPIDEF flags are converted to uint and lpiid is forwarded, but
        /// ulInterfaceOptions is not. The opened object comes back typed as object, so the wrapper
        /// handed to the caller is whatever Wrap chooses for it.
        /// </summary>
        public SCODE OpenProperty(PropTag ulPropTag, Guid lpiid, uint ulInterfaceOptions, MAPIDEF ulFlags, out IIUnknown lppUnk)
        {
            object unk;
            SCODE retval = Prop.OpenProperty((uint)ulPropTag, lpiid, (uint)ulFlags, out unk);
            // Wrap runs whatever retval says, so lppUnk reflects whatever unk holds after a failed
            // call as well.
            lppUnk = Wrap(unk);
            return retval;
        }
    }
    
    /// <summary>
    /// Container wrapper. Contents tables, hierarchy tables and OpenEntry forward to the Container
    /// in Target, and the search-criteria members throw. CCABContainer, CCDistList and CCMAPIFolder
    /// derive from it.
    /// </summary>
    public class CCMAPIContainer : CCMAPIProp, Common.IIMAPIContainer
    {
        
        /// <summary>
        /// This hides CCMAPIProp.IID, so the container conversion below queries for the container
        /// interface.
        /// </summary>
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIContainer;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPIContainer op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPIContainer retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPIContainer(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// The pointer passes through CCMAPIProp to CCUnknown and ends up in unknownPtr without
        /// AddRef.
        /// </summary>
        internal unsafe CCMAPIContainer(void* pointer) : 
                base(pointer)
        {
        }

        /// <summary>
        /// Derived wrappers inherit this property, so Target on a folder or distribution-list
        /// wrapper must also be castable to Container for these members to work.
        /// </summary>
        internal Container Container => (Container)this.Target;

        /// <summary>
        /// The generic Wrap is used so the out parameter comes back already typed as IIMAPITable.
        /// </summary>
        public SCODE GetContentsTable(uint ulFlags, out IIMAPITable lppTable)
        {
            Table table;
            SCODE retval = Container.GetContentsTable(ulFlags, out table);
            lppTable = Wrap<IIMAPITable>(table);
            return retval;
        }

        /// <summary>
        /// The HIERARCHYTABLE flags are converted to uint; apart from that, it behaves the same as
        /// GetContentsTable.
        /// </summary>
        public SCODE GetHierarchyTable(HIERARCHYTABLE ulFlags, out IIMAPITable lppTable)
        {
            Table table;
            SCODE retval = Container.GetHierarchyTable((uint)ulFlags, out table);
            lppTable = Wrap<IIMAPITable>(table);
            return retval;
        }

        /// <summary>
        /// The entry ID is converted through EntryID, while lpInterface and ulFlags are not
        /// forwarded. The numeric type is cast to ObjectType, and a value that matches no member is
        /// still accepted by the cast and kept as its number.
        /// </summary>
        public SCODE OpenEntry(EENTRYID lpEntryID, Guid lpInterface, uint ulFlags, out ObjectType lpulObjType, out IIUnknown lppUnk)
        {
            uint type;
            object unk;
            SCODE retval = Container.OpenEntry(EntryID(lpEntryID), out type, out unk);
            lpulObjType = (ObjectType)type;
            lppUnk = Wrap(unk);
            return retval;
        }

        /// <summary>
        /// Both search-criteria members throw NotSupportedException.
        /// </summary>
        public SCODE SetSearchCriteria(SSRestriction lpRestriction, SSBinaryArray lpContainerList, uint ulSearchFlags) => throw new NotSupportedException();
        public SCODE GetSearchCriteria(uint ulFlags, out SSRestriction lppRestriction, out SSBinaryArray lppContainerList, out uint lpulSearchState) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Address-book container wrapper. Contents, hierarchy and OpenEntry come from CCMAPIContainer,
    /// and the four entry-editing members declared here throw.
    /// </summary>
    public class CCABContainer : CCMAPIContainer, Common.IIABContainer
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IABContainer;

        internal unsafe CCABContainer(void* pointer) : 
                base(pointer)
        {
        }

        /// <summary>
        /// This queries with IID_IABContainer, the field declared in this class, not with the
        /// container identifier of the base class.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIABContainer op_Explicit(System.IntPtr pointer)
        {
            Common.IIABContainer retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCABContainer(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// CreateEntry, CopyEntries, DeleteEntries and ResolveNames all throw
        /// NotSupportedException.
        /// </summary>
        public SCODE CreateEntry(EENTRYID lpEntryID, uint ulCreateFlags, out IIMAPIProp lppMAPIPropEntry) => throw new NotSupportedException();
        public SCODE CopyEntries(EENTRYLIST lpEntries, uint ulUIParam, nint lpProgress, uint ulFlags) => throw new NotSupportedException();
        public SCODE DeleteEntries(EENTRYLIST lpEntries, uint ulFlags) => throw new NotSupportedException();
        public SCODE ResolveNames(SSPropTagArray lpPropTagArray, uint ulFlags, ref AADRLIST lpAdrList, AADRENTRY[] lpFlagList) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Address-book wrapper. It finds the global address list, opens entries and resolves names
    /// through the AddressBook in Target, and every other address-book member throws.
    /// </summary>
    public class CCAddrBook : CCMAPIProp, Common.IIAddrBook
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IAddrBook;

        internal unsafe CCAddrBook(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIAddrBook op_Explicit(System.IntPtr pointer)
        {
            Common.IIAddrBook retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCAddrBook(unk.ToPointer());
            return retval;
        }

        internal AddressBook AddressBook => (AddressBook)this.Target;

        /// <summary>
        /// The returned byte array is wrapped without a null check, so lpEntryID is always a new
        /// EENTRYID around whatever array came back. EntryIDFromSourceKey, by contrast, maps null
        /// to null.
        /// </summary>
        public SCODE FindExchangeGlobalAddressList(out EENTRYID lpEntryID)
        {
            byte[] id;
            SCODE retval = AddressBook.FindExchangeGlobalAddressList(out id);
            lpEntryID = new EENTRYID(id);
            return retval;
        }

        /// <summary>
        /// This follows the same steps as the container OpenEntry: the entry ID goes through
        /// EntryID, the type is cast to ObjectType, and lpInterface and ulFlags are not forwarded.
        /// </summary>
        public SCODE OpenEntry(EENTRYID lpEntryID, Guid lpInterface, uint ulFlags, out ObjectType lpulObjType, out IIUnknown lppUnk)
        {
            uint type;
            object unk;
            SCODE retval = AddressBook.OpenEntry(EntryID(lpEntryID), out type, out unk);
            lpulObjType = (ObjectType)type;
            lppUnk = Wrap(unk);
            return retval;
        }

        /// <summary>
        /// Only lpAdrList reaches AddressBook.ResolveName; ulUIParam, ulFlags and lpszNewEntryTitle
        /// are not forwarded.
        /// </summary>
        public SCODE ResolveName(uint ulUIParam, uint ulFlags, string lpszNewEntryTitle, AADRLIST lpAdrList) => AddressBook.ResolveName(lpAdrList);
        /// <summary>
        /// From CompareEntryIDs down to PrepareRecips, every member throws NotSupportedException.
        /// </summary>
        public SCODE CompareEntryIDs(EENTRYID lpEntryID1, EENTRYID lpEntryID2, uint ulFlags, out uint lpulResult) => throw new NotSupportedException();
        public SCODE Advise(EENTRYID lpEntryID, uint ulEventMask, IIMAPIAdviseSink lpAdviseSink, out uint lpulConnection) => throw new NotSupportedException();
        public SCODE Unadvise(uint ulConnection) => throw new NotSupportedException();
        public SCODE CreateOneOff(string lpszName, string lpszAdrType, string lpszAddress, uint ulFlags, out EENTRYID lppEntryID) => throw new NotSupportedException();
        public SCODE NewEntry(uint ulUIParam, uint ulFlags, EENTRYID lpEIDContainer, EENTRYID lpEIDNewEntryTpl, out EENTRYID lppEIDNewEntry) => throw new NotSupportedException();
        public SCODE Address(ref uint lpulUIParam, nint lpAdrParms, out AADRLIST lppAdrList) => throw new NotSupportedException();
        public SCODE Details(out uint lpulUIParam, nint lpfnDismiss, nint lpvDismissContext, EENTRYID lpEntryID, nint lpfButtonCallback, nint lpvButtonContext, string lpszButtonText, uint ulFlags) => throw new NotSupportedException();
        public SCODE RecipOptions(uint ulUIParam, uint ulFlags, AADRENTRY lpRecip) => throw new NotSupportedException();
        public unsafe SCODE QueryDefaultRecipOpt(sbyte* lpszAdrType, uint ulFlags, out SSPropValue lppOptions) => throw new NotSupportedException();
        public SCODE GetPAB(out EENTRYID lppEntryID) => throw new NotSupportedException();
        public SCODE SetPAB(EENTRYID lppEntryID) => throw new NotSupportedException();
        public SCODE GetDefaultDir(out EENTRYID lppEntryID) => throw new NotSupportedException();
        public SCODE SetDefaultDir(EENTRYID lppEntryID) => throw new NotSupportedException();
        public SCODE GetSearchPath(uint ulFlags, out SSRowSet lppSearchPath) => throw new NotSupportedException();
        public SCODE SetSearchPath(uint ulFlags, SSRowSet lppSearchPath) => throw new NotSupportedException();
        public SCODE PrepareRecips(uint ulFlags, SSPropTagArray lpSPropTagArray, AADRLIST lpRecipList) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Attachment wrapper with only an IID and a constructor. All its behaviour comes from
    /// CCMAPIProp, and Message.OpenAttach and CreateAttach hand attachments out as IIAttach through
    /// Wrap.
    /// </summary>
    public class CCAttach : CCMAPIProp, Common.IIAttach
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IAttachment;

        internal unsafe CCAttach(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    /// <summary>
    /// Distribution-list wrapper. It adds nothing beyond its IID and conversion, so its members
    /// come from CCMAPIContainer and CCMAPIProp.
    /// </summary>
    public class CCDistList : CCMAPIContainer, Common.IIDistList
    {
        
        /// <summary>
        /// The IID and the conversion are internal here, while the sibling wrappers expose theirs
        /// as public.
        /// </summary>
        internal static System.Guid IID = Vision.Common.IID.Identifiers.IID_IDistList;

        internal unsafe CCDistList(void* pointer) : 
                base(pointer)
        {
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal static unsafe Common.IIDistList op_Explicit(System.IntPtr pointer)
        {
            Common.IIDistList retval;
            // The query uses IID_IDistList from the internal field declared in this class.
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCDistList(unk.ToPointer());
            return retval;
        }
    }
    
    /// <summary>
    /// Manage-store wrapper. EntryIDFromSourceKey forwards to the Store in Target, and the other
    /// four members throw.
    /// </summary>
    public class CCExchangeManageStore : CCUnknown, Common.IIExchangeManageStore
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchangeManageStore;

        public static unsafe explicit operator CCExchangeManageStore(System.IntPtr pointer)
        {
            CCExchangeManageStore retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCExchangeManageStore(unk.ToPointer());
            return retval;
        }

        internal unsafe CCExchangeManageStore(void* pointer) : 
                base(pointer)
        {
        }

        /// <summary>
        /// This casts Target to Store, the same type that CCMsgStore.Store casts to.
        /// </summary>
        internal Store Store => (Store)this.Target;

        /// <summary>
        /// Both source keys go through as byte arrays. A null id becomes a null EENTRYID rather
        /// than a wrapper around null; for example, an id of {1, 2, 3} gives an EENTRYID built from
        /// those three bytes, while a null id gives lppEntryID == null alongside retval.
        /// </summary>
        public SCODE EntryIDFromSourceKey(byte[] pFolderSourceKey, byte[] pMessageSourceKey, out EENTRYID lppEntryID)
        {
            byte[] id;
            SCODE retval = Store.EntryIDFromSourceKey(pFolderSourceKey, pMessageSourceKey, out id);
            lppEntryID = id == null ? null : new EENTRYID(id);
            return retval;
        }

        /// <summary>
        /// CreateStoreEntryID, GetRights, GetMailboxTable and GetPublicFolderTable all throw
        /// NotSupportedException.
        /// </summary>
        public SCODE CreateStoreEntryID(string lpszMsgStoreDN, string lpszMailboxDN, OPENSTORE ulFlags, out uint lpcbEntryID, out EENTRYID lppEntryID) => throw new NotSupportedException();
        public SCODE GetRights(uint cbUserEntryIDSize, EENTRYID lpUserEntryID, uint cbEntryIDSize, EENTRYID lpEntryID, out uint pRights) => throw new NotSupportedException();
        public SCODE GetMailboxTable(string lpszServerName, out IIMAPITable lppTable, uint ulFlags) => throw new NotSupportedException();
        public SCODE GetPublicFolderTable(string lpszServerName, out IIMAPITable lppTable, uint ulFlags) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Exchange client-extension callback. The window, menu, session, object, recipient and folder
    /// members report success with zero or null outputs, the selection members throw, and public
    /// constructors accept a raw pointer or an IntPtr.
    /// </summary>
    public class CCExchExtCallback : CCUnknown, Common.IIExchExtCallback
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchExtCallback;

        /// <summary>
        /// This always returns null, whatever argument is passed.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public static Common.IIExchExtCallback op_Explicit(Common.IIExchExtCallback pointer)
        {
            return null;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIExchExtCallback op_Explicit(System.IntPtr pointer)
        {
            // Unlike the overload above, this one does query the pointer for IID_IExchExtCallback
            // and returns a new wrapper.
            Common.IIExchExtCallback retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCExchExtCallback(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// Each of these callback members leaves its out parameters at zero or null and returns 0
        /// (S_OK). No real call is made.
        /// </summary>
        public virtual int GetVersion(out uint lpulVersion, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            lpulVersion = 0;
            return 0;
        }

        public virtual int GetWindow(out uint lphwnd)
        {
            lphwnd = 0;
            return 0;
        }

        public virtual int GetMenu(out IntPtr lphMenu)
        {
            lphMenu = IntPtr.Zero;
            return 0;
        }

        public virtual int GetToolbar(uint tbid, out uint lphwndTb)
        {
            lphwndTb = 0;
            return 0;
        }

        public virtual int GetSession(out IntPtr lppses, out IntPtr lppab)
        {
            lppses = IntPtr.Zero;
            lppab = IntPtr.Zero;
            return 0;
        }

        public virtual int GetObject(out IntPtr lppmdb, out IntPtr lppmp)
        {
            lppmdb = IntPtr.Zero;
            lppmp = IntPtr.Zero;
            return 0;
        }

        public virtual int GetMenuPos([System.Runtime.InteropServices.InAttribute()] uint cmdid, out uint lphmenu, out uint lpmposMin, out uint lpmposMax, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            lphmenu = 0;
            lpmposMin = 0;
            lpmposMax = 0;
            return 0;
        }

        /// <summary>
        /// The marshalling attributes describe an ANSI output string, but the method only sets null
        /// and does not use cchDir or ulFlags.
        /// </summary>
        public virtual int GetSharedExtsDir([System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] out string lpszDir, [System.Runtime.InteropServices.InAttribute()] uint cchDir, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            lpszDir = null;
            return 0;
        }

        /// <summary>
        /// The return type is uint here, unlike the int of its siblings, but the value is the same
        /// 0.
        /// </summary>
        public virtual uint GetRecipients(out uint lppal)
        {
            lppal = 0;
            return 0;
        }

        /// <summary>
        /// Returns 0 without reading lpal.
        /// </summary>
        public virtual int SetRecipients([System.Runtime.InteropServices.InAttribute()] IntPtr lpal)
        {
            return 0;
        }

        /// <summary>
        /// All three out values are set to zero, and none of the inputs are read.
        /// </summary>
        public virtual int GetNewMessageSite([System.Runtime.InteropServices.InAttribute()] uint fComposeInFolder, [System.Runtime.InteropServices.InAttribute()] IntPtr pfldFocus, [System.Runtime.InteropServices.InAttribute()] IntPtr ppermsg, out uint ppmsg, out uint ppmms, out uint ppmvc, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            ppmsg = 0;
            ppmms = 0;
            ppmvc = 0;
            return 0;
        }

        public virtual int RegisterModeless([System.Runtime.InteropServices.InAttribute()] IntPtr peem, out uint ppeemcb)
        {
            ppeemcb = 0;
            return 0;
        }

        /// <summary>
        /// Returns 0 without reading peecf.
        /// </summary>
        public virtual int ChooseFolder([System.Runtime.InteropServices.InAttribute()] IntPtr peecf)
        {
            return 0;
        }

        /// <summary>
        /// The IntPtr is converted to a raw pointer and stored without AddRef, the same as with the
        /// void* overload.
        /// </summary>
        public unsafe CCExchExtCallback(System.IntPtr pointer) : 
                base(((void*)(pointer)))
        {
        }

        /// <summary>
        /// This constructor is public, unlike most wrapper constructors here, so any caller can
        /// hand a raw pointer to this wrapper, which adopts it without AddRef.
        /// </summary>
        public unsafe CCExchExtCallback(void* pointer) : 
                base(pointer)
        {
        }

        /// <summary>
        /// Both selection members throw NotSupportedException.
        /// </summary>
        public int GetSelectionCount(out uint lpceid) => throw new NotSupportedException();
        public int GetSelectionItem(uint ieid, out EENTRYID lppeid, out uint lpulType, out string lpszMsgClass, out uint lpulMsgFlags) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Declares no IID and no conversion, so CCMailUser.IID resolves to the inherited CCMAPIProp
    /// field, and instances come only from the internal constructor.
    /// </summary>
    public class CCMailUser : CCMAPIProp, Common.IIMailUser
    {
        
        internal unsafe CCMailUser(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    /// <summary>
    /// Declares no IID, so CCMAPIProgress.IID resolves to CCUnknown.IID, and the class adds no
    /// members beyond its constructor.
    /// </summary>
    public class CCMAPIProgress : CCUnknown, Common.IIMAPIProgress
    {
        
        internal unsafe CCMAPIProgress(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    /// <summary>
    /// Message wrapper. Attachment and recipient tables, opening and creating attachments, and
    /// recipient changes all forward to the Message in Target.
    /// </summary>
    public class CCMessage : CCMAPIProp, Common.IIMessage
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMessage;

        /// <summary>
        /// This is an explicit operator returning the concrete CCMessage, so (CCMessage)ptr
        /// compiles directly.
        /// </summary>
        public static unsafe explicit operator CCMessage(System.IntPtr pointer)
        {
            CCMessage retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMessage(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMessage(void* pointer) : 
                base(pointer)
        {
        }

        internal Message Message => (Message)this.Target;

        /// <summary>
        /// The attachment table comes back wrapped as IIMAPITable through the generic Wrap.
        /// </summary>
        public SCODE GetAttachmentTable(uint ulFlags, out IIMAPITable lppTable)
        {
            Table table;
            SCODE retval = Message.GetAttachmentTable(ulFlags, out table);
            lppTable = Wrap<IIMAPITable>(table);
            return retval;
        }

        public SCODE GetRecipientTable(uint ulFlags, out IIMAPITable lppTable)
        {
            Table table;
            SCODE retval = Message.GetRecipientTable(ulFlags, out table);
            lppTable = Wrap<IIMAPITable>(table);
            return retval;
        }

        /// <summary>
        /// ulAttachmentNum is forwarded, while lpInterface and ulFlags are not. The Attachment
        /// result is wrapped as IIAttach.
        /// </summary>
        public SCODE OpenAttach(uint ulAttachmentNum, Guid lpInterface, uint ulFlags, out IIAttach lppAttach)
        {
            Attachment attach;
            SCODE retval = Message.OpenAttach(ulAttachmentNum, out attach);
            lppAttach = Wrap<IIAttach>(attach);
            return retval;
        }

        /// <summary>
        /// The attachment number assigned by Message.CreateAttach goes straight into the caller's
        /// out parameter, and lpInterface and ulFlags are not forwarded.
        /// </summary>
        public SCODE CreateAttach(Guid lpInterface, uint ulFlags, out uint lpulAttachmentNum, out IIAttach lppAttach)
        {
            Attachment attach;
            SCODE retval = Message.CreateAttach(out lpulAttachmentNum, out attach);
            lppAttach = Wrap<IIAttach>(attach);
            return retval;
        }

        /// <summary>
        /// Both ulFlags and the recipient list are passed to Message.ModifyRecipients unchanged.
        /// </summary>
        public SCODE ModifyRecipients(uint ulFlags, AADRLIST lpMods) => Message.ModifyRecipients(ulFlags, lpMods);
        /// <summary>
        /// DeleteAttach, SubmitMessage and SetReadFlag throw NotSupportedException.
        /// </summary>
        public SCODE DeleteAttach(uint ulAttachmentNum, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags) => throw new NotSupportedException();
        public SCODE SubmitMessage(uint ulFlags) => throw new NotSupportedException();
        public SCODE SetReadFlag(uint ulFlags) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Folder wrapper. Creating messages and subfolders, copying messages and deleting messages
    /// forward to the Folder in Target, and the remaining folder members throw.
    /// </summary>
    public class CCMAPIFolder : CCMAPIContainer, Common.IIMAPIFolder
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIFolder;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPIFolder op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPIFolder retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPIFolder(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMAPIFolder(void* pointer) : 
                base(pointer)
        {
        }

        internal Folder Folder => (Folder)this.Target;

        /// <summary>
        /// lpInterface is not forwarded; ulFlags is. The new Message is wrapped as IIMessage.
        /// </summary>
        public SCODE CreateMessage(Guid lpInterface, uint ulFlags, out IIMessage lppMessage)
        {
            Message message;
            SCODE retval = Folder.CreateMessage(ulFlags, out message);
            lppMessage = Wrap<IIMessage>(message);
            return retval;
        }

        /// <summary>
        /// Both FOLDER values are converted to uint. The new folder comes back wrapped as plain
        /// IIUnknown, so a caller needs a cast to reach the folder members.
        /// </summary>
        public SCODE CreateFolder(FOLDER ulFolderType, string lpszFolderName, string lpszFolderComment, Guid lpInterface, FOLDER ulFlags, out IIUnknown lppFolder)
        {
            Folder folder;
            SCODE retval = Folder.CreateFolder((uint)ulFolderType, lpszFolderName, lpszFolderComment, (uint)ulFlags, out folder);
            lppFolder = Wrap(folder);
            return retval;
        }

        /// <summary>
        /// Array.ConvertAll turns each SBinary in lpMsgList.lpbin into its byte array; two entries
        /// give a byte[][] of length two. lpDestFolder is cast to CCUnknown and its Target to
        /// Folder, so any other implementation or target type throws InvalidCastException.
        /// ulUIParam and lpProgress are not forwarded.
        /// </summary>
        public SCODE CopyMessages(SSBinaryArray lpMsgList, Guid lpInterface, IIUnknown lpDestFolder, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags) => Folder.CopyMessages(Array.ConvertAll(lpMsgList.lpbin, b => b.lpb), (Folder)((CCUnknown)lpDestFolder).Target, ulFlags);
        /// <summary>
        /// This builds the same byte[][] of entry IDs as CopyMessages; a null lpbin makes
        /// Array.ConvertAll throw ArgumentNullException before the folder is called.
        /// </summary>
        public SCODE DeleteMessages(SSBinaryArray lpMsgList, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags) => Folder.DeleteMessages(Array.ConvertAll(lpMsgList.lpbin, b => b.lpb), ulFlags);
        /// <summary>
        /// From CopyFolder down to EmptyFolder, every member throws NotSupportedException.
        /// </summary>
        public SCODE CopyFolder(EENTRYID lpEntryID, Guid lpInterface, IIUnknown lpDestFolder, string lpszNewFolderName, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags) => throw new NotSupportedException();
        public SCODE DeleteFolder(EENTRYID lpEntryID, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags) => throw new NotSupportedException();
        public SCODE SetReadFlags(SSBinaryArray lpMsgList, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags) => throw new NotSupportedException();
        public SCODE GetMessageStatus(EENTRYID lpEntryID, uint ulFlags, out uint lpulMessageStatus) => throw new NotSupportedException();
        public SCODE SetMessageStatus(EENTRYID lpEntryID, uint ulNewStatus, uint ulNewStatusMask, out uint lpulOldStatus) => throw new NotSupportedException();
        public SCODE SaveContentsSort(SSSortOrderSet lpSortCriteria, uint ulFlags) => throw new NotSupportedException();
        public SCODE EmptyFolder(uint ulUIParam, nint lpProgress, uint ulFlags) => throw new NotSupportedException();
    }
    
    
    /// <summary>
    /// Form-info wrapper whose own members all throw NotSupportedException; only the inherited
    /// CCMAPIProp members do any work.
    /// </summary>
    public class CCMAPIFormInfo : CCMAPIProp, Common.IIMAPIFormInfo
    {
        
        internal unsafe CCMAPIFormInfo(void* pointer) : 
                base(pointer)
        {
        }

        public SCODE CalcFormPropSet(uint ulFlags, out nint ppFormPropArray) => throw new NotSupportedException();
        public SCODE CalcVerbSet(uint ulFlags, out nint ppMAPIVerbArray) => throw new NotSupportedException();
        public SCODE MakeIconFromBinary(uint nPropID, out nint phicon) => throw new NotSupportedException();
        public SCODE SaveForm(string szFileName) => throw new NotSupportedException();
        public SCODE OpenFormContainer(out nint ppformcontainer) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Persist-message wrapper. Only GetLastError is implemented; GetClassID and IsDirty throw.
    /// </summary>
    public class CCPersistMessage : CCUnknown, Common.IIPersistMessage
    {
        
        internal unsafe CCPersistMessage(void* pointer) : 
                base(pointer)
        {
        }

        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError) => LastError(hResult, out lppMAPIError);
        public SCODE GetClassID(ref Guid lpClassID) => throw new NotSupportedException();
        public SCODE IsDirty() => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Form-manager wrapper in which every declared member throws NotSupportedException.
    /// </summary>
    public class CCMapiFormMgr : CCUnknown, Common.IIMAPIFormMgr
    {
        
        internal unsafe CCMapiFormMgr(void* pointer) : 
                base(pointer)
        {
        }

        public SCODE LoadForm(uint ulUIParam, uint ulFlags, string lpszMessageClass, uint ulMessageStatus, uint ulMessageFlags, IIMAPIFolder pFolderFocus, nint pMessageSite, IIMessage pmsg, nint pViewContext, Guid riid, out nint ppvObj) => throw new NotSupportedException();
        public SCODE ResolveMessageClass(string szMsgClass, uint ulFlags, IIMAPIFolder pFolderFocus, out IIMAPIFormInfo ppResult) => throw new NotSupportedException();
        public SCODE ResolveMultipleMessageClasses(string[] pMsgClasses, uint ulFlags, IIMAPIFolder pFolderFocus, out nint ppfrminfoarray) => throw new NotSupportedException();
        public SCODE CalcFormPropSet(nint pfrminfoarray, uint ulFlags, out nint ppResults) => throw new NotSupportedException();
        public SCODE CreateForm(uint ulUIParam, uint ulFlags, nint pfrminfoToActivate, Guid refiidToAsk, out IIUnknown ppvObj) => throw new NotSupportedException();
        public SCODE SelectForm(uint ulUIParam, uint ulFlags, string pszTitle, IIMAPIFolder pfld, out nint ppfrminfoReturned) => throw new NotSupportedException();
        public SCODE SelectMultipleForms(uint ulUIParam, uint ulFlags, string pszTitle, IIMAPIFolder pfld, nint pfrminfoarray, out nint ppfrminfoarray) => throw new NotSupportedException();
        public SCODE SelectFormContainer(uint ulUIParam, uint ulFlags, out IIUnknown lppfcnt) => throw new NotSupportedException();
        public SCODE OpenFormContainer(uint hfrmreg, IIUnknown lpunk, out IIUnknown lppfcnt) => throw new NotSupportedException();
        public SCODE PrepareForm(uint ulUIParam, uint ulFlags, nint pfrmiInfo) => throw new NotSupportedException();
        public SCODE IsInConflict(uint ulMessageFlags, uint ulMessageStatus, string szMessageClass, IIMAPIFolder pFolderFocus) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Message-store wrapper. OpenEntry and GetReceiveFolder forward to the Store in Target, and
    /// the other store members throw.
    /// </summary>
    public class CCMsgStore : CCMAPIProp, Common.IIMsgStore
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMsgStore;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMsgStore op_Explicit(System.IntPtr pointer)
        {
            Common.IIMsgStore retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMsgStore(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMsgStore(void* pointer) : 
                base(pointer)
        {
        }

        internal Store Store => (Store)this.Target;

        /// <summary>
        /// Same steps as the container OpenEntry, applied to the store: EntryID conversion, an
        /// ObjectType cast of the type, and Wrap on the result.
        /// </summary>
        public SCODE OpenEntry(EENTRYID lpEntryID, Guid lpInterface, uint ulFlags, out ObjectType lpulObjType, out IIUnknown lppUnk)
        {
            uint type;
            object unk;
            SCODE retval = Store.OpenEntry(EntryID(lpEntryID), out type, out unk);
            lpulObjType = (ObjectType)type;
            lppUnk = Wrap(unk);
            return retval;
        }

        /// <summary>
        /// Only the out id is requested from Store.GetReceiveFolder, so the message class and flags
        /// are not forwarded. lppszExplicitClass echoes the input: "IPM.Note" comes back as
        /// "IPM.Note" and null comes back as null. The id is wrapped without a null check.
        /// </summary>
        public SCODE GetReceiveFolder(string lpszMessageClass, uint ulFlags, out EENTRYID lppEntryID, out string lppszExplicitClass)
        {
            byte[] id;
            SCODE retval = Store.GetReceiveFolder(out id);
            lppEntryID = new EENTRYID(id);
            lppszExplicitClass = lpszMessageClass;
            return retval;
        }

        /// <summary>
        /// From Advise down to NotifyNewMail, every member throws NotSupportedException, including
        /// AbortSubmit, which returns void.
        /// </summary>
        public SCODE Advise(EENTRYID lpEntryID, uint ulEventMask, IIMAPIAdviseSink lpAdviseSink, out uint lpulConnection) => throw new NotSupportedException();
        public SCODE Unadvise(uint ulConnection) => throw new NotSupportedException();
        public SCODE CompareEntryIDs(EENTRYID lpEntryID1, EENTRYID lpEntryID2, uint ulFlags, out uint lpulResult) => throw new NotSupportedException();
        public SCODE SetReceiveFolder(string lpszMessageClass, uint ulFlags, EENTRYID lpEntryID) => throw new NotSupportedException();
        public SCODE StoreLogoff(ref uint lpulFlags) => throw new NotSupportedException();
        public void AbortSubmit(EENTRYID lpEntryID, uint ulFlags) => throw new NotSupportedException();
        public SCODE GetOutgoingQueue(uint ulFlags, out IIMAPITable lppTable) => throw new NotSupportedException();
        public SCODE SetLockState(IIMessage lpMessage, uint ulLockState) => throw new NotSupportedException();
        public SCODE FinishedMsg(uint ulFlags, EENTRYID lpEntryID) => throw new NotSupportedException();
        public SCODE NotifyNewMail(nint lpNotification) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Profile-section wrapper with only a constructor; everything else comes from CCMAPIProp.
    /// </summary>
    public class CCProfSect : CCMAPIProp, Common.IIProfSect
    {
        
        internal unsafe CCProfSect(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    /// <summary>
    /// Service-admin wrapper with only a constructor and the CCUnknown base.
    /// </summary>
    public class CCMsgServiceAdmin : CCUnknown, Common.IIMsgServiceAdmin
    {
        
        internal unsafe CCMsgServiceAdmin(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    /// <summary>
    /// Session wrapper. The address book, message stores, store and status tables and OpenEntry
    /// forward to the Session in Target. Several members return int rather than SCODE and cast the
    /// forwarded result.
    /// </summary>
    public class CCMAPISession : CCUnknown, Common.IIMAPISession
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPISession;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPISession op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPISession retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPISession(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// ulUIParam, lpInterface and ulFlags are not forwarded. The SCODE is cast to int, and the
        /// book is wrapped as IIAddrBook whatever the result.
        /// </summary>
        public virtual int OpenAddressBook([System.Runtime.InteropServices.InAttribute()] uint ulUIParam, [System.Runtime.InteropServices.InAttribute()] System.Guid lpInterface, [System.Runtime.InteropServices.InAttribute()] uint ulFlags, out Common.IIAddrBook lppAdrBook)
        {
            AddressBook book;
            int retval = (int)Session.OpenAddressBook(out book);
            lppAdrBook = Wrap<Common.IIAddrBook>(book);
            return retval;
        }

        internal unsafe CCMAPISession(void* pointer) : 
                base(pointer)
        {
        }

        internal Session Session => (Session)this.Target;

        /// <summary>
        /// This is the same LastError call as in the other wrappers, with its SCODE cast to int.
        /// </summary>
        public int GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError) => (int)LastError(hResult, out lppMAPIError);

        public SCODE GetMsgStoresTable(uint ulFlags, out IIMAPITable lppTable)
        {
            Table table;
            SCODE retval = Session.GetMsgStoresTable(ulFlags, out table);
            lppTable = Wrap<IIMAPITable>(table);
            return retval;
        }

        /// <summary>
        /// Returns int where GetMsgStoresTable returns SCODE, but the value is the same SCODE cast
        /// to int.
        /// </summary>
        public int GetStatusTable(uint ulFlags, out IIMAPITable lppTable)
        {
            Table table;
            SCODE retval = Session.GetStatusTable(ulFlags, out table);
            lppTable = Wrap<IIMAPITable>(table);
            return (int)retval;
        }

        /// <summary>
        /// The entry ID, converted through EntryID, and ulFlags reach Session.OpenMsgStore;
        /// ulUIParam and lpInterface do not.
        /// </summary>
        public SCODE OpenMsgStore(uint ulUIParam, EENTRYID lpEntryID, Guid lpInterface, uint ulFlags, out IIMsgStore lppMDB)
        {
            Store store;
            SCODE retval = Session.OpenMsgStore(EntryID(lpEntryID), ulFlags, out store);
            lppMDB = Wrap<IIMsgStore>(store);
            return retval;
        }

        /// <summary>
        /// Session.OpenEntry writes lpulObjType directly as a uint, whereas the container,
        /// address-book and store versions cast it to ObjectType.
        /// </summary>
        public int OpenEntry(EENTRYID lpEntryID, Guid lpInterface, uint ulFlags, out uint lpulObjType, out IIUnknown lppUnk)
        {
            object unk;
            SCODE retval = Session.OpenEntry(EntryID(lpEntryID), out lpulObjType, out unk);
            lppUnk = Wrap(unk);
            return (int)retval;
        }

        /// <summary>
        /// Logoff does nothing and returns 0 for any arguments.
        /// </summary>
        public int Logoff(uint ulUIParam, uint ulFlags, uint ulReserved) => 0;
        /// <summary>
        /// From OpenProfileSection down to PrepareForm, every member throws NotSupportedException.
        /// </summary>
        public int OpenProfileSection(MMAPIUID lpUID, Guid lpInterface, uint ulFlags, out IIProfSect lppProfSect) => throw new NotSupportedException();
        public int CompareEntryIDs(EENTRYID lpEntryID1, EENTRYID lpEntryID2, uint ulFlags, out uint lpulResult) => throw new NotSupportedException();
        public int Advise(EENTRYID lpEntryID, uint ulEventMask, IIMAPIAdviseSink lpAdviseSink, out uint lpulConnection) => throw new NotSupportedException();
        public int Unadvise(uint ulConnection) => throw new NotSupportedException();
        public int MessageOptions(uint ulUIParam, uint ulFlags, string lpszAdrType, IIMessage lpMessage) => throw new NotSupportedException();
        public int QueryDefaultMessageOpt(string lpszAdrType, uint ulFlags, out SSPropValue[] lppOptions) => throw new NotSupportedException();
        public int EnumAdrTypes(uint ulFlags, out string[] lpppszAdrTypes) => throw new NotSupportedException();
        public int QueryIdentity(out EENTRYID lppEntryID) => throw new NotSupportedException();
        public int SetDefaultStore(int ulFlags, EENTRYID lpEntryID) => throw new NotSupportedException();
        public int AdminServices(uint ulFlags, out IIMsgServiceAdmin lppServiceAdmin) => throw new NotSupportedException();
        public int ShowForm(uint ulUIParam, IIMsgStore lpMsgStore, IIMAPIFolder lpParentFolder, Guid lpInterface, uint ulMessageToken, IIMessage lpMessageSent, uint ulFlags, uint ulMessageStatus, uint ulMessageFlags, uint ulAccess, string lpszMessageClass) => throw new NotSupportedException();
        public int PrepareForm(Guid lpInterface, IIMessage lpMessage, out uint lpulMessageToken) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Message site that hands back the session, store, folder, message and form manager it was
    /// given at construction; its action members throw.
    /// </summary>
    public class CCMAPIMessageSite : CCUnknown, Common.IIMAPIMessageSite
    {
        
        /// <summary>
        /// The five fields are set only by the constructor and are read back by the matching
        /// getters.
        /// </summary>
        private Common.IIMAPISession _Sess;

        private Common.IIMsgStore _Store;

        private Common.IIMAPIFolder _Folder;

        private Common.IIMessage _Msg;

        private Common.IIMAPIFormMgr _FormMgr;

        /// <summary>
        /// The session, store, folder, message and form manager are kept only as references and are
        /// not disposed together with this site.
        /// </summary>
        public unsafe CCMAPIMessageSite(void* pointer, Common.IIMAPISession sess, Common.IIMsgStore store, Common.IIMAPIFolder folder, Common.IIMessage msg, Common.IIMAPIFormMgr formMgr) : 
                base(pointer)
        {
            _Sess = sess;
            _Store = store;
            _Folder = folder;
            _Msg = msg;
            _FormMgr = formMgr;
        }

        /// <summary>
        /// Each getter returns its stored reference with Mapi32.S_OK, even when that reference is
        /// null.
        /// </summary>
        public SCODE GetSession(out IIMAPISession ppSession) { ppSession = _Sess; return Mapi32.S_OK; }
        public SCODE GetStore(out IIMsgStore ppStore) { ppStore = _Store; return Mapi32.S_OK; }
        public SCODE GetFolder(out IIMAPIFolder ppFolder) { ppFolder = _Folder; return Mapi32.S_OK; }
        public SCODE GetMessage(out IIMessage ppmsg) { ppmsg = _Msg; return Mapi32.S_OK; }
        public SCODE GetFormManager(out IIMAPIFormMgr ppFormMgr) { ppFormMgr = _FormMgr; return Mapi32.S_OK; }
        /// <summary>
        /// From NewMessage down to GetSiteStatus, every member throws NotSupportedException.
        /// </summary>
        public SCODE NewMessage(uint fComposeInFolder, IIMAPIFolder pFolderFocus, IntPtr pPersistMessage, out IIMessage ppMessage, out IntPtr ppMessageSite, out IntPtr ppViewContext) => throw new NotSupportedException();
        public SCODE CopyMessage(IIMAPIFolder pFolderDestination) => throw new NotSupportedException();
        public SCODE MoveMessage(IIMAPIFolder pFolderDestination, IntPtr pViewContext, IntPtr prcPosRect) => throw new NotSupportedException();
        public SCODE DeleteMessage(IntPtr pViewContext, IntPtr prcPosRect) => throw new NotSupportedException();
        public SCODE SaveMessage() => throw new NotSupportedException();
        public SCODE SubmitMessage(uint ulFlags) => throw new NotSupportedException();
        public SCODE GetSiteStatus(out uint lpulStatus) => throw new NotSupportedException();
    }
    
    /// <summary>
    /// Modify-table wrapper. Only GetLastError is implemented; GetTable and ModifyTable throw.
    /// </summary>
    public class CCExchangeModifyTable : CCUnknown, Common.IIExchangeModifyTable
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchangeModifyTable;

        internal unsafe CCExchangeModifyTable(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIExchangeModifyTable op_Explicit(System.IntPtr pointer)
        {
            Common.IIExchangeModifyTable retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCExchangeModifyTable(unk.ToPointer());
            return retval;
        }

        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError) => LastError(hResult, out lppMAPIError);
        public SCODE GetTable(uint ulFlags, out IIMAPITable lppTable) => throw new NotSupportedException();
        public SCODE ModifyTable(uint ulFlags, RRowList lpMods) => throw new NotSupportedException();
    }
    
    public class CCMsgSession : CCUnknown, Common.IIMsgSession
    {
        
        /// <summary>
        /// A raw allocator pointer, kept separately from the session pointer that the base class
        /// stores in unknownPtr.
        /// </summary>
        private unsafe IMalloc* pMalloc;

        /// <summary>
        /// The session pointer is handed to the base class as an untyped pointer. The allocator
        /// pointer is stored without AddRef.
        /// </summary>
        internal unsafe CCMsgSession(_MSGSESS* pointer, IMalloc* lpMalloc) : 
                base(((void*)(pointer)))
        {
            pMalloc = lpMalloc;
        }

        /// <summary>
        /// Opening a message on storage is not supported and always throws.
        /// </summary>
        public int OpenIMsgOnIStg(IntPtr lpStg, uint ulFlags, out IIMessage lppMsg) => throw new NotSupportedException();
    }

    /// <summary>
    /// Abstract and with only static members, so it is used purely as a holder for the MAPI
    /// start-up, logon and shutdown calls.
    /// </summary>
    public abstract class Initialization
    {

        /// <summary>
        /// ForwardRef together with DllImport binds to the MAPI32 export named MAPILogonEx. Profile
        /// name and password are marshalled as ANSI strings. On success the new session pointer is
        /// written into lppSession.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("MAPI32.DLL", EntryPoint="MAPILogonEx", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.ForwardRef)]
        internal static extern unsafe int xMAPILogonEx(
                uint ulUIParam, 
                [System.Runtime.InteropServices.InAttribute()] 
                [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string lpszProfileName, 
                [System.Runtime.InteropServices.InAttribute()] 
                [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string lpszPassword, 
                uint flFlags, 
                IMAPISession** lppSession);

        /// <summary>
        /// Forwards to Mapi32.MAPIUninitialize; the public MMAPIUninitialize calls it inside its
        /// try block.
        /// </summary>
        private static void MAPIUninitialize()
        {
            Mapi32.MAPIUninitialize();
        }

        /// <summary>
        /// Only ulVersion and ulFlags are read from the init structure, and the result of
        /// Mapi32.MAPIInitialize is converted to int.
        /// </summary>
        public static int MMAPIInitialize(Common.MMAPIINIT_0 lpMapiInit)
        {
            return (int)Mapi32.MAPIInitialize(lpMapiInit.ulVersion, lpMapiInit.ulFlags);
        }

        /// <summary>
        /// Logs on to the profile; the new session goes into lppSession.
        /// </summary>
        public static int MMAPILogonEx(uint ulUIParam, string lpszProfileName, string lpszPassword, uint flFlags, out Common.IIMAPISession lppSession)
        {
            Session session;
            // The logon goes through Mapi32.MAPILogonEx rather than the xMAPILogonEx import
            // declared above, and it yields a managed Session.
            int retval = (int)Mapi32.MAPILogonEx(ulUIParam, lpszProfileName, lpszPassword, flFlags, out session);
            // lppSession is assigned from Wrap even when retval reports a failure, so callers
            // check retval before using the session.
            lppSession = CCUnknown.Wrap<Common.IIMAPISession>(session);
            return retval;
        }

        /// <summary>
        /// This passes on any exception raised while calling MAPI32. The rethrow resets the stack trace.
        /// </summary>
        public static void MMAPIUninitialize()
        {
            try
            {
                MAPIUninitialize();
            }
            catch (System.Exception t)
            {
                throw t;
            }
        }
    }
    
    public partial class Profiles
    {
        /// <summary>
        /// Forwards to the three-argument overload with true as its final argument.
        /// </summary>
        public static int DeleteProfile(string lpszProfileName, uint ulFlags)
        {
            return DeleteProfile(lpszProfileName, ulFlags, true);
        }
    }
    
    /// <summary>
    /// A derived class implements the import callbacks. COMPointer exposes the address of the
    /// native collector wrapper.
    /// </summary>
    public abstract class CCExchangeImportContentsChanges : Common.IIExchangeImportContentsChanges
    {
        
        /// <summary>
        /// The native wrapper pointer returned by COMPointer, and the only state this class keeps.
        /// </summary>
        private unsafe CCExchangeImportContentsChangesWrap* collectorWrap;

        /// <summary>
        /// Every import callback is abstract, including Dispose, so a derived class supplies all of
        /// them.
        /// </summary>
        public abstract Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out Common.MMAPIERROR lppMAPIError);

        public abstract Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, [System.Runtime.InteropServices.InAttribute()] uint ulFlags);

        public abstract Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);

        /// <summary>
        /// lppMessage is passed in and out, so an implementation can replace the message reference
        /// the caller supplied.
        /// </summary>
        public abstract Vision.Common.Enums.SCODE ImportMessageChange(uint cValue, [System.Runtime.InteropServices.InAttribute()] Common.SSPropValue[] lppPropArray, [System.Runtime.InteropServices.InAttribute()] uint ulFlags, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref Common.IIMessage lppMessage);

        public abstract Vision.Common.Enums.SCODE ImportMessageDeletion(uint ulFlags, [System.Runtime.InteropServices.InAttribute()] Common.EENTRYLIST lpSourceEntryList);

        public abstract Vision.Common.Enums.SCODE ImportPerUserReadStateChange(uint cElements, [System.Runtime.InteropServices.InAttribute()] Common.RREADSTATE lpReadState);

        /// <summary>
        /// Each byte array is preceded by its own count parameter, giving five count and array
        /// pairs in all.
        /// </summary>
        public abstract Vision.Common.Enums.SCODE ImportMessageMove(uint cbSourceKeySrcFolder, [System.Runtime.InteropServices.InAttribute()] byte[] pbSourceKeySrcFolder, uint cbSourceKeySrcMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbSourceKeySrcMessage, uint cbPCLMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbPCLMessage, uint cbSourceKeyDestMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbSourceKeyDestMessage, uint cbChangeNumDestMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbChangeNumDestMessage);

        public abstract void Dispose();

        /// <summary>
        /// The getter returns the native wrapper address without adding a reference. It is zero
        /// until collectorWrap is assigned, and collectorWrap is never set in this code.
        /// </summary>
        public virtual unsafe IntPtr COMPointer
        {
            get
            {
                return new IntPtr(collectorWrap);
            }
        }

        /// <summary>
        /// Always reports COM as the interface type; a derived class can override it, because the
        /// property is virtual.
        /// </summary>
        public virtual Vision.Common.Product.InterfaceType InterfaceType
        {
            get { return Vision.Common.Product.InterfaceType.COM; }
        }
    }
    
    /// <summary>
    /// Folder-level counterpart of the contents importer, built the same way: abstract callbacks, a
    /// native wrapper pointer and a COM interface type.
    /// </summary>
    public abstract class CCExchangeImportHierarchyChanges : Common.IIExchangeImportHierarchyChanges
    {
        
        private unsafe CCExchangeImportHierarchyChangesWrap* collectorWrap;

        public abstract Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out Common.MMAPIERROR lppMAPIError);

        public abstract Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, [System.Runtime.InteropServices.InAttribute()] uint ulFlags);

        public abstract Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);

        /// <summary>
        /// Folder changes arrive as a count plus a property-value array, mirroring
        /// ImportMessageChange but with no message to return.
        /// </summary>
        public abstract Vision.Common.Enums.SCODE ImportFolderChange(uint cValue, [System.Runtime.InteropServices.InAttribute()] Common.SSPropValue[] lppPropArray);

        public abstract Vision.Common.Enums.SCODE ImportFolderDeletion(uint ulFlags, [System.Runtime.InteropServices.InAttribute()] Common.EENTRYLIST lpSourceEntryList);

        public abstract void Dispose();

        /// <summary>
        /// This matches the contents importer: the native wrapper address is returned with no
        /// reference added, and it is zero until collectorWrap is set.
        /// </summary>
        public virtual unsafe IntPtr COMPointer
        {
            get
            {
                return new IntPtr(collectorWrap);
            }
        }

        public virtual Vision.Common.Product.InterfaceType InterfaceType
        {
            get { return Vision.Common.Product.InterfaceType.COM; }
        }
    }
    
    /// <summary>
    /// Wraps the export-changes interface. Construction through the IntPtr conversion differs from
    /// the other wrappers, as noted in that conversion.
    /// </summary>
    public class CCExchangeExportChanges : CCUnknown, Common.IIExchangeExportChanges
    {
        
        /// <summary>
        /// The IntPtr conversion below does not use this identifier, since it adds a reference
        /// instead of querying.
        /// </summary>
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchangeExportChanges;

        internal unsafe CCExchangeExportChanges(void* pointer) : 
                base(pointer)
        {
        }

        public static unsafe explicit operator CCExchangeExportChanges(System.IntPtr pointer)
        {
            CCExchangeExportChanges retval;
            // Unlike the other wrappers, this conversion does not call QueryInterface: it takes
            // the pointer as already being the export-changes interface and adds one reference to
            // it.
            System.IntPtr ret = Mapi32.AddRef(pointer);
            // The IntPtr returned by Mapi32.AddRef is what the wrapper stores, while the caller
            // keeps its own reference.
            retval = new CCExchangeExportChanges(ret.ToPointer());
            return retval;
        }

        internal Exporter Exporter => (Exporter)this.Target;

        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError) => LastError(hResult, out lppMAPIError);
        /// <summary>
        /// Only the stream, the flags and the collector reach Exporter.Config; the restriction, the
        /// include and exclude tag arrays and the buffer size are not forwarded.
        /// </summary>
        public SCODE Config(Vision.Common.COM.IStream lpStream, uint ulFlags, IIUnknown lpCollector, SSRestriction lpRestriction, SSPropTagArray lpIncludeProps, SSPropTagArray lpExcludeProps, uint ulBufferSize) => Exporter.Config(lpStream, ulFlags, lpCollector);
        /// <summary>
        /// The step and progress counts come back from Exporter.Synchronize through the out
        /// parameters.
        /// </summary>
        public SCODE Synchronize(out uint pulSteps, out uint pulProgress) => Exporter.Synchronize(out pulSteps, out pulProgress);
        /// <summary>
        /// The stream is handed to Exporter.UpdateState unchanged.
        /// </summary>
        public SCODE UpdateState(Vision.Common.COM.IStream lpStream) => Exporter.UpdateState(lpStream);
    }
}
