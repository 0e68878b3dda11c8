namespace Telerik.JustCode.TestRunner.Analyzers.Core.MsTest
{
    /// <summary>
    /// Definitions of testing method library names
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The name of the TestClassAttribute
        /// </summary>
        public const string MsTestTestClassAttributeName
            = "Microsoft.VisualStudio.TestTools.UnitTesting.TestClassAttribute";

        /// <summary>
        /// The name of the TestMethodAttribute
        /// </summary>
        public const string MsTestTestMethodAttributeName
            = "Microsoft.VisualStudio.TestTools.UnitTesting.TestMethodAttribute";

        /// <summary>
        /// The name of the IgnoreAttribute
        /// </summary>
        public const string MsTestIgnoreAttributeName
            = "Microsoft.VisualStudio.TestTools.UnitTesting.IgnoreAttribute";

        /// <summary>
        /// The name of the DataSourceAttribute
        /// </summary>
        public const string MsTestDataSourceAttributeName
            = "Microsoft.VisualStudio.TestTools.UnitTesting.DataSourceAttribute";
    }
}
