/*
 * Checks StrongNameParser.ParseStrongName on a full fusion name, one whose token is the word null,
 * a bare name and an empty string, resetting the ref outputs before each call.
 */
using Telerik.JustCode.Services;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The strong name parser that the MSBuild support reads each resolved reference's fusion name with.
    /// </summary>
    public class StrongNameParserTests
    {
        [Fact]
        public void AFusionNameGivesNameVersionAndTokenAndABareNameOnlyTheName()
        {
            string name = null, version = null, token = null;
            StrongNameParser.ParseStrongName("System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", ref name, ref version, ref token);
            Assert.Equal(new[] { "System", "4.0.0.0", "b77a5c561934e089" }, new[] { name, version, token });

            // Reset so that a value left over from the previous call cannot pass for one this call
            // set.
            name = version = token = null;
            // PublicKeyToken=null is expected to leave token as a null reference, not the text
            // "null".
            StrongNameParser.ParseStrongName("MyLib, Version=1.2.0.0, Culture=neutral, PublicKeyToken=null", ref name, ref version, ref token);
            Assert.Equal(new[] { "MyLib", "1.2.0.0", null }, new[] { name, version, token });

            name = version = token = null;
            StrongNameParser.ParseStrongName("mscorlib", ref name, ref version, ref token);
            Assert.Equal(new[] { "mscorlib", null, null }, new[] { name, version, token });

            // Only name is reset here; the empty input is expected to leave it null.
            name = null;
            StrongNameParser.ParseStrongName("", ref name, ref version, ref token);
            Assert.Null(name);
        }
    }
}
