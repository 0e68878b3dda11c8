using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.XUnit
{
    /// <summary>
    /// xUnit tests: [Fact] methods and data-driven [Theory] methods of any class; a test whose
    /// attribute sets Skip is ignored.
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class XUnitTestAnalyzer : AttributeTestAnalyzer
    {
        public XUnitTestAnalyzer()
            : base("xUnit", new string[0], false, new[] { Consts.XUnitFactAttribute },
                new[] { Consts.XUnitTheoryAttribute, "Xunit.TheoryAttribute" }, null, "Skip")
        {
        }

        protected override TestMethodData Create(Classtype classtype, Member method, bool isDataDriven)
        {
            var data = XUnitTestMethodData.Create(classtype, method);
            data.IsDataDriven = isDataDriven;
            return data;
        }
    }
}
