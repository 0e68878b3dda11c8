namespace Telerik.JustCode.TestRunner.Analyzers.Core.MbUnit
{
    /// <summary>
    /// Definitions of testing method library names
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The name of the MbUnit v2 assembly
        /// </summary>
        public const string MbUnutV2AssemblyName = "MbUnit.Framework";

        /// <summary>
        /// The name of the MbUnitTestFramework v3 attribute used to distinguish a v3 assembly
        /// </summary>
        public const string MbUnitV3DisctinctionAttributeName = "MbUnit.Core.MbUnitTestFramework";

        /// <summary>
        /// The name of the MbUnit v3 assembly
        /// </summary>
        public const string MbUnitV3AssemblyName = "MbUnit";

        /// <summary>
        /// The name of the TestAttribute
        /// </summary>
        public const string MbUnitTestAttributeName = "MbUnit.Framework.TestAttribute";

        /// <summary>
        /// The name of the RowTestAttribute
        /// </summary>
        public const string MbUnitRowTestAttributeName = "MbUnit.Framework.RowTestAttribute";

        /// <summary>
        /// The name of the RowAttribute
        /// </summary>
        public const string MbUnitRowAttributeName = "MbUnit.Framework.RowAttribute";

        /// <summary>
        /// The name of the IgnoreAttribute
        /// </summary>
        public const string MbUnitIgnoreAttributeName = "MbUnit.Framework.IgnoreAttribute";

        /// <summary>
        /// The name of the TestFixtureAttribute
        /// </summary>
        public const string MbUnitTestFixtureAttributeName = "MbUnit.Framework.TestFixtureAttribute";

        /// <summary>
        /// The name of the StaticTestFactoryAttribute used in MbUnitV3
        /// </summary>
        public const string MbUnitV3StaticTestFactoryAttribute = "MbUnit.Framework.StaticTestFactoryAttribute";

        /// <summary>
        /// The name of the DynamicTestFactoryAttribute used in MbUnitV3
        /// </summary>
        public const string MbUnitV3DynamicTestFactoryAttribute = "MbUnit.Framework.DynamicTestFactoryAttribute";
    }
}
