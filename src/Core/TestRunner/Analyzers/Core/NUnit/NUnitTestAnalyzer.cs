using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.NUnit
{
    /// <summary>
    /// NUnit tests: [Test] methods (with [TestCase], [TestCaseSource], [Theory] and the combining
    /// attributes data-driven) of [TestFixture] classes or of classes that declare them; [Ignore].
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class NUnitTestAnalyzer : AttributeTestAnalyzer
    {
        public NUnitTestAnalyzer()
            : base("NUnit", new[] { Consts.NUnitTestFixtureAttributeName }, false, new[] { Consts.NUnitTestAttributeName },
                new[] { Consts.NUnitTestCaseAttributeName, Consts.NUnitTestCaseSourceAttributeName, Consts.NUnitTheoryAttributeName, Consts.NUnitCombinatorialAttributeName, Consts.NUnitSequentialAttributeName, Consts.NUnitPairwiseAttributeName },
                Consts.NUnitIgnoreAttributeName, null)
        {
        }

        protected override TestMethodData Create(Classtype classtype, Member method, bool isDataDriven)
        {
            var data = NUnitTestMethodData.Create(classtype, method);
            data.IsDataDriven = isDataDriven;
            return data;
        }
    }
}
