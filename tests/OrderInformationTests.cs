/*
 * Checks how order information prints: a regular order adds "-sub" only for a nonzero sub-order,
 * and alphabetic and expert orders show the upper-cased prefix followed by the id.
 */
using Traceability;
using Xunit;

public class OrderInformationTests
{
    [Theory]
    [InlineData(5, "1234-5")]
    [InlineData(0, "1234")]
    public void RegularOrderInformation_ShowsSubOrderOnlyWhenSet(int subOrderId, string expected)
    {
        Assert.Equal(expected, new RegularOrderInformation(1234, subOrderId, true).ToString());
    }

    [Fact]
    public void AlphabeticAndExpertOrderInformation_ShowUpperCasePrefixAndOrderId()
    {
        Assert.Equal("C42", new AlphabeticOrderInformation(42, "c").ToString());
        Assert.Equal("E42", new ExpertOrderInformation(42, "e").ToString());
    }
}
