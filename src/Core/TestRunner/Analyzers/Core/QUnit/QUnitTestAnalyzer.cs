using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.QUnit
{
    /// <summary>
    /// QUnit tests: the calls <c>test</c>, <c>asyncTest</c> (or <c>QUnit.test</c>, <c>QUnit.asyncTest</c>;
    /// <c>QUnit.skip</c> is an ignored test), each in the module that the last <c>module("name")</c>
    /// call before it opened (the script's name before any). Tests of the same name in a module are
    /// told apart by their order. The framework file is the script's reference whose name holds "qunit".
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class QUnitTestAnalyzer : ScriptTestAnalyzer
    {
        private static readonly string[] tests = { "test", "asyncTest", "QUnit.test", "QUnit.asyncTest", "QUnit.skip" };

        public QUnitTestAnalyzer()
            : base("QUnit")
        {
        }

        protected override IEnumerable<TestMethodData> FindTests(Script script)
        {
            string module = script.Classtype.GetNameString();
            var found = new List<QUnitTestMethodData>();
            foreach (var call in script.Calls)
            {
                string callee = script.Callee(call);
                string name = script.Name(call);
                if (name != null && (callee == "module" || callee == "QUnit.module"))
                {
                    module = name;
                }
                else if (name != null && tests.Contains(callee))
                {
                    var data = this.Create<QUnitTestMethodData>(script, call, module, name, callee == "QUnit.skip");
                    data.ExactTestName = name;
                    data.OccurrenceOrder = found.Count(t => t.ClassName == module && t.ExactTestName == name);
                    data.References = script.References;
                    data.FrameworkFile = script.References.FirstOrDefault(r => r.ToLowerInvariant().Contains("qunit"));
                    found.Add(data);
                }
            }

            return found;
        }
    }
}
