using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    /// <summary>
    /// Finds the tests of a framework that marks them with attributes: a test method carries one of
    /// the test attributes (a data-driven one runs once per data row), a test class carries the
    /// fixture attribute or, where the framework does not need it, declares a test method. A test or
    /// class is ignored when it carries the ignore attribute (or sets the skip argument of its test
    /// attribute).
    /// </summary>
    public abstract class AttributeTestAnalyzer : IAdvancedUnitTestAnalyzer
    {
        private readonly string[] fixtureAttributes;
        private readonly bool fixtureAttributeRequired;
        private readonly string[] testAttributes;
        private readonly string[] dataDrivenAttributes;
        private readonly string ignoreAttribute;
        private readonly string skipArgument;

        protected AttributeTestAnalyzer(string uniqueRunnerIdentifier, string[] fixtureAttributes, bool fixtureAttributeRequired,
            string[] testAttributes, string[] dataDrivenAttributes, string ignoreAttribute, string skipArgument)
        {
            this.UniqueRunnerIdentifier = uniqueRunnerIdentifier;
            this.fixtureAttributes = fixtureAttributes;
            this.fixtureAttributeRequired = fixtureAttributeRequired;
            this.testAttributes = testAttributes;
            this.dataDrivenAttributes = dataDrivenAttributes;
            this.ignoreAttribute = ignoreAttribute;
            this.skipArgument = skipArgument;
        }

        public string UniqueRunnerIdentifier { get; private set; }

        public IEnumerable<string> SupportedLanguageNames
        {
            get { return new[] { LanguageNames.CSharp, LanguageNames.VisualBasic }; }
        }

        /// <summary>
        /// The engine reads no project references, so every framework is looked for.
        /// </summary>
        public bool IsActiveTestFramework()
        {
            return true;
        }

        public bool IsTestClass(Classtype classtype, out bool isIgnored)
        {
            isIgnored = this.ignoreAttribute != null && classtype.HasAttribute(this.ignoreAttribute);
            bool ignoredMethod;
            return this.fixtureAttributes.Any(name => classtype.HasAttribute(name))
                || !this.fixtureAttributeRequired && classtype.GetDeclaredMembers().Values.Any(member => this.IsTestMethod(member, out ignoredMethod));
        }

        public bool IsTestMethod(Member method, out bool isIgnored)
        {
            isIgnored = this.ignoreAttribute != null && method.HasAttribute(this.ignoreAttribute)
                || this.skipArgument != null && this.testAttributes.Any(name => method.HasAttribute(name, this.skipArgument));
            return method.Symbol is Microsoft.CodeAnalysis.IMethodSymbol && this.testAttributes.Concat(this.dataDrivenAttributes).Any(name => method.HasAttribute(name));
        }

        public IEnumerable<TestMethodData> GetTestMethods(Classtype classtype, Member method)
        {
            bool isIgnored;
            if (method != null && this.IsTestMethod(method, out isIgnored))
            {
                var data = this.Create(classtype, method, this.dataDrivenAttributes.Any(name => method.HasAttribute(name)));
                data.IsMethodIgnored = isIgnored;
                data.UniqueRunnerIdentifier = this.UniqueRunnerIdentifier;
                yield return data;
            }
        }

        protected abstract TestMethodData Create(Classtype classtype, Member method, bool isDataDriven);
    }
}
