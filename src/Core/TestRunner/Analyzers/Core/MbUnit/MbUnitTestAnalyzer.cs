using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MbUnit
{
    /// <summary>
    /// MbUnit tests: [Test] and data-driven [RowTest] / [Row] methods of [TestFixture] classes or of
    /// classes that declare them; [Ignore].
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class MbUnitTestAnalyzer : AttributeTestAnalyzer
    {
        public MbUnitTestAnalyzer()
            : base("MbUnit", new[] { Consts.MbUnitTestFixtureAttributeName }, false, new[] { Consts.MbUnitTestAttributeName },
                new[] { Consts.MbUnitRowTestAttributeName, Consts.MbUnitRowAttributeName }, Consts.MbUnitIgnoreAttributeName, null)
        {
        }

        protected override TestMethodData Create(Classtype classtype, Member method, bool isDataDriven)
        {
            var data = MbUnitTestMethodData.Create(classtype, method);
            data.IsDataDriven = isDataDriven;
            return data;
        }
    }
}
