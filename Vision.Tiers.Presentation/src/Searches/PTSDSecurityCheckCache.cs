/*
 * Decides whether one Windows identity may read Exchange rows, and caches each answer by
 * security-descriptor checksum and then by folder checksum. CanRead sends an attachment to its
 * parent message. For a message with a non-empty descriptor, it calls CanReadSD only when the
 * entry is missing or its ten-minute timeout has passed, and otherwise reuses the cached bool.
 * Messages without a descriptor, and rows of any other type, get false.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Security;
using Vision.Tiers.Presentation.Attachments;

namespace Vision.Tiers.Presentation.Searches
{
	public class PTSDSecurityCheckCache
	{
		private PTWindowsIdentifier _WindowsID;
		/// <summary>
		/// Maps a descriptor checksum to a Hashtable, which maps a folder checksum to a
		/// PTCachedValue holding a bool. Entries are never removed, only refreshed in place.
		/// </summary>
		private Hashtable _CheckedSDs = new Hashtable();

		public PTSDSecurityCheckCache(PTWindowsIdentifier id)
		{
			_WindowsID = id;
		}

		/// <summary>
		/// Returns false for an empty descriptor. Otherwise it checks the effective descriptor
		/// against the identity's token with the given mask, and disposes the descriptor
		/// afterwards.
		/// </summary>
		private bool CanReadSD(PTExchangeMessage message)
		{
			if (message.SecurityDescriptor.Length > 0)
			{
				PTWin32ObjectSecurityDescriptor sdHelper = new PTWin32ObjectSecurityDescriptor(message);

				using (Microsoft.Win32.Security.SecurityDescriptor sd = sdHelper.EffectiveSecurityDescriptor)
				{
					return Microsoft.Win32.Security.Access.HasAccess(sd.Ptr, 2048u, this._WindowsID.WindowsID.Token);
				}
			}
			else
			{
				return false;
			}
		}

		internal bool CanRead(PTRow row)
		{

			bool retVal = false;
			#region attachment
			if (row is PTExchangeAttachment)
			{
				PTExchangeAttachment attachment = row as PTExchangeAttachment;

				// Recursive: an attachment is readable exactly when its parent is. A parent that
				// is neither an attachment nor a message yields false.
				retVal = CanRead(attachment.Parent);

			}
			#endregion
			#region Message
			else if (row is PTExchangeMessage)
			{
				PTExchangeMessage message = row as PTExchangeMessage;

				//Ignore mesages with no security descriptor
				if (message.SecurityDescriptor.Length > 0)
				{

					//filter by security descriptor
					Guid SDKey = message.SecurityDescriptorChecksum;

					if (!(this._CheckedSDs.Contains(SDKey)))
					{
						this._CheckedSDs.Add(SDKey, new Hashtable());
					}


					Hashtable FolderSet = (Hashtable)this._CheckedSDs[SDKey];

					FolderEntryID fID = new FolderEntryID(message.FolderIdentifier, message.StoreIdentifier);
					// Two messages that share a descriptor but sit in different folders get
					// separate entries, because the folder key is nested under the descriptor key.
					Guid FolderID = fID.CheckSum;

					if (!(FolderSet.Contains(FolderID)))
					{
						retVal = CanReadSD(message);

						PTCachedValue val = new PTCachedValue();

						val.Value = retVal;
						val.TimeOut = DateTime.Now.AddMinutes(10);

						FolderSet.Add(FolderID, val);
					}
					else
					{
						PTCachedValue val = (PTCachedValue)FolderSet[FolderID];

						if (val.TimeExpired)
						{
							retVal = CanReadSD(message);
							val.Value = retVal;
							// Example: checked at 09:00, the answer is reused until 09:10; the
							// next call after that re-runs CanReadSD and overwrites this entry.
							val.TimeOut = DateTime.Now.AddMinutes(10);
						}
						else
						{
							retVal = (bool)val.Value;
						}
					}
				}
			}
			#endregion

			return retVal;
		}
	}
}
