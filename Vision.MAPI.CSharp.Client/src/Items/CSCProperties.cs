using System;
using System.Collections;
using System.Text;
using System.IO;
using Vision.Common;
using Vision.Common.IO;
using Vision.Common.IID;
using Vision.Common.Exceptions;
using Vision.Common.Enums;
using Vision.Common.Product;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.CSharp.Client.Collections;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// A class that represents any item that has props.
	/// </summary>
	public abstract class CSCProperties : CSCUnknown
	{
		/// <summary>
		/// The interface ID of the property interface.
		/// </summary>
		public static System.Guid IID = CCMAPIProp.IID;
		private CSCMsgStore _Store;
		private CSCRow _Row;
		private IIMAPIProp _Properties = null;
		private CSCProperties _Parent = null;


		/// <summary>
		/// Get a prop off of this item.
		/// </summary>
		public CSCValue this[PropTag tag]
		{
			get
			{
				CSCValue value = null;
				//here we query for a prop that may have been cached by original object request

				if (_Row != null && _Row.ContainsTag(tag))
				{
					// A cached row value wins even when it holds an error value; only tags absent
					// from the row reach the live object.
					return _Row[tag];
				}
				
				//check to make sure not a "virgin"
				if (this.Alive)
				{
					// An instance built from a row alone and never revitalized is not alive, so
					// tags missing from the row yield null instead of a call on a null interface.
					value = GetProp(tag);
				}
				return value;
			}
		}

		internal CSCMsgStore Store
		{
			get{return _Store;}
		}

		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal CSCProperties Parent
		{
			get{return _Parent;}
		}

		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal bool SupportsUnicode
		{
			get
			{
				bool supported = false;
				CSCValue value = this[PropTag.PR_STORE_SUPPORT_MASK];
				// Null means the mask could not be read, which is treated as no Unicode support.
				if((value!=null)&&((((STORESUPPORT)value.TagValue)&STORESUPPORT.STORE_UNICODE_OK)==STORESUPPORT.STORE_UNICODE_OK))
				{
					supported = true;
				}
				return supported;
			}
		}

		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal bool CanRead
		{
			get
			{
				bool canRead = false;
				CSCValue value = this[PropTag.PR_ACCESS];
				// All three access checks return false when PR_ACCESS is absent, so an unreadable
				// value denies rather than grants.
				if((value!=null)&&((((ACCESS)value.TagValue)&ACCESS.READ)==ACCESS.READ))
				{
					canRead = true;
				}
				return canRead;
			}
		}

		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal bool CanWrite
		{
			get
			{
				bool canWrite = false;
				CSCValue value = this[PropTag.PR_ACCESS];
				if((value!=null)&&((((ACCESS)value.TagValue)&ACCESS.MODIFY)==ACCESS.MODIFY))
				{
					canWrite = true;
				}
				return canWrite;
			}
		}

		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal bool CanDelete
		{
			get
			{
				bool canDelete = false;
				CSCValue value = this[PropTag.PR_ACCESS];
				if((value!=null)&&((((ACCESS)value.TagValue)&ACCESS.DELETE)==ACCESS.DELETE))
				{
					canDelete = true;
				}
				return canDelete;
			}
		}

		/// <summary>
		/// This is a row of data that was queried from an AdviseSink of ExportContentsChanges.
		/// The row will be null unless this is the case.
		/// </summary>
		public CSCRow Row
		{
			get{return _Row;}
		}


		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal CSCProperties(SSRow row, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(null, session)
		{
			// Row-built items get no property interface here; _Properties stays null until
			// Revitalize supplies one.
			_Row = new CSCRow(row);
			_Store = store;
			_Parent = parent;
		}

		/// <summary>
		/// For internal library use only.
		/// </summary>
		internal CSCProperties(IIMAPIProp props, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(props, session)
		{
			_Properties = props;
			_Store = store;
			_Parent = parent;
		}

		/// <summary>
		/// Save the changes to the prop array of the object.
		/// </summary>
		/// <param name="flags">Typically only 'Savechangesflags.FORCE_SAVE' has any use here.
		/// The other two are for MAPI implemenations that are heavily caching.
		/// </param>
		public virtual void Save(SAVE flags)
		{
			// No Alive check here, so calling this on a row-only item fails on the null interface.
			_Properties.SaveChanges((uint)flags);
		}

		/// <summary>
		/// This function returns:
		///	a list of names, including property IDs, GUIDs, and property types, for the provided property IDs.
		/// Not all properties have names assigned. Properties without a name return an empty list.
		/// </summary>
		/// <param name="tags">Array of property taggs to have their information reitrieved for.
		/// The information includes the property ID/Name, and the GUID of the property set.</param>
		public CSCNamedID[] GetPropNamesFromIDs(PropTag[] tags)
		{
			CSCNamedID[] names = null;
			if(this.Alive)
			{
				SSPropTagArray proptags = null;
				if(tags!=null)
				{
					proptags = new SSPropTagArray(tags);
				}
				MMAPINAMEID[] names_ = null;
				// The name array is filled in the same order as the tags passed in.
				SCODE scode = _Properties.GetNamesFromIDs(ref proptags, System.Guid.Empty, 0, out names_);
				if(scode==SCODE.SUCCESS)
				{
					names = new CSCNamedID[names_.Length];
					for(int i=0; i<names_.Length;i++)
					{
						// Entries of any other kind are left null in the result.
						if(names_[i].ulKind==(uint)MNID.MNID_ID)
						{
							names[i] = new CSCNamedID(names_[i].Kind.lID, names_[i].lpguid);
						}
						else if(names_[i].ulKind==(uint)MNID.MNID_STRING)
						{
							names[i] = new CSCNamedID(names_[i].Kind.lpwstrName, names_[i].lpguid);
						}
					}
				}
				else
				{
					// When the item is not alive the method returns null rather than an empty
					// array.
					ThrowException("Getting names from ID's", scode);
				}
			}
			return names;
		}

		/// <summary>
		/// This function returns a list of the property types along with the property tags.
		/// </summary>
		/// <returns>An array of the available props.</returns>
		public virtual PropTag[] GetPropList()
		{
			PropTag[] props = null;
			if(this.Alive)
			{
				SSPropTagArray propList=null;
				MAPIDEF flags = 0;
				// Asking for the Unicode list reads PR_STORE_SUPPORT_MASK first, which may itself
				// cost a property call.
				if(this.SupportsUnicode)
				{
					flags = MAPIDEF.MAPI_UNICODE;
				}
				SCODE scode = _Properties.GetPropList(flags, out propList);
				if(scode == SCODE.SUCCESS)
				{
					props = new PropTag[propList.cValues];
					for(int i = 0; i < propList.cValues; i++)
						props[i] = (PropTag)propList.aulPropTag[i];
				}
				else
				{
					ThrowException("Getting property list", scode);
				}
			}
			return props;
		}

		/// <summary>
		/// Opens a property as an embedded table, Message, Stream, or Storage.
		/// </summary>
		/// <param name="tag">The Prop to open.</param>
		/// <param name="iid">The Interface ID of the prop to open.</param>
		/// <param name="flags">One or more flags from MAPIDEF.</param>
		/// <returns>An obj of the new open prop.</returns>
		public IUnknown OpenProperty(PropTag tag, Guid iid, MAPIDEF flags)
		{
			return this.OpenProperty(tag, iid, flags, true);
		}

		/// <summary>
		/// Opens a property as an embedded table, Message, Stream, or Storage.
		/// </summary>
		/// <param name="tag">The Prop to open.</param>
		/// <param name="iid">The Interface ID of the prop to open.</param>
		/// <param name="flags">One or more flags from MAPIDEF.</param>
		/// <param name="throwError">To throw an exception or not.</param>
		/// <returns>An obj of the new open prop.</returns>
		public IUnknown OpenProperty(PropTag tag, Guid iid, MAPIDEF flags, bool throwError)
		{
			IUnknown obj = null;
			if(this.Alive)
			{
				IIUnknown unk = null;
				SCODE scode = _Properties.OpenProperty(tag, iid, 0, flags, out unk);
				if(scode == SCODE.SUCCESS)
				{
					//setup the return object based on the IID of the requested interface
					if(iid.Equals(CSCTable.IID))
					{
						using(unk)
						{
							// The table wrapper takes the inner COM pointer before unk is disposed
							// at the end of the using block.
							CCMAPITable table = ((CCMAPITable)((CCUnknown)unk).COMPointer);
							obj = new CSCTable(table, null, this.Store, this.CSCSession);
						}
					}
					else if(iid.Equals(Identifiers.IID_IStream) || iid.Equals(Identifiers.IID_IStreamDocfile))
					{
						//If the unknown obj is derived from the library we can
						//cast it directly to its inner COM pointer, which is what we will return
						//The reason is that unk will be disposed, which would dissolve the COM
						//pointer if its InterfaceType was DotNet.
						if(unk.InterfaceType==InterfaceType.COM)
						{
							// Disposing the COM-origin wrapper leaves the returned inner stream
							// pointer usable, per the note above.
							using(unk)
							{
								obj = (IStreamWrap)((CCUnknown)unk).COMPointer;
							}
						}
						else
						{
							//We are .NET in origin, so obj already is the underling COM pointer.
							//We need to convert it to and IStreamWrap before returning.
							obj = StreamWrap.Initialize((Stream)unk);
						}
					}
					else if(iid.Equals(Identifiers.IID_IStorage))
					{
						if(unk.InterfaceType==InterfaceType.COM)
						{
							using(unk)
							{
								obj = (IStorageWrap)((CCUnknown)unk).COMPointer;
							}
						}
						else
						{
							//We are .NET in origin, so obj already is the underling COM pointer.
							obj = (IStorageWrap)unk;
						}
					}
					else if(iid.Equals(Identifiers.IID_IMessage))
					{
						if(unk.InterfaceType==InterfaceType.COM)
						{
							using(unk)
							{
								CCMessage message = (CCMessage)unk.COMPointer;
								obj = new CSCMessage(message, null, this.Store, this.CSCSession);
							}
						}
						else
						{
							//We are .NET in origin, so obj already is the underling message.
							obj = new CSCMessage((IIMessage)unk, null, this.Store, this.CSCSession);
						}
					}
					else
					{
						//none of the above iid's were requested so setup a "dumb" container
						obj = new CSCUnknown(unk, this.CSCSession);
					}
				}
				else if(throwError)
				{
					// With throwError false a failed open simply returns null.
					this.ThrowException("Opening property "+tag.ToString(), scode);
				}
			}
			return obj;
		}

		/// <summary>
		/// Gets a prop in this object.
		/// </summary>
		/// <param name="tag">The prop tag of the prop retirevd.</param>
		/// <returns>CSCValue obj of the Row.</returns>
		internal CSCValue GetProp(PropTag tag)
		{
			// Unlike the indexer, this also falls back to the live object when the row holds the
			// tag but yields null.
			CSCValue value = null;
			//Check: Does the "Row" already contain the prop?
			//Maybe return by the IMAPITable::Notify feature.
			if(_Row!=null)
			{
				//If the value is unsupported, Row will return null
				value = _Row[tag];
			}

			//Check: The row might have not included the value
			//Since all Exchange values are not always returned
			//in tables
			if(value==null)
			{
				//check to make sure not a "virgin"
				if(this.Alive)
				{
					CSCValue[] values = this.GetProps(new PropTag[]{tag});
					if(values.Length>0)
					{
						value = values[0];
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Get an array of values.
		/// </summary>
		/// <param name="tags">Single prop or array to be queried.</param>
		/// <returns>A CSCValue obj with information about the queried prop.</returns>
		public virtual CSCValue[] GetProps(PropTag[] tags)
		{
			CSCValue[] values = new CSCValue[0];
			if(this.Alive)
			{
				SSPropTagArray proptags = new SSPropTagArray(tags);
				SSPropValue[] values_ = null;
				SCODE scode = _Properties.GetProps(proptags, MAPIDEF.None, out values_);
				// Partial completion still returns values; the failed tags come back as error
				// values rather than throwing.
				if(scode == SCODE.SUCCESS || scode == SCODE.PARTIAL_COMPLETION)
				{
					values = new CSCValue[values_.Length];
					for(int i = 0; i < values_.Length; i++)
					{
						values[i] = CSCValue.GetValueObject(values_[i]);
					}
				}
				else
				{
					ThrowException("Getiing properties", scode);
				}
			}
			return values;
		}

		/// <summary>
		/// Set the prop or an array of props.
		/// </summary>
		/// <param name="valueArray">CSCValue obj.</param>
		/// <param name="proplemList">Receives the tags and error codes of the props that could not be set.</param>
		public virtual void SetProps(CSCValue[] valueArray, ref Hashtable proplemList)
		{
			if(this.Alive)
			{
				ArrayList valArray = new ArrayList();
				SSPropProblemArray problems = null;

				if(proplemList!=null)
				{
					problems = new SSPropProblemArray();
				}

				//Iterate through each value to be saved
				//Exclude if the value is a CSCErrorValue
				//or an "unsupported value". The Clone()
				//function in CSCRow sets "unsupported"
				//value as a CSCErrorValue.
				for(int i = 0; i < valueArray.Length; i++)
				{
					// Error values are dropped so a cloned row with unsupported entries can be
					// written back without failing the whole call.
					if(!(valueArray[i] is CSCErrorValue))
					{
						valArray.Add(new SSPropValue(valueArray[i].Tag, valueArray[i].TagValue));
					}
				}
				SSPropValue[] sValues = new SSPropValue[valArray.Count];
				valArray.CopyTo(sValues, 0);

				//Set the properties
				SCODE scode = _Properties.SetProps(sValues, ref problems);
				if(scode == SCODE.SUCCESS)
				{
					//If there was a problem with any of the properties
					//and if an error was provided, add then to the hash table
					if(problems!=null && problems.aProblem!=null)
					{
						for(int i = 0; i < problems.aProblem.Length; i++)
						{
							// Hashtable.Add throws if the same tag is reported twice.
							proplemList.Add(problems.aProblem[i].ulPropTag, problems.aProblem[i].scode);
						}
					}
				}
				else
				{
					ThrowException("Setting properties", scode);
				}
			}
		}

		/// <summary>
		/// Utility function that wraps the GetProp and GetProps functions.
		/// </summary>
		/// <param name="tag">Prop tag value.</param>
		/// <returns>Object value represented by the prop.</returns>
		private object GetTagValue(PropTag tag)
		{
			object value = null;
			CSCValue cscValue = this[tag];
			if(cscValue!=null)
			{
				if(cscValue is CSCErrorValue)
				{
					// The error value holds the SCODE as a signed int; it is converted back to
					// unsigned to compare with SCODE members.
					SCODE prop_error = (SCODE)ToolBox.IntToUint((int)cscValue.TagValue);
					// Not-enough-memory on a get means the value is too large for an inline read,
					// so text and binary tags are reread through a stream.
					if(prop_error==SCODE.MAPI_E_NOT_ENOUGH_MEMORY)
					{
						DataType type = ToolBox.IdentifyDataType(tag);
						if((type==DataType.PT_BINARY)||(type==DataType.PT_UNICODE)||(type==DataType.PT_STRING8))
						{
							IUnknown unk = this.OpenProperty(tag, Identifiers.IID_IStream, 0);
							if(unk!=null)
							{
								using(unk)
								{
									using(IStreamWrap stream = (IStreamWrap)unk)
									{
										switch(type)
										{
											case DataType.PT_STRING8:
												StreamReader ansiReader = new StreamReader(stream, Encoding.Default);
												value = ansiReader.ReadToEnd();
												break;
											case DataType.PT_UNICODE:
												StreamReader unicodeReader = new StreamReader(stream, Encoding.Unicode);
												value = unicodeReader.ReadToEnd();
												break;
											case DataType.PT_BINARY:
												byte[] data = new byte[stream.Length];
												stream.Read(data, 0, Convert.ToInt32(stream.Length));
												value = data;
												break;
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Any other error value falls through as null, so callers see their default
					// instead of the error.
					value = cscValue.TagValue;
				}
			}
			return value;
		}

		/// <summary>
		/// Utility function that wraps the GetProp and GetProps functions.
		/// </summary>
		/// <param name="primary">Prop tag value.</param>
		/// <param name="secondary">An alternative prop tag</param>
		/// <param name="defaultValue">Object to use if both tags were not found.</param>
		/// <returns>Object value represented by the prop.</returns>
		public object GetTagValue(PropTag primary, PropTag secondary, object defaultValue)
		{
			object obj = this.GetTagValue(primary);
			if(obj==null)
			{
				// The secondary tag is consulted only when the primary yields null, including when
				// it was an error value.
				obj = this.GetTagValue(secondary);
			}
			if(obj==null)
			{
				obj = defaultValue;
			}
			return obj;
		}

		/// <summary>
		/// Utility function that wraps the GetProp and GetProps functions.
		/// </summary>
		/// <param name="tag">Prop tag value.</param>
		/// <param name="defaultValue">Object to use if the tag was not found.</param>
		/// <returns>Object value represented by the prop.</returns>
		public object GetTagValue(PropTag tag, object defaultValue)
		{
			object obj = this.GetTagValue(tag);
			if(obj==null)
			{
				obj = defaultValue;
			}
			return obj;
		}

		/// <summary>
		/// Gets the extended error information for an error code.
		/// </summary>
		/// <param name="error">Hresult/SCODE</param>
		/// <returns>obj of a Mapierror</returns>
		public virtual CSCMAPIERROR GetLastError(SCODE error)
		{
			MMAPIERROR info=null;
			// 0x80000000 asks for Unicode text; stores that refuse it answer MAPI_E_BAD_CHARWIDTH
			// and get a second, narrow call.
			SCODE scode = _Properties.GetLastError((uint)error, Const.MAPI_UNICODE, out info);

			//Retry without the Unicode flag if it is not supported
			if(scode == SCODE.MAPI_E_BAD_CHARWIDTH)
			{
				scode = _Properties.GetLastError((uint)error, 0, out info);
			}

			//If the call failed, make a container
			if(scode != SCODE.SUCCESS)
			{
				// A failed lookup still yields an error object carrying the original code, so
				// callers never get null.
				info = new MMAPIERROR();
				info.LowLevelError = error;
			}
			return new CSCMAPIERROR(error, info);
		}

		/// <summary>
		/// Opens an Item. Some types may not support this method.
		/// </summary>
		public virtual void Open()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Closes an Item. Some types may not support this method.
		/// </summary>
		public virtual void Close()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Tear down the obj and the inner COM pointer.
		/// </summary>
		public override void Dispose()
		{
			// The reference is dropped first so nothing in this class uses it while the base tears
			// down the COM pointer.
			_Properties = null;
			base.Dispose ();
		}

		/// <summary>
		/// Internal use only.
		/// </summary>
		protected internal override void Revitalize(IIUnknown unk)
		{
			// The interface must be set before base revitalization marks the item alive.
			_Properties = ((IIMAPIProp)unk);
			base.Revitalize (unk);
		}
	}
}
