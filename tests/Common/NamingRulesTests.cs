/*
 * Checks what the naming rules return from Verify: whether a name matches, and which corrected
 * name is suggested. The second argument is the prefix.
 */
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
            // The prefix m_ is kept and the case rule applies to what follows it, so MyValue
            // becomes myValue.
            var result = new CamelCaseRule().Verify("m_MyValue", "m_", "");

            Assert.False(result.Matches);
            Assert.Equal("m_myValue", result.CorrectName);
        }

        [Fact]
        public void DigitAfterPrefixAndEscapeOnlyNamesAreKeptInTheSuggestion()
        {
            // A digit right after the prefix has no case. Camel and Pascal case leave the name
            // unchanged, while sentence underscore lowers the rest.
            Assert.Equal("m_1Value", new CamelCaseRule().Verify("m_1Value", "m_", "").CorrectName);
            Assert.Equal("m_1Value", new PascalCaseRule().Verify("m_1Value", "m_", "").CorrectName);
            Assert.Equal("m_1value", new SentenceUnderscoreRule().Verify("m_1Value", "m_", "").CorrectName);
            // With no prefix, the leading underscore is dropped and AB becomes Ab.
            Assert.Equal("Ab", new SentenceUnderscoreRule().Verify("_AB", "", "").CorrectName);
            Assert.Equal("a.b", new LowerCaseUnderscoreRule().Verify("a.B", "", "").CorrectName);

            foreach (var rule in new NamingRuleBase[] { new CamelCaseRule(), new PascalCaseRule(), new SentenceUnderscoreRule() })
            {
                // A name made only of the escape character comes back unchanged from each of these
                // three rules.
                Assert.Equal("@", rule.Verify("@", "", "").CorrectName);
            }
        }
    }
}
