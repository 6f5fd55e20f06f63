using System;
using System.Collections.Generic;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using SysCommon = Vision.Common;

namespace Vision.Tiers.Presentation
{
	/// <summary>
	/// Class represents set properties
	/// </summary>
	internal class PTMAPIRow
	{
		#region DATA MEMBERS ***********************************************************************
		/// <summary>
		/// MAPI row object
		/// </summary>
		private SSRow _MapiRow;
		
		/// <summary>
		///  dictionary with values
		/// </summary>
		Dictionary<PropTag, SSPropValue> _Values = new Dictionary<PropTag, SSPropValue>();
		
		/// <summary>
		/// named props dictionary
		/// </summary>
		private Dictionary<PropTag, MMAPINAMEID> _NamedIDs;
		#endregion

		#region CONSTRUCTOR ************************************************************************
		/// <summary>
		/// Initializes a new instance of the PTMAPIRow class
		/// </summary>
		/// <param name="row">SSRow</param>
		/// <param name="namedIDs">Named properties for Collaboration data</param>
		internal PTMAPIRow(SSRow row, Dictionary<PropTag, MMAPINAMEID> namedIDs) : this(row.lpProps, namedIDs)
		{
		}
		/// <summary>
		/// Initializes a new instance of the PTMAPIRow class
		/// </summary>
		/// <param name="val">List of SSPropValue</param>
		/// <param name="namedIDs">Named properties for Collaboration data</param>
		internal PTMAPIRow(List<SSPropValue> val, Dictionary<PropTag, MMAPINAMEID> namedIDs) : this(val.ToArray(), namedIDs)
		{
		}
		/// <summary>
		/// Initializes a new instance of the PTMAPIRow class
		/// </summary>
		/// <param name="val">SSPropValue[]</param>
		/// <param name="namedIDs">Named properties for Collaboration data</param>
		internal PTMAPIRow(SSPropValue[] val, Dictionary<PropTag, MMAPINAMEID> namedIDs)
		{
			// When a tag appears more than once, the first value wins and later duplicates are
			// ignored, so Add never throws on a repeated tag.
			foreach(SSPropValue v in val)
			{
				if(!this._Values.ContainsKey(v.ulPropTag))
				{
					this._Values.Add(v.ulPropTag, v);	
				}			
			}
			// The named-ID map is kept by reference; a null map makes the Guid-based GetVal throw
			// when it enumerates the keys.
			this._NamedIDs = namedIDs;
		}
		#endregion

		#region METHODS ****************************************************************************

		#region GetVal
			/// <summary>
			/// Returns the value of a property tag in the row
			/// </summary>
			/// <param name="tag">Property tag</param>
			/// <param name="defaultVal">Default Value</param>
			/// <returns>Return the value or the default</returns>
			internal object GetVal(PropTag tag, object defaultVal)
			{
				object ret = defaultVal;
				// An exact tag match is preferred; the string fallback below is tried only when
				// the tag itself is absent.
				if(_Values.ContainsKey(tag))
				{
					ret = GetVal(this._Values[tag], defaultVal);
				}
				//Check if alterate SSPropValue is available with correct unicode config.
				else if(SysCommon.ToolBox.IdentifyDataType(tag) == DataType.PT_UNICODE)
				{
					// A Unicode request falls back to the same property stored as an 8-bit string,
					// so either form answers the lookup.
					PropTag newPropTag = SysCommon.ToolBox.ChangeType(tag,DataType.PT_STRING8);
					if(_Values.ContainsKey(newPropTag))
					{
						ret = GetVal(this._Values[newPropTag], defaultVal);
					}
				}
				else if(SysCommon.ToolBox.IdentifyDataType(tag) == DataType.PT_STRING8)
				{
					// An 8-bit string request falls back to the Unicode form; other data types get
					// no fallback and return the default.
					PropTag newPropTag = SysCommon.ToolBox.ChangeType(tag,DataType.PT_UNICODE);
					if(_Values.ContainsKey(newPropTag))
					{
						ret = GetVal(this._Values[newPropTag], defaultVal);
					}
				}
				return ret;
			}
			/// <summary>
			/// Returns the value of a property unless it is missing or an error
			/// </summary>
			/// <param name="val">Property value</param>
			/// <param name="defaultVal">Default Value</param>
			/// <returns>Return the value or the default</returns>
			internal object GetVal(SSPropValue val, object defaultVal)
			{
				// A value whose tag carries the error type counts as missing, so the caller
				// receives the default rather than an error payload.
				if(val != null && SysCommon.ToolBox.IdentifyDataType(val.ulPropTag) != DataType.PT_ERROR)
				{
					return val.TagValue;
				}
				else
				{
					return defaultVal;
				}
			}

			/// <summary>
			/// Returns a value in row based on guid, type and id
			/// </summary>
			/// <remarks>Used to retrieve collaboration data, such as contacts, appointment</remarks>
			/// <param name="namedIDRange">Guid to find</param>
			/// <param name="id">ID</param>
			/// <param name="defaultVal">Default Value</param>
			/// <returns>Return the value or the default</returns>
			internal object GetVal(Guid namedIDRange, int id, object defaultVal)
			{
				object ret = defaultVal;
				foreach(PropTag val in _NamedIDs.Keys)
				{
					// Only named properties identified by a numeric ID (ulKind 0) are matched;
					// string-named entries are skipped.
					if(_NamedIDs[val].lpguid == namedIDRange &&
						_NamedIDs[val].ulKind == 0 &&
						_NamedIDs[val].Kind.lID == id)
					{
						ret = GetVal(val, defaultVal);
						// The first matching tag in dictionary order is used; its value still
						// passes through the Unicode/8-bit fallback.
						break;
					}
				}
				
				return ret;
			}

		#endregion
		#endregion
	}
}
