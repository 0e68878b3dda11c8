/*
 * Formats VB.NET text through the inherited FormattingServiceTests.Format, fixed to the Visual
 * Basic language. Broken is a deliberately misindented sample that covers modules, classes,
 * If/ElseIf, For Each, Select Case and With. The tests compare its output under default
 * VBCodeStyleSettings with the output when single indentation or blank-line options are switched.
 * Output uses "\n" line endings, so expectations in verbatim strings drop "\r".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.VBFormatter
{
    /// <summary>
    /// VB.NET text formatted through the formatting service of an in-process engine, as the host example and
    /// the option pages do.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class VBFormatterTests : FormattingServiceTests
    {
        string Format(string text, VBCodeStyleSettings settings = null)
        {
            // A null settings value is passed on as is, leaving the choice to the base Format.
            return this.Format(text, LanguageNames.VisualBasic, settings);
        }

        const string Broken =
@"Module Program
Sub Main()
      Run(3)
End Sub
End Module
Public Class Sample
  Private count As Integer
Public Sub Run(n As Integer)
If n > 2 Then
count = n
      ElseIf n = 1 Then
count = 1
Else
    count = 0
End If
For Each item In New Integer() {1, 2}
count += item
Next
Select Case count
Case 1
Console.WriteLine(""one"")
   Case Else
Console.WriteLine(""other"")
End Select
With Console.Out
.WriteLine(count)
End With
End Sub
End Class";

        [Fact]
        public void DefaultSettingsIndentBlocksCasesAndDeclarations()
        {
            // Expected result: four spaces per nesting level, and a blank line inserted between
            // End Module and the class.
            string expected =
@"Module Program
    Sub Main()
        Run(3)
    End Sub
End Module

Public Class Sample
    Private count As Integer
    Public Sub Run(n As Integer)
        If n > 2 Then
            count = n
        ElseIf n = 1 Then
            count = 1
        Else
            count = 0
        End If
        For Each item In New Integer() {1, 2}
            count += item
        Next
        Select Case count
            Case 1
                Console.WriteLine(""one"")
            Case Else
                Console.WriteLine(""other"")
        End Select
        With Console.Out
            .WriteLine(count)
        End With
    End Sub
End Class";
            // Verbatim strings take the source file's line endings, so "\r\n" is folded to match
            // the formatter's "\n".
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(Broken));
        }

        [Fact]
        public void CaseSettingsChangeTheIndentationOfSelect()
        {
            var settings = new VBCodeStyleSettings();
            settings.Indentation.CaseLabelIndent = false;
            settings.Indentation.CaseIndent = false;

            // With both case options off, the Case labels and their bodies sit at the Select's own
            // column of eight spaces.
            Assert.Contains("        Select Case count\n        Case 1\n        Console.WriteLine(\"one\")\n        Case Else\n", this.Format(Broken, settings));
        }

        [Fact]
        public void BlocksStayWhenBlockIndentIsOff()
        {
            var settings = new VBCodeStyleSettings();
            settings.Indentation.BlockIndent = false;

            // With BlockIndent off, every line ends up at column 0.
            Assert.Equal("Module Program\nSub Main()\nRun(3)\nEnd Sub\nEnd Module", this.Format("Module Program\n  Sub Main()\n      Run(3)\n  End Sub\nEnd Module", settings));
        }

        [Fact]
        public void BlankLinesAfterSubsFollowTheSetting()
        {
            var settings = new VBCodeStyleSettings();
            settings.BlankLineSettings.MinBlankLinesAfterSubDeclaration = 1;

            string text = "Class Sample\nSub A()\nEnd Sub\nSub B()\nEnd Sub\nEnd Class";
            // A minimum of one blank line adds one after each End Sub, including before End Class;
            // by default none is added.
            Assert.Equal("Class Sample\n    Sub A()\n    End Sub\n\n    Sub B()\n    End Sub\n\nEnd Class", this.Format(text, settings));
            Assert.Equal("Class Sample\n    Sub A()\n    End Sub\n    Sub B()\n    End Sub\nEnd Class", this.Format(text));
        }

        [Fact]
        public void CommentAndDirectiveLinesKeepTheColumnsTheirFormattersGive()
        {
            string text =
@"Class Sample
#Region ""Fields""
      ' the count
Private count As Integer
'Private old As Integer
  #End Region
Sub Run()
#If DEBUG Then
Console.WriteLine(count)
#Else
      Console.WriteLine(0)
#End If
End Sub
End Class";
            // The comment above a field takes the code's indent, while the commented-out code and
            // #End Region keep their columns. The #If DEBUG branch line stays at column 0, and the
            // #Else branch line is indented.
            string expected =
@"Class Sample
#Region ""Fields""
    ' the count
    Private count As Integer
'Private old As Integer
  #End Region
    Sub Run()
#If DEBUG Then
Console.WriteLine(count)
#Else
        Console.WriteLine(0)
#End If
    End Sub
End Class";
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(text));
        }
    }
}
