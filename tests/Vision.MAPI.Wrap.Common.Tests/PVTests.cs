/*
 * Checks how SSPropValue turns values into tagged properties and back. A theory round-trips one
 * value per tag type, including multi-valued strings and binaries, through the constructor and
 * TagValue. A PT_ERROR value must keep an SCODE above Int32's range. A value whose type does not
 * fit the tag throws PVDataValueParseExecption, carrying the tag and an InvalidCastException as
 * its inner exception.
 */
using System;
using System.Collections.Generic;
using Vision.Common;
using Vision.Common.Enums;
using Xunit;

namespace Vision.MAPI.Wrap.Common.Tests
{
    public class PVTests
    {
        /// <summary>
        /// Each row pairs a tag with a value of that tag's type. Assert.Equal compares arrays
        /// element by element, so the multi-valued rows check contents.
        /// </summary>
        public static IEnumerable<object[]> Values()
        {
            yield return new object[] { PropTag.PR_DISPLAY_NAME_W, "Jane Doe" };
            yield return new object[] { PropTag.PR_RECIPIENT_TYPE, 1 };
            yield return new object[] { PropTag.PR_CLIENT_SUBMIT_TIME, new DateTime(2010, 5, 4, 3, 2, 1) };
            yield return new object[] { PropTag.PR_ENTRYID, new byte[] { 0, 0, 0, 0, 7, 8 } };
            yield return new object[] { PropTag.PR_DISPLAY_NAME_W | PropTag.MV_FLAG, new[] { "a", "b" } };
            // MAPIXML copies a value by passing one SSPropValue's TagValue into the next.
            yield return new object[] { PropTag.PR_ENTRYID | PropTag.MV_FLAG, new object[] { new byte[] { 1 }, new byte[] { 2, 3 } } };
        }

        [Theory]
        [MemberData(nameof(Values))]
        public void ValueReadsBackThroughTagType(PropTag tag, object value)
        {
            SSPropValue prop = new SSPropValue(tag, value);

            Assert.Equal(tag, prop.ulPropTag);
            Assert.Equal(value, prop.TagValue);
        }

        [Fact]
        public void ErrorTagKeepsScodeAboveInt32()
        {
            PropTag tag = PropTag.PR_ENTRYID.ChangeType(DataType.PT_ERROR);

            SSPropValue prop = new SSPropValue(tag, SCODE.MAPIE_NOT_FOUND);

            // TagValue is an int for an error tag; IntToUint turns it back into the unsigned code
            // so it compares equal to the original SCODE.
            Assert.Equal(SCODE.MAPIE_NOT_FOUND, (SCODE)((int)prop.TagValue).IntToUint());
        }

        [Fact]
        public void ValueNotFittingTagTypeThrowsWithTag()
        {
            // A string cannot be held by PR_ENTRYID's binary type.
            PVDataValueParseExecption e = Assert.Throws<PVDataValueParseExecption>(() => new SSPropValue(PropTag.PR_ENTRYID, "text"));

            Assert.Equal(PropTag.PR_ENTRYID, e.Tag);
            Assert.IsType<InvalidCastException>(e.InnerException);
        }
    }
}
