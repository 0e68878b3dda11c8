using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MSpec
{
    /// <summary>
    /// Machine.Specifications tests: a context is a class with fields of the delegate type It (and no
    /// [Behaviors]); each It field is a specification. [Ignore] on the class or the field ignores it.
    /// </summary>
    [Export(typeof(IUnitTestAnalyzer))]
    public class MSpecTestAnalyzer : IAdvancedUnitTestAnalyzer
    {
        public string UniqueRunnerIdentifier
        {
            get { return "MSpec"; }
        }

        public IEnumerable<string> SupportedLanguageNames
        {
            get { return new[] { LanguageNames.CSharp, LanguageNames.VisualBasic }; }
        }

        /// <summary>
        /// The engine reads no project references, so the framework is always looked for.
        /// </summary>
        public bool IsActiveTestFramework()
        {
            return true;
        }

        public bool IsTestMethod(Member method, out bool isIgnored)
        {
            isIgnored = method.HasAttribute(Consts.MSpecIgnoreAttributeName);
            return method.IsFieldOfType(Consts.MSpecItDelegateName);
        }

        public bool IsTestClass(Classtype classtype, out bool isIgnored)
        {
            bool ignored;
            isIgnored = classtype.HasAttribute(Consts.MSpecIgnoreAttributeName);
            return !classtype.HasAttribute(Consts.MSpecBehaviorsAttributeName) && classtype.GetDeclaredMembers().Values.Any(member => this.IsTestMethod(member, out ignored));
        }

        public IEnumerable<TestMethodData> GetTestMethods(Classtype classtype, Member method)
        {
            bool isIgnored;
            if (method != null && this.IsTestMethod(method, out isIgnored))
            {
                var data = MSpecTestMethodData.Create(classtype, method);
                data.IsMethodIgnored = isIgnored;
                data.UniqueRunnerIdentifier = this.UniqueRunnerIdentifier;
                yield return data;
            }
        }
    }
}
