/*
 * Copies the contents of one MAPI message onto another. Copy first checks that the destination
 * grants modify access and whether its store accepts Unicode. It then copies recipients, then
 * attachments, then the remaining properties, and syncs RTF on the source before and on the
 * destination after. Property copying splits the tag list into ordinary tags and named tags (ID
 * 0x8000 and up), and named tags are translated through their names into IDs the destination
 * assigns. Values are written with one batched SetProps; values too large to read in memory move
 * through IStream copies or, for object-typed properties, through OLE or embedded-message copying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using Vision.Common;
using Vision.Common.StructuredStorage;
using Vision.Common.IID;
using Vision.Common.IO;
using Vision.Common.Enums;
using Vision.Common.Product;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    public partial class MAPIXML
    {
        /// <summary>
        /// Copies with noObjects set, so the data object property of each attachment is left out of
        /// its copy.
        /// </summary>
        public void Copy(IIMessage source, IIMessage dest)
        {
            Copy(source, dest, true);
        }

        /// <summary>
        /// Runs the steps in a fixed order and stops at the first failing one; a failing SCODE is
        /// thrown as an Exception whose message is the code's name. Recipients and attachments go
        /// first, and their table properties are then excluded from the property copy because those
        /// steps have already handled them.
        /// </summary>
        public void Copy(IIMessage source, IIMessage dest, bool noObjects)
        {
            SSPropValue[] row = null;
            IIMAPIProp iProps = dest;
            SCODE error;
            MAPIDEF flags;
            // Bit 1 of the destination's PR_ACCESS_LEVEL is tested; when the read succeeds and the
            // bit is clear, copying stops with NoAccess. If the read itself fails, the check is
            // skipped and copying goes on.
            error = iProps.GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_ACCESS_LEVEL }), MAPIDEF.None, out row);
            if ((error == SCODE.Success) && (((int)row[0].TagValue & 1) == 0))
            {
                error = SCODE.NoAccess;
                throw new Exception(error.ToString());
            }
            // Unicode is requested only when the destination store reports STORE_UNICODE_OK;
            // otherwise flags stay None, and this value is passed to every later table and
            // property call.
            error = iProps.GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_STORE_SUPPORT_MASK }), 0, out row);
            if ((error == SCODE.Success) && (((int)row[0].TagValue & (int)STORESUPPORT.STORE_UNICODE_OK) == (int)STORESUPPORT.STORE_UNICODE_OK))
                flags = MAPIDEF.Unicode;
            else
                flags = MAPIDEF.None;
            //提取RTF流
            CheckRTFSync(source);
            //接收人
            error = CopyRecipients(source, dest, flags);
            if (error == SCODE.Success)
            {
                //附件
                error = CopyAttachments(source, dest, flags, noObjects);
                if (error == SCODE.Success)
                {
                    //复制属性
                    PropTag[] excludeTags = new PropTag[] { PropTag.PR_MESSAGE_RECIPIENTS, PropTag.PR_MESSAGE_ATTACHMENTS };
                    // The casts select the overload that reads the full property list from the
                    // source itself, rather than the one taking an already-read row.
                    error = CopyProperties(excludeTags, (IIMAPIProp)source, (IIMAPIProp)dest, flags);
                    // The destination's RTF check runs only once every copy step has succeeded.
                    if (error == SCODE.Success)
                        CheckRTFSync(dest);
                }
            }
            if (error != SCODE.Success)
                throw new Exception(error.ToString());
        }

        /// <summary>
        /// Native MAPI routine that brings a message's RTF and plain-text bodies into agreement; it
        /// takes the raw COM pointer of the message.
        /// </summary>
        [DllImport("mapi32.dll")]
        private static extern int RTFSync(IntPtr lpMessage, uint ulFlags, out bool lpfMessageUpdated);

        /// <summary>
        /// Only messages backed by the Outlook interface are synced, and other interface types pass
        /// through untouched. RTFSync runs when PR_RTF_IN_SYNC is present and false, or when
        /// reading it fails with MAPI_E_NOT_FOUND. A true value, or any other read error, leaves
        /// the message as it is.
        /// </summary>
        private void CheckRTFSync(IIMessage source)
        {
            bool messageUpdated = true;
            if (source.InterfaceType == InterfaceType.Outlook)
            {
                SSPropValue[] values = null;
                ((IIMAPIProp)source).GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_RTF_IN_SYNC }), MAPIDEF.None, out values);
                // A failed read comes back as a PT_ERROR value whose TagValue holds the error code
                // rather than a bool, so the type is checked before the cast.
                if (values[0].ulPropTag.IdentifyDataType() != DataType.PT_ERROR)
                {
                    if ((bool)values[0].TagValue == false)
                    {
                        RTFSync(source.COMPointer, 1, out messageUpdated);
                    }
                }
                else if (((int)values[0].TagValue).IntToUint() == (uint)SCODE.MAPI_E_NOT_FOUND)
                {
                    RTFSync(source.COMPointer, 1, out messageUpdated);
                }
            }
        }

        /// <summary>
        /// Reads the source recipient table with every column and adds the rows to the destination
        /// in batches of up to 50. Reading stops when the counted rows have been read, when a batch
        /// comes back empty, or at the first failing call. The last SCODE is returned, not thrown.
        /// </summary>
        public SCODE CopyRecipients(IIMessage source, IIMessage dest, MAPIDEF flags)
        {
            SCODE error = source.GetRecipientTable((uint)flags, out IIMAPITable ret);
            if (error == SCODE.Success)
            {
                using (IIMAPITable tbl = ret)
                {
                    // TBL_ALL_COLUMNS asks for every column the table holds, not just its default
                    // view, so each added recipient carries all of its properties.
                    error = tbl.QueryColumns((uint)TBL.TBL_ALL_COLUMNS, out SSPropTagArray incColumns);
                    if (error == SCODE.Success)
                    {
                        error = tbl.SetColumns(incColumns, 0);
                        if (error == SCODE.Success)
                        {
                            uint rowCount = 0;
                            uint rowsRead = 0;
                            // The loop is bounded by this count: with 120 recipients it reads
                            // batches of 50, 50 and 20, making three ModifyRecipients calls.
                            error = tbl.GetRowCount(0, out rowCount);
                            while ((rowsRead < rowCount) && (error == SCODE.Success))
                            {
                                SSRowSet prows;
                                error = tbl.QueryRows(50, 0, out prows);
                                if (error == SCODE.Success)
                                {
                                    // An empty batch ends the loop even if fewer rows than counted
                                    // were read, so a count larger than the rows actually returned
                                    // cannot keep the loop running.
                                    if (prows.cRows == 0)
                                        break;
                                    rowsRead += prows.cRows;
                                    AADRLIST modlist = new AADRLIST();
                                    modlist.aEntries = new AADRENTRY[prows.cRows];
                                    for (uint i = 0; i < prows.cRows; i++)
                                    {
                                        modlist.aEntries[i] = new AADRENTRY();
                                        // Each row's property array goes straight into the address
                                        // entry, so each recipient is added with exactly the
                                        // columns read from the source.
                                        modlist.aEntries[i].rgPropVals = prows.aRow[i].lpProps;
                                    }
                                    error = dest.ModifyRecipients((uint)ModRecipFlag.Add, modlist);
                                }
                            }
                        }
                    }
                }
            }
            return error;
        }


        /// <summary>
        /// Scans the row linearly and returns the value of the last entry whose tag matches
        /// exactly, or defaultValue when none does; a tag stored with a different type does not
        /// match.
        /// </summary>
        private object GetValue(SSPropValue[] row, PropTag tag, object defaultValue)
        {
            object tagVal = defaultValue;
            foreach (SSPropValue v in row)
            {
                if (v.ulPropTag == tag)
                    tagVal = v.TagValue;
            }
            return tagVal;
        }

        /// <summary>
        /// Walks the source attachment table in batches of 50. For each row that has PR_ATTACH_NUM,
        /// it opens that attachment, creates a new one on the destination, copies its properties
        /// and saves it. Rows without an attachment number are skipped, and the first failure stops
        /// both loops and is returned.
        /// </summary>
        private SCODE CopyAttachments(IIMessage source, IIMessage dest, MAPIDEF flags, bool noObjects)
        {
            SCODE error = source.GetAttachmentTable((uint)flags, out IIMAPITable ret);
            if (error == SCODE.Success)
            {
                using (IIMAPITable tbl = ret)
                {
                    uint rowCount = 0;
                    uint attachNum = 0, rowsRead = 0;
                    error = tbl.GetRowCount(0, out rowCount);
                    // Because error is checked here as well, a failure inside a batch also ends
                    // the outer loop.
                    while ((rowsRead < rowCount) && (error == SCODE.Success))
                    {
                        error = tbl.QueryRows(50, 0, out SSRowSet prows);
                        if (error == SCODE.Success)
                        {
                            if (prows.cRows == 0)
                                break;
                            rowsRead += prows.cRows;
                            // The inner loop stops at the first failing attachment, so the rows
                            // after it in the batch are not copied.
                            for (uint i = 0; (i < prows.cRows) && (error == SCODE.Success); i++)
                            {
                                // PR_ATTACH_NUM is the key that OpenAttach needs, and the null
                                // default marks a row that has none.
                                object attachNumValue = this.GetValue(prows.aRow[i].lpProps, PropTag.PR_ATTACH_NUM, null);
                                object attachMethod = this.GetValue(prows.aRow[i].lpProps, PropTag.PR_ATTACH_METHOD, 0);
                                if (attachNumValue != null)
                                {
                                    error = source.OpenAttach(((int)attachNumValue).IntToUint(), Guid.Empty, 0, out IIAttach sourceAttach);
                                    if (error == SCODE.Success)
                                    {
                                        using (sourceAttach)
                                        {
                                            // CreateAttach adds a new attachment on the
                                            // destination, so copied attachments are added
                                            // alongside any it already holds rather than replacing
                                            // them.
                                            error = dest.CreateAttach(Guid.Empty, 0, out attachNum, out IIAttach destAttach);
                                            if (error == SCODE.Success)
                                            {
                                                using (destAttach)
                                                {
                                                    PropTag[] excludeTags = null;
                                                    // With noObjects set, PR_ATTACH_DATA_OBJ is
                                                    // excluded, so the attachment's object content is
                                                    // not copied while its other properties still are.
                                                    if (noObjects)
                                                    {
                                                        // 没有嵌入的消息对象
                                                        excludeTags = new PropTag[] { PropTag.PR_ATTACH_DATA_OBJ };
                                                    }
                                                    error = this.CopyProperties(excludeTags, (IIMAPIProp)sourceAttach, (IIMAPIProp)destAttach, flags);
                                                    if (error == SCODE.Success)
                                                    {
                                                        // The destination attachment is saved only after its
                                                        // properties were copied successfully; a failed copy
                                                        // leaves it unsaved.
                                                        destAttach.SaveChanges(0);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A failed read ends the copy with its error instead of reading again forever.
                            break;
                        }
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Copies the non-named properties held in an already-read row to dest. Values are gathered
        /// by walking the sorted normal tags and picking matching entries, so with distinct tags
        /// the values array lines up index by index with the tag array passed to CopyValues.
        /// Because no source object is passed, error-typed values are not retried and object values
        /// are not opened.
        /// </summary>
        public SCODE CopyProperties(PropTag[] excludeTags, SSRow props, IIMAPIProp dest, MAPIDEF flags)
        {
            PropTag[] namedPropTags;
            PropTag[] normalPropTags;
            this.DivedPropertyTags(excludeTags, props.lpProps, out normalPropTags, out namedPropTags);
            List<SSPropValue> values = new List<SSPropValue>();
            PropTag[] destTags = normalPropTags;
            for (int i = 0; i < destTags.Length; i++)
            {
                PropTag tag = destTags[i];
                foreach (SSPropValue prop in props.lpProps)
                {
                    if (prop.ulPropTag == tag)
                        values.Add(prop);
                }
            }
            SCODE error = CopyValues(normalPropTags, normalPropTags, dest, values.ToArray(), flags);
            return error;

        }
        /// <summary>
        /// Collects the tags of the given values in their order, then splits them with the
        /// tag-array overload.
        /// </summary>
        private void DivedPropertyTags(PropTag[] excludeTags, SSPropValue[] props, out PropTag[] normalTags, out PropTag[] namedTags)
        {
            List<PropTag> tags = new List<PropTag>();
            foreach (SSPropValue prop in props)
            {
                tags.Add(prop.ulPropTag);
            }
            this.DivedPropertyTags(excludeTags, tags.ToArray(), out normalTags, out namedTags);
        }

        /// <summary>
        /// Drops excluded tags, splits the rest into ordinary and named lists by property ID, and
        /// orders each list with Quicksort.Sort. Exclusion matches whole tags, ID and type
        /// together, so excluding a tag does not remove the same ID stored under another type.
        /// </summary>
        private void DivedPropertyTags(PropTag[] excludeTags, PropTag[] tags, out PropTag[] normalTags, out PropTag[] namedTags)
        {
            // The dictionary serves as a set: only its keys are consulted, and the stored PR_NULL
            // values are never read. The ContainsKey check collapses repeated exclusions, since
            // Add would throw on a repeated key.
            Dictionary<PropTag, PropTag> excluded = new Dictionary<PropTag, PropTag>();
            if (excludeTags != null)
            {
                foreach (PropTag tag in excludeTags)
                {
                    if (!excluded.ContainsKey(tag))
                    {
                        excluded.Add(tag, PropTag.PR_NULL);
                    }
                }
            }
            // PR_STORE_SUPPORT_MASK is always excluded, whatever the caller passes.
            if (!excluded.ContainsKey(PropTag.PR_STORE_SUPPORT_MASK))
            {
                excluded.Add(PropTag.PR_STORE_SUPPORT_MASK, PropTag.PR_NULL);
            }
            uint id;
            List<PropTag> namedList = new List<PropTag>();
            List<PropTag> normalList = new List<PropTag>();
            foreach (PropTag tag in tags)
            {
                // The upper 16 bits of a tag are its property ID, and IDs from 0x8000 up are the
                // named-property range. For example, tag 0x8005001F has ID 0x8005 and goes to the
                // named list, while 0x0037001F has ID 0x0037 and goes to the normal list.
                id = (uint)tag >> 0x10;
                if (!excluded.ContainsKey(tag))
                {
                    if (id >= 0x8000)
                    {
                        namedList.Add(tag);
                    }
                    else
                    {
                        normalList.Add(tag);
                    }
                }
            }
            namedTags = namedList.ToArray();
            normalTags = normalList.ToArray();
            // Repeated tags in the input are kept in these lists; only the exclusion set is
            // de-duplicated.
            Quicksort.Sort(namedTags);
            Quicksort.Sort(normalTags);
        }

        /// <summary>
        /// Reads the full property list of iProps and splits it. Ordinary properties are copied
        /// under their own tags, then named properties under tags remapped for dest. Named
        /// properties are attempted only after the ordinary copy succeeded, and a GetPropList
        /// failure is returned as is.
        /// </summary>
        public SCODE CopyProperties(PropTag[] excludeTags, IIMAPIProp iProps, IIMAPIProp dest, MAPIDEF flags)
        {
            SCODE error = iProps.GetPropList(flags, out SSPropTagArray propTags);
            if (error == SCODE.Success)
            {
                PropTag[] namedPropTags;
                PropTag[] normalPropTags;
                this.DivedPropertyTags(excludeTags, propTags.aulPropTag, out normalPropTags, out namedPropTags);
                if (normalPropTags.Length > 0)
                {
                    error = this.CopyValues(normalPropTags, normalPropTags, iProps, dest, flags);
                }
                if ((error == SCODE.Success) && (namedPropTags.Length > 0))
                {
                    error = this.CopyNamedProps(namedPropTags, iProps, dest, flags);
                }
            }
            return error;
        }

        /// <summary>
        /// Translates named-property tags from source to destination through their names.
        /// GetNamesFromIDs gives the name of each source tag, and GetIDsFromNames with MAPI_CREATE
        /// gives the destination's ID for the same name, creating it when absent. Each destination
        /// tag takes the source's data type and multi-value flag, and the values are then copied
        /// from the source tags to these destination tags.
        /// </summary>
        private SCODE CopyNamedProps(PropTag[] sourceNamedPropTags, IIMAPIProp iProps, IIMAPIProp dest, MAPIDEF flags)
        {
            SCODE success = SCODE.Success;
            if (sourceNamedPropTags.Length > 0)
            {
                SSPropTagArray sourceArray = new SSPropTagArray(sourceNamedPropTags);
                success = iProps.GetNamesFromIDs(ref sourceArray, Guid.Empty, 0, out MMAPINAMEID[] nameID);
                if (success == SCODE.Success)
                {
                    success = dest.GetIDsFromNames(nameID, (uint)MAPIDEF.MAPI_CREATE, out SSPropTagArray propTags);
                    // When the destination refuses the batch as TooBig, names are resolved one at
                    // a time into a pre-sized array. A name that fails leaves a zero tag in its
                    // slot, and success ends up as the result of the last lookup.
                    if (success == SCODE.TooBig)
                    {
                        propTags = new SSPropTagArray(new PropTag[sourceNamedPropTags.Length]);
                        for (int i = 0; i < sourceNamedPropTags.Length; i++)
                        {
                            success = dest.GetIDsFromNames(new MMAPINAMEID[] { nameID[i] }, (uint)MAPIDEF.MAPI_CREATE, out SSPropTagArray array);
                            if (success == SCODE.Success)
                            {
                                DataType dt = sourceNamedPropTags[i].IdentifyDataType();
                                PropTag tag = array.aulPropTag[0];
                                // The multi-value flag is ORed in and the source's data type
                                // applied through ChangeType. For example, a source tag with ID
                                // 0x8012 whose name the destination maps to 0x8040 becomes a
                                // destination tag with ID 0x8040 and the source's type.
                                if (sourceNamedPropTags[i].IsMultiValue())
                                    tag |= PropTag.MV_FLAG;
                                propTags.aulPropTag[i] = tag.ChangeType(dt);
                            }
                        }
                    }
                    else if (success == SCODE.Success)
                    {
                        // GetIDsFromNames returns IDs in the order of the names it was given, so
                        // entry i of the result belongs to source tag i.
                        for (int i = 0; i < sourceNamedPropTags.Length; i++)
                        {
                            DataType dt = sourceNamedPropTags[i].IdentifyDataType();
                            PropTag tag = propTags.aulPropTag[i];
                            if (sourceNamedPropTags[i].IsMultiValue())
                                tag |= PropTag.MV_FLAG;
                            propTags.aulPropTag[i] = tag.ChangeType(dt);
                        }
                    }
                    // The source and destination tag arrays are index-aligned, so each value read
                    // under a source tag is written under the matching destination tag.
                    success = this.CopyValues(sourceNamedPropTags, propTags.aulPropTag, iProps, dest, flags);
                }
            }
            return success;
        }

        /// <summary>
        /// Writes an in-memory property value into a destination stream opened with ModifyCreate.
        /// Binary values are written as is, PT_UNICODE text as UTF-16 bytes and PT_STRING8 text as
        /// UTF-8 bytes, so "abc" becomes 6 or 3 bytes. Any other type returns InvalidType with
        /// nothing written.
        /// </summary>
        private SCODE CopyStream(IIMAPIProp dest, SSPropValue prop)
        {
            SCODE retval = dest.OpenProperty(prop.ulPropTag, Vision.Common.IID.Identifiers.IID_IStream, 0, MAPIDEF.ModifyCreate, out IIUnknown ret);
            if (retval == SCODE.Success)
            {
                using (IIUnknown wrap = ret)
                {
                    System.IO.Stream destStream = null;
                    // XML-backed objects are streams themselves, while other interface types
                    // expose a COM pointer that is wrapped in IStreamWrap.
                    if (ret.InterfaceType == Vision.Common.Product.InterfaceType.XML)
                        destStream = (System.IO.Stream)ret;
                    else
                        destStream = (IStreamWrap)ret.COMPointer;
                    byte[] buffer = null;
                    DataType type = prop.ulPropTag.IdentifyDataType();
                    if (type == DataType.PT_BINARY)
                    {
                        buffer = (byte[])prop.TagValue;
                    }
                    else if (type == DataType.PT_UNICODE)
                    {
                        buffer = Encoding.Unicode.GetBytes(prop.TagValue.ToString());
                    }
                    else if (type == DataType.PT_STRING8)
                    {
                        buffer = Encoding.UTF8.GetBytes(prop.TagValue.ToString());
                    }
                    if (buffer != null)
                    {
                        destStream.Write(buffer, 0, buffer.Length);
                        destStream.Flush();
                        destStream.Close();
                    }
                    else
                    {
                        retval = SCODE.InvalidType;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Moves a property from source to destination without holding it all in memory: both sides
        /// are opened as IStream and copied in 8192-byte chunks. A 20000-byte value is read as
        /// 8192, 8192 and 3616 bytes, and then a read of 0 ends the loop after a zero-length write.
        /// </summary>
        private SCODE CopyStream(PropTag sourceTag, PropTag destTag, IIMAPIProp iProps, IIMAPIProp dest)
        {
            SCODE retval = iProps.OpenProperty(sourceTag, Vision.Common.IID.Identifiers.IID_IStream, 0, 0, out IIUnknown ret);
            if (retval == SCODE.Success)
            {
                using (IIUnknown wrap = ret)
                {
                    System.IO.Stream srcStream = null;
                    if (ret.InterfaceType == Vision.Common.Product.InterfaceType.XML)
                        srcStream = (System.IO.Stream)ret;
                    else
                        srcStream = (IStreamWrap)ret.COMPointer;
                    // The source stream is closed after this block whether the destination open
                    // succeeds or fails.
                    retval = dest.OpenProperty(destTag, Vision.Common.IID.Identifiers.IID_IStream, 0, MAPIDEF.ModifyCreate, out IIUnknown destUnknown);
                    if (retval == SCODE.Success)
                    {
                        using (IIUnknown destWrap = destUnknown)
                        {
                            System.IO.Stream destStream = null;
                            if (destUnknown.InterfaceType == InterfaceType.XML)
                                destStream = (System.IO.Stream)destUnknown;
                            else
                                destStream = (IStreamWrap)destUnknown.COMPointer;

                            byte[] buffer = new byte[8192];
                            int read = 0;
                            do
                            {
                                read = srcStream.Read(buffer, 0, buffer.Length);
                                destStream.Write(buffer, 0, read);
                            }
                            while (read > 0);
                            destStream.Flush();
                            destStream.Close();
                        }
                    }
                    srcStream.Close();
                }
            }
            return retval;
        }

        /// <summary>
        /// Chooses how to move a large string or binary property. A PT_ERROR value means the data
        /// was never loaded, so it is streamed from the source; a real value is written from
        /// memory.
        /// </summary>
        private SCODE CopyStream(PropTag sourceTag, PropTag destTag, IIMAPIProp iProps, IIMAPIProp dest, SSPropValue prop)
        {
            SCODE error = SCODE.Success;
            DataType type = prop.ulPropTag.IdentifyDataType();
            if (type == DataType.PT_ERROR)
            {
                error = this.CopyStream(sourceTag, destTag, iProps, dest);
            }
            else
            {
                error = this.CopyStream(dest, prop);
            }
            return error;
        }


        /// <summary>
        /// Copies an OLE attachment property opened through the given interface. For IStreamDocfile
        /// both sides are streams and the data moves in 8192-byte chunks. For IStorage the source
        /// storage is copied into the destination storage with CopyTo, then committed when the
        /// destination is XML-backed. Any other interface ID only opens the source and returns that
        /// result.
        /// </summary>
        private SCODE CopyOLEAttachment(PropTag sourceTag, PropTag destTag, Guid iid, IIMAPIProp iProps, IIMAPIProp dest)
        {
            SCODE success = iProps.OpenProperty(sourceTag, iid, 0, MAPIDEF.None, out IIUnknown ret);
            if (success == SCODE.Success)
            {
                using (IIUnknown source = ret)
                {
                    IIUnknown destUnknown;
                    if (iid.Equals(Identifiers.IID_IStreamDocfile))
                    {
                        System.IO.Stream src = null;
                        // Unlike the plain stream copy, only Outlook-backed objects are unwrapped
                        // from a COM pointer here; every other interface type is cast to a Stream
                        // directly.
                        if (ret.InterfaceType == InterfaceType.Outlook)
                        {
                            src = (IStreamWrap)ret.COMPointer;
                        }
                        else
                        {
                            src = (System.IO.Stream)ret;
                        }
                        using (src)
                        {
                            success = dest.OpenProperty(destTag, iid, 0, MAPIDEF.ModifyCreate, out destUnknown);
                            if (success == SCODE.Success)
                            {
                                using (IIUnknown destination = destUnknown)
                                {
                                    System.IO.Stream destLstream = null;
                                    if (destUnknown.InterfaceType == InterfaceType.Outlook)
                                    {
                                        destLstream = (IStreamWrap)destUnknown.COMPointer;
                                    }
                                    else
                                    {
                                        destLstream = (System.IO.Stream)destUnknown;
                                    }
                                    byte[] buffer = new byte[8192];
                                    int count = 0;
                                    do
                                    {
                                        count = src.Read(buffer, 0, buffer.Length);
                                        destLstream.Write(buffer, 0, count);
                                    }
                                    while (count > 0);
                                    destLstream.Flush();
                                }
                            }
                        }
                    }
                    else if (iid.Equals(Identifiers.IID_IStorage))//src:Vision.Common.StructuredStorage.StorageRoot
                    {
                        success = dest.OpenProperty(destTag, Identifiers.IID_IStorage, 0, MAPIDEF.ModifyCreate, out destUnknown);
                        if (success == SCODE.Success)
                        {
                            // 这个是复制ole文件
                            using (StorageRoot root = (StorageRoot)ret.COMPointer)
                            {
                                using (IIUnknown destination = destUnknown)
                                {
                                    using (StorageRoot destRoot = (StorageRoot)destUnknown.COMPointer)
                                    {
                                        (root).Handle.CopyTo(0, null, IntPtr.Zero, destRoot.Handle);//复制OLE文件
                                        if (destUnknown is XMLStorage)
                                        {
                                            ((XMLStorage)destUnknown).Commit(0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Tries the attachment as a docfile stream first and, on any failure, tries again as a
        /// storage, returning the second attempt's result.
        /// </summary>
        private SCODE CopyOLEAttachment(PropTag sourceTag, PropTag destTag, IIMAPIProp iProps, IIMAPIProp dest)
        {
            Guid iid = Identifiers.IID_IStreamDocfile;
            SCODE error = this.CopyOLEAttachment(sourceTag, destTag, iid, iProps, dest);
            if (error != SCODE.Success)
            {
                iid = Identifiers.IID_IStorage;
                error = this.CopyOLEAttachment(sourceTag, destTag, iid, iProps, dest);
            }
            return error;
        }

        /// <summary>
        /// Dispatches an object-typed property by the source's PR_ATTACH_METHOD: OLE attachments go
        /// to CopyOLEAttachment and embedded messages to CopyEmbeddedMessage. Any other method
        /// returns Success with nothing copied, and a failed read returns its error. Because the
        /// method is read from iProps, iProps is expected to be an attachment.
        /// </summary>
        private SCODE CopyObject(PropTag sourceTag, PropTag destTag, IIMAPIProp iProps, IIMAPIProp dest)
        {
            SSPropValue[] values = null;
            SCODE error = iProps.GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_ATTACH_METHOD }), MAPIDEF.None, out values);
            if (error == SCODE.Success)
            {
                ATTACH method = (ATTACH)((int)values[0].TagValue).IntToUint();
                if (method == ATTACH.OLE)
                {
                    error = this.CopyOLEAttachment(sourceTag, destTag, iProps, dest);
                }
                else if (method == ATTACH.EMBEDDED_MSG)
                {
                    error = this.CopyEmbeddedMessage(sourceTag, iProps, dest);
                }
            }
            return error;
        }

        //这个只做拷贝属性用
        private SCODE CopyValues(PropTag[] sourceTags, PropTag[] destTags, IIMAPIProp iPropsDest, SSPropValue[] values, MAPIDEF flags)
        {
            // With null as the source, error-typed values are skipped, problem entries other than
            // NoAccess get no follow-up, and object values are not copied. Success and
            // PartialCompletion are let through, and anything else is thrown.
            SCODE error = this.CopyValues(sourceTags, destTags, null, iPropsDest, values, flags);
            switch (error)
            {
                case SCODE.Success:
                case SCODE.PartialCompletion:
                    break;

                default:
                    throw new Exception(error.ToString());
            }
            return error;
        }

        /// <summary>
        /// Reads all sourceTags in one GetProps call, relying on one value per requested tag in
        /// request order, so values, sourceTags and destTags share indexes. PartialCompletion is
        /// accepted because per-property failures arrive as PT_ERROR entries that the next step
        /// handles; any other failure is thrown.
        /// </summary>
        private SCODE CopyValues(PropTag[] sourceTags, PropTag[] destTags, IIMAPIProp iPropsSource, IIMAPIProp iPropsDest, MAPIDEF flags)
        {
            SSPropValue[] values = null;
            SCODE error = iPropsSource.GetProps(new SSPropTagArray(sourceTags), flags, out values);
            if ((error == SCODE.Success) || (error == SCODE.PartialCompletion))
            {
                error = this.CopyValues(sourceTags, destTags, iPropsSource, iPropsDest, values, flags);
            }
            else
            {
                throw new Exception(error.ToString());
            }
            return error;
        }


        /// <summary>
        /// Sends each value down one of three paths: PT_ERROR values may be retried as large
        /// properties, PT_OBJECT values are held back, and all others are retagged with their
        /// destination tag for a single SetProps. Object values are copied last, once the plain
        /// values are set. Every failure ends in an exception, so a returned value is always
        /// Success.
        /// </summary>
        private SCODE CopyValues(PropTag[] sourceTags, PropTag[] destTags, IIMAPIProp iPropsSource, IIMAPIProp dest, SSPropValue[] values, MAPIDEF flags)
        {
            SCODE success = SCODE.Success;
            ArrayList props = new ArrayList();
            ArrayList objects = new ArrayList();
            for (int i = 0; i < values.Length; i++)
            {
                DataType type = values[i].ulPropTag.IdentifyDataType();
                if (type == DataType.PT_ERROR)
                {
                    // The error code sits in the value itself. NotFound means the source lacks the
                    // property, so it is skipped. Any other code goes to
                    // TestForLargeMemoryProperty, which returns it unchanged unless it is
                    // NotEnoughMemory; for example, a NoAccess entry stops the loop and is thrown
                    // at the end.
                    SCODE error = (SCODE)((int)values[i].TagValue).IntToUint();
                    if ((error != SCODE.NotFound) && (iPropsSource != null))
                    {
                        success = this.TestForLargeMemoryProperty(error, sourceTags[i], destTags[i], iPropsSource, dest, values[i]);
                        if ((success != SCODE.Success) && (success != SCODE.Computed))
                        {
                            break;
                        }
                        success = SCODE.Success;
                    }
                }
                else if (type == DataType.PT_OBJECT)
                {
                    // The value is rebuilt under destTags[i], which is how named values land under
                    // the destination's IDs.
                    SSPropValue objectValue = new SSPropValue(destTags[i], values[i].TagValue);
                    objects.Add(objectValue);
                }
                else
                {
                    SSPropValue value = new SSPropValue(destTags[i], values[i].TagValue);
                    props.Add(value);//添加Props
                }
            }
            if ((success == SCODE.Success) && (props.Count > 0))
            {
                SSPropValue[] realProps = (SSPropValue[])props.ToArray(typeof(SSPropValue));
                SSPropProblemArray problems = new SSPropProblemArray();
                success = dest.SetProps(realProps, ref problems);
                // When the whole batch is refused with NoAccess, each value is set on its own so
                // that the writable ones still go through; a value refused with NoAccess is
                // dropped rather than failing the copy.
                if (success == SCODE.NoAccess)
                {
                    foreach (SSPropValue prop in realProps)
                    {
                        problems = new SSPropProblemArray();
                        success = dest.SetProps(new SSPropValue[] { prop }, ref problems);
                        if (success == SCODE.NoAccess)
                        {
                            success = SCODE.Success;
                        }
                        else if ((success == SCODE.Success) && (problems.aProblem != null))
                        {
                            foreach (SSPropProblem problem in problems.aProblem)
                            {
                                if (problem.scode == SCODE.NoAccess)
                                {
                                    success = SCODE.Success;
                                }
                                else if (iPropsSource != null)
                                {
                                    success = this.TestForLargeMemoryProperty(problem.scode, problem.ulPropTag, problem.ulPropTag, iPropsSource, dest, realProps[problem.ulIndex]);
                                    if (success != SCODE.Computed)
                                    {
                                        break;
                                    }
                                    success = SCODE.Success;
                                }
                            }
                        }
                    }
                }
                else if ((success == SCODE.Success) && (problems.aProblem != null))
                {
                    foreach (SSPropProblem problem in problems.aProblem)
                    {
                        if (problem.scode == SCODE.NoAccess)
                        {
                            success = SCODE.Success;
                        }
                        else if (iPropsSource != null)
                        {
                            success = this.TestForLargeMemoryProperty(problem.scode, problem.ulPropTag, problem.ulPropTag, iPropsSource, dest, realProps[problem.ulIndex]);
                            if ((success != SCODE.Success) && (success != SCODE.Computed))
                            {
                                break;
                            }
                            success = SCODE.Success;
                        }
                    }
                }
            }
            // Objects are copied only when a source is given, since CopyObject reads
            // PR_ATTACH_METHOD from the source and opens the property there.
            if ((success == SCODE.Success) && (iPropsSource != null))
            {
                foreach (SSPropValue prop in objects)
                {
                    success = this.CopyObject(prop.ulPropTag, prop.ulPropTag, iPropsSource, dest);
                    if (success != SCODE.Success)
                    {
                        break;
                    }
                }
            }
            if (success != SCODE.Success)
            {
                throw new Exception(success.ToString());
            }
            return success;
        }

        /// <summary>
        /// Gives a second way to copy a property whose normal read or write failed. Only
        /// NotEnoughMemory is handled: string and binary types are streamed, object types go
        /// through CopyObject, and any other type is left uncopied with Success. Every other error
        /// code is returned unchanged for the caller to act on.
        /// </summary>
        private SCODE TestForLargeMemoryProperty(SCODE error, PropTag sourceTag, PropTag destTag, IIMAPIProp iProps, IIMAPIProp dest, SSPropValue prop)
        {
            SCODE success = SCODE.Success;
            // The type comes from the requested tag, because a failed value carries PT_ERROR as
            // its own type.
            DataType type = sourceTag.IdentifyDataType();
            if (error == SCODE.NotEnoughMemory)
            {
                switch (type)
                {
                    case DataType.PT_STRING8:
                    case DataType.PT_UNICODE:
                    case DataType.PT_BINARY:
                        success = this.CopyStream(sourceTag, destTag, iProps, dest, prop);
                        break;

                    case DataType.PT_OBJECT:
                        success = this.CopyObject(sourceTag, destTag, iProps, dest);
                        break;

                    default:
                        break;
                }
            }
            else
            {
                success = error;
            }
            return success;
        }
    }
}
