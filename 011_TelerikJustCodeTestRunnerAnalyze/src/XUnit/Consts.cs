/*
 * Holds the xUnit assembly name and the full type names of the Fact, Theory and InlineData
 * attributes, for matching by name.
 */
namespace Telerik.JustCode.TestRunner.Analyzers.Core.XUnit {
  public class Consts {
    public const string XUnitAssemblyName = "xunit";
    public const string XUnitFactAttribute = "Xunit.FactAttribute";
    public const string XUnitTheoryAttribute = "Xunit.Extensions.TheoryAttribute";
    public const string XUnitInlineDataAttribute = "Xunit.Extensions.InlineDataAttribute";
  }
}
