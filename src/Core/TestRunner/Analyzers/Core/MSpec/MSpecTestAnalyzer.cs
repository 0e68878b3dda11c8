using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MSpec
{
    /// <summary>
    /// Machine.Specifications tests: a context is a class with fields of the delegate type It or
    /// Behaves_like&lt;B&gt; (and no [Behaviors]); each It field is a specification, and a Behaves_like
    /// field gives the context each specification of the behaviors class B. [Ignore] on the class or the
    /// field ignores it.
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
            return !classtype.HasAttribute(Consts.MSpecBehaviorsAttributeName)
                && classtype.GetDeclaredMembers().Values.Any(member => this.IsTestMethod(member, out ignored) || member.IsFieldOfType(Consts.MSpecBehavesLikeDelegateName));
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

            var behaviors = method != null && method.IsFieldOfType(Consts.MSpecBehavesLikeDelegateName) ? method.GetFieldTypeArgument() : null;
            foreach (var specification in behaviors == null ? Enumerable.Empty<Member>() : behaviors.GetDeclaredMembers().Values.Where(m => this.IsTestMethod(m, out isIgnored)))
            {
                this.IsTestMethod(specification, out isIgnored);
                var field = MSpecTestMethodData.Create(classtype, method);
                var data = MSpecBehaviorTestMethodData.Create(TestMethodData.Create(classtype, specification));
                data.MethodCodeSpan = field.MethodCodeSpan;
                data.MethodNameCodeSpan = field.MethodNameCodeSpan;
                data.MethodFilePath = field.MethodFilePath;
                data.IsMethodIgnored = isIgnored || method.HasAttribute(Consts.MSpecIgnoreAttributeName);
                data.UniqueRunnerIdentifier = this.UniqueRunnerIdentifier;
                data.BehavesLikeFieldTestData = field;
                data.BehaviorSpecificationTestData = MSpecTestMethodData.Create(behaviors, specification);
                yield return data;
            }
        }
    }
}
