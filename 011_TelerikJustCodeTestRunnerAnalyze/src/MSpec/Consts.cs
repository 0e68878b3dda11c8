namespace Telerik.JustCode.TestRunner.Analyzers.Core.MSpec
{
    /// <summary>
    /// Definitions of testing method library names
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The full name of the BehaviorsAttribute
        /// </summary>
        public const string MSpecBehaviorsAttributeName = "Machine.Specifications.BehaviorsAttribute";

        /// <summary>
        /// The full name of the IgnoreAttribute
        /// </summary>
        public const string MSpecIgnoreAttributeName = "Machine.Specifications.IgnoreAttribute";

        /// <summary>
        /// The name of the It delegate used to define test methods
        /// </summary>
        public const string MSpecItDelegateName = "Machine.Specifications.It";

        /// <summary>
        /// The name of the Behaves_like delegate which represents a test class
        /// </summary>
        public const string MSpecBehavesLikeDelegateName = "Machine.Specifications.Behaves_like";
    }
}
