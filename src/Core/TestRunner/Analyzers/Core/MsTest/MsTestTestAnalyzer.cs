/*
 * Sets up the attribute analyzer for MSTest. A class counts as a test class only if it has the
 * test class attribute, a method counts as a test only if it has the test method attribute, and
 * the ignore attribute marks either one as ignored.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MsTest
{
    /// <summary>
    /// MSTest tests: [TestMethod] methods ([DataSource] ones data-driven) of [TestClass] classes; [Ignore].
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class MsTestTestAnalyzer : AttributeTestAnalyzer
    {
        public MsTestTestAnalyzer()
            : base("MSTest", new[] { Consts.MsTestTestClassAttributeName }, true, new[] { Consts.MsTestTestMethodAttributeName },
                new string[0], Consts.MsTestIgnoreAttributeName, null)
        {
        }

        protected override TestMethodData Create(Classtype classtype, Member method, bool isDataDriven)
        {
            var data = MsTestTestMethodData.Create(classtype, method);
            // The base class gets an empty data-driven list, so isDataDriven is always false here;
            // the DataSource attribute decides it instead.
            data.IsDataDriven = method.HasAttribute(Consts.MsTestDataSourceAttributeName);
            return data;
        }
    }
}
