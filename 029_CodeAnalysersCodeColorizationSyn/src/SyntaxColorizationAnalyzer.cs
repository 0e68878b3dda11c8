/*
 * Collects identifier color spans for a parsed file and hands them to the editor's colorization
 * widget. Per file, AnalysisStarted creates a fresh span list in the shared colorSpans field,
 * Analyze(SyntaxTree) walks the syntax tree and appends a span for each recognised identifier
 * reference, and AnalysisCompleted(FileEntry) passes the list to the widget. AnalysisStarted must
 * run before Analyze, because Analyze appends to that list. Spans are collected and delivered only
 * for files analysed as open files, and collection also requires the ColorIdentifiers user
 * setting.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.Settings.Options;

namespace CodeAnalysers.CodeColorization.SyntaxColorization
{
	/// <summary>
	/// Exported through MEF as an IEngineModule, so the engine discovers it as a module rather than
	/// by its analyzer interface.
	/// </summary>
	[Export(typeof (IEngineModule))]
	public class SyntaxColorizationAnalyzer : IAnalyzerModule
	{
		/// <summary>
		/// Does nothing here; spans are gathered in Analyze(SyntaxTree).
		/// </summary>
		void IAnalyzerModule.Analyze(FileEntry file)
		{
		}

		public void AnalysisCompleted(FileEntry file)
		{
			// Files not analysed as open files get no spans in Analyze, so nothing is pushed for
			// them.
			if (file.AnalyzeAsOpenFile)
			{
				var widget = file.FileModel().UIProcess.Get<SyntaxColorizationWidget>();
				// Sends every span gathered since AnalysisStarted for this file, keyed by its
				// path.
				widget.Colorize(file.GetFilePath(), colorSpans);
			}
		}

		public void AnalysisStarted(FileEntry file)
		{
			// A new list per file keeps spans from the previous file from reaching this file's
			// widget call.
			colorSpans = new List<SyntaxColorSpan>();
		}

		public void Analyze(SyntaxTree ast)
		{
			if (ast != null)
			{
				var fileModel = ast.GetFile().FileModel();
				var colorIdentifiers = fileModel.UserSettings.Get<VisualAnalyzerSettings>().ColorIdentifiers;
				// The user setting and the open-file flag must both hold, otherwise the list stays
				// empty.
				if (colorIdentifiers && ast.GetFile().AnalyzeAsOpenFile)
				{
					// Runs before the walk, which reads reference kinds, entities and nodes from
					// the tree.
					ast.Analyze();
					ColorizeNode(ast, ast.GetRootNode(), colorSpans);
				}
			}
		}

		public void AnalysisCompleted()
		{
		}

		public void Load(EngineDataStream stream)
		{
		}

		public void Store(EngineDataStream stream)
		{
		}

		public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
		{
		}

		private bool ColorIdentifiers(FileModel fileModel)
		{
			return fileModel.UserSettings.Get<VisualAnalyzerSettings>().ColorIdentifiers;
		}

		/// <summary>
		/// Depth-first walk that adds a node's span before visiting its children, so spans come out
		/// in tree order.
		/// </summary>
		private void ColorizeNode(SyntaxTree ast, Node node, IList<SyntaxColorSpan> colorSpans)
		{
			// Only real identifiers with a start line above 0 and an end column under 1000 are
			// colored; an identifier ending at column 1200 is skipped, but its children are still
			// walked.
			if (!ast.IsSyntheticNode(node) && ast.IsIdentifierNode(node) && ast.GetEndColumn(node) < 1000 && ast.GetStartLine(node) > 0)
			{
				switch (ast.GetAttrReferenceKind(node))
				{
					case ReferenceKind.OperatorNew:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.MethodReferenceColor));
						break;

					case ReferenceKind.StaticReferenceField:
					case ReferenceKind.StaticReferenceProperty:
						{
							// Checked in order: const, then event, then field, property or
							// property method; any other member adds no span.
							var member = ast.GetAttrReferenceEntity(node) as Member;
							if (member.IsConst())
							{
								colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.ConstReferenceColor));
							}
							else if (member.IsEvent())
							{
								colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.EventReferenceColor));
							}
							else if (member.IsField() || member.IsProperty() || member.IsPropertyMethod())
							{
								colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.PropertyOrField));
							}
						}
						break;

					case ReferenceKind.InstanceMethod:
					case ReferenceKind.StaticReferenceMethod:
					case ReferenceKind.Delegate:
					case ReferenceKind.StaticGenericReferenceMethod:
						{
							var member = ast.GetAttrReferenceEntity(node) as Member;
							// Extension methods get their own color, and every other member of
							// these four kinds gets the plain method color.
							if (member.IsExtensionMethod())
							{
								colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.ExtensionMethodReferenceColor));
							}
							else
							{
								colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.MethodReferenceColor));
							}
						}
						break;

					case ReferenceKind.MemberAccessExpr:
						// The color depends on what the referenced node is: a namespace gets
						// namespace color, and anything else is treated as a type.
						var refNode = ast.GetAttrReferenceNode(node);
						if (ast.GetAttrReferenceKind(refNode) == ReferenceKind.Namespace)
						{
							//Color namespaces
							colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.NamespaceReferenceColor));
						}
						else
						{
							colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.TypeReferenceColor));
						}
						break;

					case ReferenceKind.Namespace:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.NamespaceReferenceColor));
						break;

					case ReferenceKind.GenericParameter:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.GenericParameterReferenceColor));
						break;

					case ReferenceKind.LocalVariable:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.LocalVariableReferenceColor));
						break;

					case ReferenceKind.Parameter:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.ParameterReferenceColor));
						break;

					// All six get-accessor contexts share one accessor color.
					case ReferenceKind.GetAccessorInCall:
					case ReferenceKind.GetAccessorInAssignment:
					case ReferenceKind.GetAccessorInPreIncDec:
					case ReferenceKind.GetAccessorInPostIncDec:
					case ReferenceKind.GetAccessorInCompoundAssignment:
					case ReferenceKind.GetAccessorInDelete:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.AccessorReferenceColor));
						break;

					case ReferenceKind.Type:
						colorSpans.Add(new SyntaxColorSpan(ast.GetCodeSpan(node), SyntaxColorKind.TypeReferenceColor));
						break;
				}
			}
			// Children are visited whether or not this node matched.
			var childCount = ast.GetChildCount(node);
			for (var i = 0; i < childCount; i++)
			{
				ColorizeNode(ast, ast.GetChildNode(node, i), colorSpans);
			}
		}

		private IList<SyntaxColorSpan> colorSpans;
	}
}
