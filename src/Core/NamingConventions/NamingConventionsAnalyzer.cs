/*
 * Finds declarations whose names break the code style's naming policies and offers renames for
 * them as quick fixes. Analyze runs per syntax tree: it resolves each declared symbol through the
 * Roslyn semantic model, picks the policies for its kind in Policies and checks the name in
 * Matches, then sends the warning markers to the user interface. Each file's markers, paired with
 * their corrected names, are kept in renames, and the file's type system in typeSystems, both
 * keyed by file path. Execute reads these, so a file offers no fixes until Analyze has run for it,
 * and the chosen fix goes through Rename.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.NamingConventions
{
    /// <summary>
    /// The engine's naming check: each declaration of an open C# file whose name matches none of the
    /// enabled naming policies of its kind (the code style's naming conventions) is a warning marker;
    /// its fix renames the element to the name the primary policy's rule gives. The fixes of the
    /// markers on an editor selection go to the IDE's quick-fix menu ("QuickFixes"), and the fix the
    /// user chooses renames the declaration and the references to it in the engine's C# files.
    /// </summary>
    [Export(typeof(ICommandDefinition))]
    [Export(typeof(IEngineModule))]
    public class NamingConventionsAnalyzer : CommandModuleBase, IAnalyzerModule
    {
        /// <summary>
        /// The whole list for a file is replaced on each analysis of it; each entry pairs a marker
        /// with the name its fix renames to.
        /// </summary>
        private readonly Dictionary<FilePath, List<KeyValuePair<CodeMarker, string>>> renames = new Dictionary<FilePath, List<KeyValuePair<CodeMarker, string>>>();
        /// <summary>
        /// Written together with renames, so Execute's indexer finds an entry for any file that has
        /// markers.
        /// </summary>
        private readonly Dictionary<FilePath, ITypeSystem> typeSystems = new Dictionary<FilePath, ITypeSystem>();

        // none where the IDE side composes the command to list it
        [Import(AllowDefault = true)]
        public Model Model { get; set; }

        /// <summary>
        /// Rule keeps only the definitions that implement INamingConventionRule and looks them up
        /// by RuleIdentifier.
        /// </summary>
        [ImportMany]
        public IEnumerable<INamingConventionRuleDefinition> Rules { get; set; }

        public override string CommandIdentifier
        {
            get { return "QuickFixes"; }
        }

        public override string Text
        {
            get { return "Quick fixes"; }
        }

        #region Analysis

        /// <summary>
        /// These callbacks and Load/Store do nothing, so markers come only from Analyze(SyntaxTree)
        /// and are not kept across a store and load.
        /// </summary>
        public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
        {
        }

        public void AnalysisStarted(FileEntry file)
        {
        }

        public void Analyze(FileEntry file)
        {
        }

        public void Analyze(Telerik.JustCode.CommonLanguageModel.Core.SyntaxTree ast)
        {
            var file = ast.GetFile();
            var typeSystem = ast.GetLanguage().GetTypeSystem();
            // Returning early leaves any earlier entry for the file in renames as it was.
            if (!file.AnalyzeAsOpenFile || typeSystem == null)
            {
                return;
            }

            var settings = file.FileModel().UserSettings;
            var context = typeSystem.GetSemanticContext(file);
            var tree = context.GetTree(file);
            var model = context.GetModel(tree);
            var found = new List<KeyValuePair<CodeMarker, string>>();
            // Distinct removes a symbol reached through more than one node, such as a namespace
            // reached both from its declaration and from the last part of its dotted name.
            var declared = tree.GetRoot().DescendantNodes().Select(node => Declared(model, node)).Where(s => s != null && !s.IsImplicitlyDeclared).Distinct(SymbolEqualityComparer.Default);
            foreach (var symbol in declared)
            {
                // A partial type or a namespace can have locations in other trees; only one in
                // this tree can place a marker, and without one the symbol is skipped.
                var location = symbol.Locations.FirstOrDefault(l => l.SourceTree == tree);
                var policies = location == null ? null : Policies(symbol, settings, context.Language.GetNameString());
                string correctName;
                // Matches returns false only when it also produced a non-empty corrected name that
                // differs from the current one.
                if (policies != null && !this.Matches(symbol.Name, policies, out correctName))
                {
                    var marker = new CodeMarker(file.GetFilePath(), context.GetCodeSpan(tree, location.SourceSpan), NamingConventionsCodeMarkerGroups.NamingConventions.GroupID, CodeMarkerAppearance.Warning)
                    {
                        Description = "'" + symbol.Name + "' does not follow the naming convention"
                    };
                    found.Add(new KeyValuePair<CodeMarker, string>(marker, correctName));
                }
            }

            // Stored even when empty, so names fixed since the last analysis no longer offer a
            // fix.
            this.renames[file.GetFilePath()] = found;
            this.typeSystems[file.GetFilePath()] = typeSystem;
            // The markers are sent on each analysis, including an empty list.
            this.Model.userinterface.SendUserData(new CodeMarkersData(file.GetFilePath(), CodeMarkerAppearance.Warning, found.Select(pair => pair.Key).ToList()));
        }

        public void AnalysisCompleted(FileEntry file)
        {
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

        /// <summary>
        /// True when the name follows one of the enabled policies; otherwise correctName is the name the
        /// rule of the primary (or first) policy makes of it.
        /// </summary>
        private bool Matches(string name, List<NamingPolicy> policies, out string correctName)
        {
            correctName = null;
            // A policy counts only when it is enabled and its rule identifier resolves to a loaded
            // rule; with none left, any name passes.
            var enabled = policies.Where(p => p.IsEnabled && this.Rule(p) != null).ToList();
            if (enabled.Count == 0 || enabled.Any(p => this.Rule(p).Verify(name, p.Prefix ?? string.Empty, p.Suffix ?? string.Empty).Matches))
            {
                return true;
            }

            // A disabled primary policy has already been filtered out, so the first enabled policy
            // is used instead.
            var primary = enabled.FirstOrDefault(p => p.IsPrimary) ?? enabled[0];
            correctName = this.Rule(primary).Verify(name, primary.Prefix ?? string.Empty, primary.Suffix ?? string.Empty).CorrectName;
            // An empty correction, or one equal to the name, gives no rename, so the name is
            // treated as matching and no marker is made.
            return correctName == name || string.IsNullOrEmpty(correctName);
        }

        private INamingConventionRule Rule(NamingPolicy policy)
        {
            // Rules is scanned again on each call, and the first rule with the identifier wins.
            return this.Rules.OfType<INamingConventionRule>().FirstOrDefault(r => r.RuleIdentifier == policy.RuleIdentifier);
        }

        /// <summary>
        /// The naming policies of the kind of element the symbol declares; null for an element the
        /// conventions do not name (overrides, accessors, constructors...).
        /// </summary>
        private static List<NamingPolicy> Policies(ISymbol symbol, IUserSettingsObjectProvider settings, string language)
        {
            var field = symbol as IFieldSymbol;
            var method = symbol as IMethodSymbol;
            var type = symbol as INamedTypeSymbol;
            bool isPrivate = symbol.DeclaredAccessibility == Accessibility.Private;
            // Overrides and extern members are checked first, so they get no policies whatever
            // their kind.
            if (symbol.IsOverride || symbol.IsExtern)
            {
                return null;
            }

            if (field != null)
            {
                // Enum members are tested first, because they are also constant fields. For
                // example, a private static readonly field takes the private readonly static
                // policies. An accessibility that is neither private, protected nor protected
                // internal falls to the public/internal policies.
                return field.ContainingType.TypeKind == TypeKind.Enum ? CrossLanguageCodeStyleAccess.GetEnumMembersNamingPolicies(settings, language)
                    : field.IsConst ? CrossLanguageCodeStyleAccess.GetConstantFieldsNamingPolicies(settings, language)
                    : field.IsStatic && field.IsReadOnly ? (isPrivate ? CrossLanguageCodeStyleAccess.GetPrivateReadonlyStaticFieldsNamingPolicies(settings, language) : CrossLanguageCodeStyleAccess.GetNonPrivateReadonlyStaticFieldsNamingPolicies(settings, language))
                    : field.IsStatic ? (isPrivate ? CrossLanguageCodeStyleAccess.GetPrivateNonReadonlyStaticFieldsNamingPolicies(settings, language) : CrossLanguageCodeStyleAccess.GetNonPrivateNonReadonlyStaticFieldsNamingPolicies(settings, language))
                    : isPrivate ? CrossLanguageCodeStyleAccess.GetPrivateFieldsNamingPolicies(settings, language)
                    : symbol.DeclaredAccessibility == Accessibility.Protected || symbol.DeclaredAccessibility == Accessibility.ProtectedOrInternal ? CrossLanguageCodeStyleAccess.GetProtectedFieldsNamingPolicies(settings, language)
                    : CrossLanguageCodeStyleAccess.GetPublicInternalFieldsNamingPolicies(settings, language);
            }

            if (method != null)
            {
                // Constructors, accessors, operators, local functions and explicit interface
                // implementations all give null.
                return method.MethodKind == MethodKind.Ordinary && method.ExplicitInterfaceImplementations.Length == 0 ? CrossLanguageCodeStyleAccess.GetMethodsNamingPolicies(settings, language) : null;
            }

            if (type != null)
            {
                // Interfaces are tested first and exceptions before attributes; structs, enums,
                // delegates and other classes take the general type policies.
                return type.TypeKind == TypeKind.Interface ? CrossLanguageCodeStyleAccess.GetInterfacesNamingPolicies(settings, language)
                    : DerivesFrom(type, "System.Exception") ? CrossLanguageCodeStyleAccess.GetExceptionTypesNamingPolicies(settings, language)
                    : DerivesFrom(type, "System.Attribute") ? CrossLanguageCodeStyleAccess.GetAttributeTypesNamingPolicies(settings, language)
                    : CrossLanguageCodeStyleAccess.GetTypesNamingPolicies(settings, language);
            }

            var parameter = symbol as IParameterSymbol;
            if (parameter != null)
            {
                var owner = parameter.ContainingSymbol as IMethodSymbol;
                // Parameters not owned by a method (an indexer's, for example), and those of
                // overrides and explicit implementations, are not checked; lambda parameters take
                // the anonymous method policies.
                return owner == null || owner.IsOverride || owner.ExplicitInterfaceImplementations.Length > 0 ? null
                    : owner.MethodKind == MethodKind.AnonymousFunction ? CrossLanguageCodeStyleAccess.GetAnonymousMethodParametersNamingPolicies(settings, language)
                    : CrossLanguageCodeStyleAccess.GetMethodParametersNamingPolicies(settings, language);
            }

            // Indexers and explicit property implementations give null, as do symbols of any other
            // kind, such as labels and type parameters.
            return symbol is IPropertySymbol && !((IPropertySymbol)symbol).IsIndexer && ((IPropertySymbol)symbol).ExplicitInterfaceImplementations.Length == 0 ? CrossLanguageCodeStyleAccess.GetPropertiesNamingPolicies(settings, language)
                : symbol is IEventSymbol ? CrossLanguageCodeStyleAccess.GetEventsNamingPolicies(settings, language)
                : symbol is ILocalSymbol ? (((ILocalSymbol)symbol).IsConst ? CrossLanguageCodeStyleAccess.GetConstantVariablesNamingPolicies(settings, language) : CrossLanguageCodeStyleAccess.GetVariablesNamingPolicies(settings, language))
                : symbol is INamespaceSymbol ? CrossLanguageCodeStyleAccess.GetNamespacesNamingPolicies(settings, language)
                : null;
        }

        /// <summary>
        /// The symbol the node declares; each part of a dotted namespace name declares a namespace.
        /// </summary>
        private static ISymbol Declared(SemanticModel model, SyntaxNode node)
        {
            // GetDeclaredSymbol on a namespace declaration yields only the last part of its name.
            // For "namespace A.B.C", the identifier A has a QualifiedNameSyntax parent, and above
            // A.B and A.B.C the first other ancestor is the namespace declaration, so A is bound
            // with GetSymbolInfo.
            return model.GetDeclaredSymbol(node) ?? (node.Parent is QualifiedNameSyntax && node.Ancestors().SkipWhile(a => a is QualifiedNameSyntax).First() is BaseNamespaceDeclarationSyntax ? model.GetSymbolInfo(node).Symbol : null);
        }

        private static bool DerivesFrom(INamedTypeSymbol type, string baseName)
        {
            // The walk starts at the base type, so the named type itself never counts. For class E
            // : ArgumentException, the walk passes ArgumentException and SystemException before it
            // reaches System.Exception.
            for (var current = type.BaseType; current != null; current = current.BaseType)
            {
                if (current.ToDisplayString() == baseName)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Quick fixes

        public override bool CanExecute(SolutionModel solutionModel, SelectionContext context)
        {
            FileModel file;
            CodeSpan selection;
            // Any editor selection enables the command; Execute may still find no marker on it.
            return solutionModel.IsEditorSelection(context, out file, out selection);
        }

        /// <summary>
        /// Sends the naming markers on the selection with their fixes; the fix the IDE answers with is applied.
        /// </summary>
        public override void Execute(SolutionModel solutionModel, SelectionContext context)
        {
            FileModel file;
            CodeSpan selection;
            List<KeyValuePair<CodeMarker, string>> found;
            if (!solutionModel.IsEditorSelection(context, out file, out selection) || !this.renames.TryGetValue(file.FilePath, out found))
            {
                return;
            }

            // A marker is kept when its span and the selection enclose one another, in either
            // direction.
            var onSelection = found.Where(pair => pair.Key.CodeSpan.Contains(selection) || selection.Contains(pair.Key.CodeSpan)).ToList();
            // Fixes and markers keep the order of onSelection, so the index the user interface
            // answers with is an index into it.
            var data = new QuickFixesData(file.FilePath, selection,
                onSelection.Select(pair => new KeyValuePair<string, CodeMarker>("Rename to </C>" + pair.Value + "<//C>", pair.Key)).ToList(), onSelection.Select(pair => pair.Key).ToList());
            // The callback uses the list captured here, not a later analysis's list.
            solutionModel.UIProcess.QueryUserData(data, (model, answer) =>
            {
                // An index outside the list, negative for example, applies nothing.
                if (answer.SelectedFix >= 0 && answer.SelectedFix < onSelection.Count)
                {
                    // The type system stored at analysis time is used, so Rename binds with the
                    // same language services.
                    Rename(model, this.typeSystems[file.FilePath], file.File(), onSelection[answer.SelectedFix].Key.CodeSpan, onSelection[answer.SelectedFix].Value);
                }
            });
        }

        /// <summary>
        /// Renames the element declared at the span, and each reference to it, in the engine's files of
        /// the same language.
        /// </summary>
        private static void Rename(SolutionModel solutionModel, ITypeSystem typeSystem, FileEntry file, CodeSpan declaration, string newName)
        {
            var context = typeSystem.GetSemanticContext(file);
            var tree = context.GetTree(file);
            // The symbol is found again from the current text: it must have a location in this
            // tree starting at the marker's start; if the text has moved, nothing is renamed.
            var start = context.GetPosition(tree, declaration.StartLocation);
            var symbol = tree.GetRoot().DescendantNodes().Select(node => Declared(context.GetModel(tree), node))
                .FirstOrDefault(s => s != null && s.Locations.Any(l => l.SourceTree == tree && l.SourceSpan.Start == start));
            if (symbol == null)
            {
                return;
            }

            // Every syntax tree of the compilation is searched, not only the file the marker is
            // in.
            foreach (var other in context.Compilation.SyntaxTrees)
            {
                var model = context.GetModel(other);
                // Filtering on the token text first limits semantic binding to tokens spelled like
                // the old name; a token counts when its parent declares the symbol or binds to it.
                var spans = other.GetRoot().DescendantTokens().Where(t => t.ValueText == symbol.Name && t.IsKind(Microsoft.CodeAnalysis.CSharp.SyntaxKind.IdentifierToken))
                    .Where(t => SymbolEqualityComparer.Default.Equals(model.GetDeclaredSymbol(t.Parent) ?? model.GetSymbolInfo(t.Parent).Symbol, symbol))
                    .Select(t => context.GetCodeSpan(other, t.Span)).OrderByDescending(span => span.StartLocation).ToList();
                var fileModel = new FileModel(solutionModel, context.GetFile(other));
                // A tree with no matching tokens is left unchanged.
                spans.ForEach(span => fileModel.ReplaceTextually(span, newName));
            }
        }

        #endregion
    }
}
