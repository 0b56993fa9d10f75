/*
 * Pins down the Utils string helpers: SplitString with and without a count, the comma-list
 * helpers, and the range that IsNumeric accepts.
 */
using bravavia.Common;
using Xunit;

namespace lanretix.Tests
{
    /// <summary>
    /// The string rules of bravavia.Common.Utils.
    /// </summary>
    public class UtilsTests
    {
        [Fact]
        public void SplitStringSplitsAndPadsToCount()
        {
            Assert.Equal(new[] { "a", "b" }, Utils.SplitString("a||b", "||"));
            Assert.Equal(new[] { "a" }, Utils.SplitString("a", "||"));
            // A blank input gives an empty array rather than one empty item; with a count of 3,
            // two items are padded with one "".
            Assert.Empty(Utils.SplitString(" ", "||"));
            Assert.Equal(new[] { "a", "b", "" }, Utils.SplitString("a||b", "||", 3));
        }

        [Fact]
        public void CommaListRules()
        {
            Assert.Equal("c,,a", Utils.RevString("a,,c"));
            Assert.Equal("a,b,c", Utils.RemoveStringLastStr("a,b,c,"));
            // RemoveStringLastStr drops empty items as well as a trailing comma, while
            // FilterLastStr removes only a final separator and leaves "" unchanged.
            Assert.Equal("a,b", Utils.RemoveStringLastStr("a,,b"));
            Assert.Equal("a,b", Utils.FilterLastStr("a,b,", ","));
            Assert.Equal("a,b", Utils.FilterLastStr("a,b", ","));
            Assert.Equal("", Utils.FilterLastStr("", ","));
        }

        [Fact]
        public void IsNumericAcceptsRoughIntRange()
        {
            Assert.True(Utils.IsNumeric("123456789"));
            // 1999999999 passes but 2147483648, one above int.MaxValue, fails; a negative
            // ten-digit value passes, while eleven digits or a letter fail.
            Assert.True(Utils.IsNumeric("1999999999"));
            Assert.False(Utils.IsNumeric("2147483648"));
            Assert.True(Utils.IsNumeric("-1234567890"));
            Assert.False(Utils.IsNumeric("12345678901"));
            Assert.False(Utils.IsNumeric("12a"));
        }
    }
}
