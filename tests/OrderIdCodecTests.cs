/*
 * Pins down OrderIdCodec's rules: it parses "order-suborder" text with clamping, checks ranges
 * when composing, packs alphabetic prefixes above 10^12, splits numeric user ids, and keeps
 * timestamps to the minute.
 */
using System;
using Traceability;
using Xunit;

public class OrderIdCodecTests
{
    [Theory]
    [InlineData("A12b3-4x", 123, 4)]          // non-digits stripped
    [InlineData("123456789012-150", 9999999999, 99)] // order id and sub-order id clamped
    [InlineData("12-3-4", 12, 3)]             // text after a second dash ignored
    [InlineData("77", 77, 0)]                 // no dash at all
    public void ParseOrderString_ReadsOrderAndSubOrder(string orderString, long expectedOrderId, int expectedSubOrderId)
    {
        // "A12b3-4x" loses its non-digits to give 123 and 4, while "123456789012-150" is clamped
        // to the maxima 9999999999 and 99.
        OrderIdCodec.ParseOrderString(orderString, out long orderId, out int subOrderId);

        Assert.Equal(expectedOrderId, orderId);
        Assert.Equal(expectedSubOrderId, subOrderId);
    }

    [Theory]
    [InlineData(-1, 0, "orderId", "0-9999999999")]
    [InlineData(10000000000, 0, "orderId", "0-9999999999")]
    [InlineData(1, 100, "subOrderId", "0-99")]
    public void ComposeOrderNumber_OutOfRange_ThrowsWithRangeMessage(long orderId, int subOrderId, string name, string range)
    {
        // StartsWith is used because ArgumentException appends the parameter name to the formatted
        // message.
        var exception = Assert.Throws<ArgumentException>(() => OrderIdCodec.ComposeOrderNumber(orderId, subOrderId));

        Assert.Equal(name, exception.ParamName);
        Assert.StartsWith(string.Format(TraceabilityStrings.OrderRangeMessage, name, range), exception.Message);
    }

    [Theory]
    [InlineData("  c42", true, "c")]
    [InlineData("B7", true, "b")]
    [InlineData("1abc", false, "")]
    public void ParseAlphabeticPrefix_TakesFirstLetter(string orderString, bool expected, string expectedPrefix)
    {
        // Leading spaces are skipped and the letter is lower-cased; a leading digit gives false
        // with an empty prefix.
        Assert.Equal(expected, OrderIdCodec.ParseAlphabeticPrefix(orderString, out string prefix));
        Assert.Equal(expectedPrefix, prefix);
    }

    [Fact]
    public void PrefixedId_RoundTripsWithinAlphabeticBounds()
    {
        // Prefix index (a = 0, c = 2) times 10^6 plus the id is added to 10^12, so z with 999999
        // gives 1000025999999, the upper bound checked below.
        long userId = OrderIdCodec.ComposePrefixedId(42, "c");

        Assert.Equal(1000002000042, userId);
        Assert.True(OrderIdCodec.IsAlphabeticUserId(userId));
        Assert.Equal(42, OrderIdCodec.SplitAlphabeticUserId(userId, out string prefix));
        Assert.Equal("c", prefix);
        Assert.False(OrderIdCodec.IsAlphabeticUserId(999999999999));
        Assert.True(OrderIdCodec.IsAlphabeticUserId(1000000000000));
        Assert.True(OrderIdCodec.IsAlphabeticUserId(1000025999999));
        Assert.False(OrderIdCodec.IsAlphabeticUserId(1000026000000));
    }

    [Theory]
    [InlineData(123405, 1234, 5, true)]
    [InlineData(999999999999, 9999999999, 99, true)]
    [InlineData(1000000000000, 10000000000, 0, false)]
    [InlineData(-1, 0, -1, false)]
    public void SplitUserId_FlagsIdsOutsideNumericRange(long userId, long expectedOrderId, int expectedSubOrderId, bool expectedValid)
    {
        // The last two digits are the sub-order; -1 gives 0 and -1 because division truncates
        // toward zero, and the value is flagged invalid.
        OrderIdCodec.SplitUserId(userId, out long orderId, out int subOrderId, out bool valid);

        Assert.Equal(expectedOrderId, orderId);
        Assert.Equal(expectedSubOrderId, subOrderId);
        Assert.Equal(expectedValid, valid);
    }

    [Fact]
    public void TimeStamp_RoundTripsToTheMinute()
    {
        var time = new DateTime(2026, 12, 14, 10, 30, 45, DateTimeKind.Local);

        // The 45 seconds are lost because a timestamp holds whole minutes.
        Assert.Equal(new DateTime(2026, 12, 14, 10, 30, 0, DateTimeKind.Local), OrderIdCodec.FromTimeStamp(OrderIdCodec.ToTimeStamp(time)));
    }
}
