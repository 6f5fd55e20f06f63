/*
 * Tests the identifier types. It covers entry IDs used as dictionary keys after a BinaryFormatter
 * round trip, short-term identifiers passed through their string and byte forms, and primary keys
 * made from an int or a long. It also checks the type bits of property tags and the error codes
 * MAPIException carries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Vision.Common.Enums;
using Vision.Common.Exceptions;
using Vision.Common.Identifiers;
using Xunit;

namespace Vision.Common.Tests
{
	public class IdentifierTests
	{
		[Fact]
		public void MessageEntryIDCrossesRemotingAndStaysADictionaryKey()
		{
			// 5000000000 is above int.MaxValue, so this message key can only be held as a long.
			MessageEntryID sent = new MessageEntryID(new ItemPrimaryKey2(5000000000L), new ItemPrimaryKey2(7));
			MessageEntryID received;
			using (MemoryStream data = new MemoryStream())
			{
				new BinaryFormatter().Serialize(data, sent);
				data.Position = 0;
				received = (MessageEntryID)new BinaryFormatter().Deserialize(data);
			}

			Dictionary<EntryID, int> requests = new Dictionary<EntryID, int>();
			requests.Add(sent, 1);
			// Keys made from an int or a long of the same value name the same store.
			Assert.Equal(1, requests[new MessageEntryID(5000000000L, 7)]);
			Assert.Equal(1, requests[received]);
			Assert.Equal(sent.ToString(), received.ToString());
			// An attachment ID or a store ID built from the same message and store parts must be a
			// different key.
			Assert.False(requests.ContainsKey(new AttachmentEntryID(new ItemPrimaryKey2(0), sent.MesssageID, sent.StoreID)));
			Assert.False(requests.ContainsKey(new StoreEntryID(sent.StoreID)));
		}

		[Fact]
		public void ShortTermIdentifierRoundTripsThroughStringAndBytes()
		{
			Guid store = Guid.NewGuid();
			AttachmentShortTermIdentifier id = AttachmentShortTermIdentifier.Construct(3, 5000000000L, store);

			AttachmentShortTermIdentifier fromString = new AttachmentShortTermIdentifier(id.ToString());
			// The attachment's bytes are read by the message type. The test expects this to give
			// the same message identifier that Construct builds from the message number and store.
			MessageShortTermIdentifier fromBytes = new MessageShortTermIdentifier(id.ToByteArray());

			Assert.Equal(3L, fromString.AttachmentID.Identifier);
			Assert.Equal(5000000000L, fromString.MessageID.Identifier);
			Assert.Equal(store, fromString.StoreKey);
			Assert.Equal(MessageShortTermIdentifier.Construct(5000000000L, store).ToString(), fromBytes.ToString());
		}

		[Fact]
		public void PrimaryKeyBytesFollowTheTypeItWasMadeFrom()
		{
			ItemPrimaryKey2 fromInt = new ItemPrimaryKey2(42);
			ItemPrimaryKey2 fromLong = new ItemPrimaryKey2(42L);

			// A key made from an int yields 4 bytes and one made from a long yields 8, yet the two
			// compare equal and hash alike.
			Assert.Equal(BitConverter.GetBytes(42), fromInt.GetBytes());
			Assert.Equal(BitConverter.GetBytes(42L), fromLong.GetBytes());
			Assert.Equal(fromInt, fromLong);
			Assert.Equal(fromInt.GetHashCode(), fromLong.GetHashCode());
		}

		[Fact]
		public void PropertyTypeRules()
		{
			PropTag multiUnicode = (PropTag)0x8005101F;

			Assert.Equal(DataType.PT_UNICODE, multiUnicode.IdentifyDataType());
			Assert.True(multiUnicode.IsMultiValue());
			Assert.False(PropTag.PR_SUBJECT_W.IsMultiValue());
			// The id and the multi-value bit stay, only the type changes.
			Assert.Equal((PropTag)0x8005101E, multiUnicode.ChangeType(DataType.PT_STRING8));
			// ToolBox.ChangeType gives the same result as the extension method, mapping the
			// Unicode subject tag to its 8-bit form.
			Assert.Equal(PropTag.PR_SUBJECT_A, ToolBox.ChangeType(PropTag.PR_SUBJECT_W, DataType.PT_STRING8));
		}

		[Fact]
		public void MapiExceptionCarriesTheScode()
		{
			// The code is above int.MaxValue, so it is passed as the int with the same bits, and
			// IntToUint turns it back for the comparisons.
			MAPIException ex = new MAPIException("Opening property", ToolBox.UIntToint(0x8004010F));

			// Callers compare both codes with the SCODE: ErrorCode must not stay Win32Exception's E_FAIL.
			Assert.Equal(0x8004010Fu, ToolBox.IntToUint(ex.NativeErrorCode));
			Assert.Equal(0x8004010Fu, ex.ErrorCode.IntToUint());
		}
	}
}
