/*
 * Members a reordering formatter exposes for grouping and ordering: the current C# style settings,
 * the item groups, the default access modifier, and how the group name and item name of a child
 * node are found.
 */
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp
{
    internal interface IReorderingFormatter
    {
        CSharpCodeStyleSettings CurrentSettings { get; }

	    IEnumerable<ItemGroup> ItemGroups { get; }

	    Modifiers DefaultAccessModifier { get; }

	    string GetItemGroupName(SyntaxTree ast, Node currentChild);

		string GetItemName(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node currentChild);
    }
}
