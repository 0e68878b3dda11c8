using Telerik.JustCode.NamingConventions;
using Xunit;

namespace Tests.Common
{
    public class NamingRulesTests
    {
        [Fact]
        public void PascalCaseAcceptsGoodNameAndCorrectsBadOne()
        {
            var rule = new PascalCaseRule();

            Assert.True(rule.Verify("MyValue", "", "").Matches);

            var result = rule.Verify("myValue", "", "");
            Assert.False(result.Matches);
            Assert.Equal("MyValue", result.CorrectName);
        }

        [Fact]
        public void PrefixIsKeptAndCaseIsCheckedAfterIt()
        {
            var result = new CamelCaseRule().Verify("m_MyValue", "m_", "");

            Assert.False(result.Matches);
            Assert.Equal("m_myValue", result.CorrectName);
        }
    }
}
