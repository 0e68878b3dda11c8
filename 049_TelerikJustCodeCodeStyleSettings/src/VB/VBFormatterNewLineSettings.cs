/*
 * Holds only two public constants that set the new-line count before types to exactly 1, with no
 * serialized members.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
  [DataContract( Namespace = "" )]
  public class VBFormatterNewLineSettings : IStandardDiffMergeStrategy
  {
    public const int MinNewLinesBeforeTypes = 1;
    public const int MaxNewLinesBeforeTypes = 1;
  }
}
