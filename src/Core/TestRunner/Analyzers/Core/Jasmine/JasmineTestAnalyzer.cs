using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.Jasmine
{
    /// <summary>
    /// Jasmine specs: the calls <c>it("name", ...)</c> inside <c>describe("suite", ...)</c> calls. A spec's
    /// class is its suites' names joined by spaces, and its full name that and its own name, as Jasmine
    /// names them. <c>xit</c>, or a spec in an <c>xdescribe</c>, is ignored. Specs of the same full name
    /// are told apart by their order.
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class JasmineTestAnalyzer : ScriptTestAnalyzer
    {
        public JasmineTestAnalyzer()
            : base("Jasmine")
        {
        }

        protected override IEnumerable<TestMethodData> FindTests(Script script)
        {
            var found = new List<JasmineTestMethodData>();
            foreach (var call in script.Calls)
            {
                string callee = script.Callee(call);
                string name = script.Name(call);
                var suites = script.EnclosingCalls(call).Where(c => script.Name(c) != null && (script.Callee(c) == "describe" || script.Callee(c) == "xdescribe")).Reverse().ToList();
                if (name == null || (callee != "it" && callee != "xit") || suites.Count == 0)
                {
                    continue;
                }

                string suite = string.Join(" ", suites.Select(script.Name));
                var data = this.Create<JasmineTestMethodData>(script, call, suite, name, callee == "xit" || suites.Any(c => script.Callee(c) == "xdescribe"));
                data.FullSpecName = suite + " " + name;
                data.OccurrenceOrder = found.Count(t => t.FullSpecName == data.FullSpecName);
                data.References = script.References;
                found.Add(data);
            }

            return found;
        }
    }
}
