/*
 * Sets spaces around the colon and commas of a class declaration header, as in `class A : B, C`,
 * from the four ClassDeclaration settings. The public methods pick a helper by the COLON or COMMA
 * tag. Each helper first calls IsInClassDeclaration, which looks for the CLASS_DECL tag on the
 * node's parent and, failing that, on its grandparent. Only a match gets 1 or 0 from its setting,
 * and colons and commas outside that reach get null.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.CSharp.CodeStyleSettingsSchema;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Core.SyntaxAnalysis;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.Formatter.CSharp.CSharpFormatterSchema;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	class ClassDeclarationSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {
		public uint? GetRequiredSpacesBefore (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			// Returns null for Node.None before the tag lookup. IsInClassDeclaration repeats this
			// check, so the helpers also handle Node.None when called directly.
			if (node == Node.None) {
				return null;
			}

			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.COLON:
				return GetSpacesBeforeColon (node, operationContext);
			case (int)CSharpGrammarTags.COMMA:
				return GetSpacesBeforeComma (node, operationContext);
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (node == Node.None) {
				return null;
			}

			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.COLON:
				return GetSpacesAfterColon (node, operationContext);
			case (int)CSharpGrammarTags.COMMA:
				return GetSpacesAfterComma (node, operationContext);
			default:
				break;
			}

			return null;
		}

		/// <summary>
		/// Walks up at most two levels: a colon or comma whose parent or grandparent is CLASS_DECL
		/// counts, while one nested three or more levels deep returns false. Node.None at any step
		/// ends the walk with false, so a node without a parent is not treated as part of a class
		/// header.
		/// </summary>
		bool IsInClassDeclaration (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			bool isInClassDeclaration = false;
			if (node != Node.None) {
				Node parent = operationContext.Ast.GetParentNode (node);
				if (parent != Node.None) {
					int syntaxTag = operationContext.Ast.GetSyntaxTag (parent);
					// most cases are in the class declaration node.
            		isInClassDeclaration = syntaxTag == (int)CSharpGrammarTags.CLASS_DECL;
					if (!isInClassDeclaration) {
						parent = operationContext.Ast.GetParentNode (parent);
						if (parent != Node.None) {
							syntaxTag = operationContext.Ast.GetSyntaxTag (parent);
							// sometimes it is in the class declaration bounds constraint node.
							isInClassDeclaration = syntaxTag == (int)CSharpGrammarTags.CLASS_DECL;
						}
					}
				}
			}

			return isInClassDeclaration;
		}

		uint? GetSpacesBeforeColon (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (IsInClassDeclaration (node, operationContext)) {
				// For `class A : B` with the before and after settings true, the colon gets 1 on
				// each side; with the before setting false, the header becomes `class A: B`.
				return (bool)operationContext.Settings.SpacesSettings.ClassDeclarationColonSpaceBefore ? 1u : 0u;
			}

			return null;
		}

		uint? GetSpacesAfterColon (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (IsInClassDeclaration (node, operationContext)) {
				return (bool)operationContext.Settings.SpacesSettings.ClassDeclarationColonSpaceAfter ? 1u : 0u;
			}

			return null;
		}

		uint? GetSpacesBeforeComma (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (IsInClassDeclaration (node, operationContext)) {
				return (bool)operationContext.Settings.SpacesSettings.ClassDeclarationCommaSpaceBefore ? 1u : 0u;
			}

			return null;
		}

		uint? GetSpacesAfterComma (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (IsInClassDeclaration (node, operationContext)) {
				return (bool)operationContext.Settings.SpacesSettings.ClassDeclarationCommaSpaceAfter ? 1u : 0u;
			}

			return null;
		}
	}
}
