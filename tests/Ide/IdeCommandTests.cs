/*
 * Tests the IDE-side command layer without an engine: key bindings per keyboard profile, the
 * command map that turns a command set GUID and numeric id into an exported command, and the
 * quick-fix placeholder commands filled from QuickFixesUI. Small in-test implementations of the
 * service container, solution explorer and marker service answer for the IDE, and commands reach
 * them through GetService and the container's properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Telerik.JustCode.Application;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Telerik.JustCode.QuickFixesUI;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.VSExtensions;
using Xunit;

namespace Tests.Ide
{
    public class IdeCommandTests
    {
        /// <summary>
        /// The command set every id in the map test is paired with; the same id under another GUID
        /// finds nothing.
        /// </summary>
        static readonly Guid CommandSet = new Guid("a21c6e6c-f9ac-40e1-bb5b-0042c1041f67");

        [Fact]
        public void ACommandGivesTheKeyBindingsOfTheChosenProfile()
        {
            var fix = new FixErrorCommand();

            // Default gives two bindings, CodeRush one and VisualStudio none.
            Assert.Equal(new[] { "Ctrl+.", "Ctrl+Shift+." }, Keys(fix.GetKeyBindings(KeyBindingProfile.Default)));
            Assert.Equal(new[] { "Ctrl+." }, Keys(fix.GetKeyBindings(KeyBindingProfile.CodeRush)));
            Assert.Empty(fix.GetKeyBindings(KeyBindingProfile.VisualStudio));
            Assert.All(fix.GetKeyBindings(KeyBindingProfile.Default), binding => Assert.Equal(KeyBindingScope.TextEditor, binding.Scope));

            // KeyBindingProfile.Visual_Studio, a separate member from VisualStudio above, gives
            // this command one global Shift+Alt+L binding with no second chord.
            var locate = new LocateInSolutionExplorerCommand().GetKeyBindings(KeyBindingProfile.Visual_Studio).Single();
            Assert.Equal(KeyBindingScope.Global, locate.Scope);
            Assert.Equal(new KeyCombination(KeyboardModifierKeys.Shift | KeyboardModifierKeys.Alt, KeyboardKey.L), locate.First);
            Assert.Null(locate.Second);
            Assert.Empty(new LocateInSolutionExplorerCommand().GetKeyBindings(KeyBindingProfile.Emacs));
        }

        [Fact]
        public void TheApplicationCoreRoutesAnIdeCommandIdToItsExportedCommandAndRefusesOthers()
        {
            var map = new JustCodeCommandMap(CommandSet);
            // Only these three exported command types are in the catalog.
            map.Map(new CompositionContainer(new TypeCatalog(typeof(CollapseAllSolutionItemsCommand), typeof(OpenContainingFolderCommand), typeof(FixErrorPlaceHolderCommand))));
            var solutionExplorer = new SolutionExplorer();
            var services = new Services { SolutionExplorerService = solutionExplorer };

            // Id 10 collapses the given solution explorer, counted once.
            Assert.True(map.Perform(new VSUniqueGuidId(CommandSet, 10), services));
            Assert.Equal(1, solutionExplorer.Collapsed);

            bool canExecute;
            string text = null;
            // Id 145 is known and gives its text, but can't execute here.
            Assert.True(map.TryQueryStatus(new VSUniqueGuidId(CommandSet, 145), services, out canExecute, ref text));
            Assert.Equal("Open Containing Folder", text);
            Assert.False(canExecute);

            // Without a solution explorer the command can't execute, yet Perform still reports id
            // 10 as handled; the final count shows nothing was collapsed.
            Assert.True(map.TryQueryStatus(new VSUniqueGuidId(CommandSet, 10), new Services(), out canExecute, ref text));
            Assert.False(canExecute);
            Assert.True(map.Perform(new VSUniqueGuidId(CommandSet, 10), new Services()));

            // An unknown id, or a known id under another GUID, isn't handled.
            Assert.False(map.Perform(new VSUniqueGuidId(CommandSet, 999), services));
            Assert.False(map.Perform(new VSUniqueGuidId(Guid.NewGuid(), 10), services));
            text = null;
            // Id 65 isn't answered here, and the text passed in stays null.
            Assert.False(map.TryQueryStatus(new VSUniqueGuidId(CommandSet, 65), services, out canExecute, ref text));
            Assert.Null(text);
            Assert.Equal(1, solutionExplorer.Collapsed);
        }

        [Fact]
        public void QuickFixesOfIgnoredMarkersAreHiddenAndTheChosenFixGoesBackToTheEngine()
        {
            var file = new FilePath(@"C:\sln\a.cs", @"C:\sln\a.csproj");
            var shown = new CodeMarker(file, new CodeSpan(3, 1, 3, 9), "CS_Unused", CodeMarkerAppearance.Warning);
            var ignored = new CodeMarker(file, new CodeSpan(5, 1, 5, 4), "CS_Unused", CodeMarkerAppearance.Warning);
            var markers = new Markers(CodeMarkerGroup.Define("C#", "Unused", CodeMarkerAppearance.Warning, "Unused code", true, "unused"));
            // A separate instance with the same file, span, group and appearance; the ignore check
            // uses List.Contains, so hiding the second fix depends on CodeMarker equality by
            // value.
            markers.Ignored.Add(new CodeMarker(file, ignored.CodeSpan, ignored.GroupID, ignored.Appearance));
            var quickFixes = new QuickFixesUI { ErrorService = markers };
            var services = new Services { QuickFixes = quickFixes, ErrorService = markers };
            // Stays null until a fix is chosen.
            IContinuableEngineData answer = null;

            // Three fixes, the second belonging to the ignored marker; the callback keeps what
            // QuickFixesUI sends back.
            quickFixes.HandleData(
                new QuickFixesData(
                    file,
                    new CodeSpan(3, 2, 3, 2),
                    new List<KeyValuePair<string, CodeMarker>>
                    {
                        new KeyValuePair<string, CodeMarker>("Remove </C>x<//C>", shown),
                        new KeyValuePair<string, CodeMarker>("Remove y", ignored),
                        new KeyValuePair<string, CodeMarker>("Rename", shown),
                    },
                    new List<CodeMarker> { ignored, shown }),
                data => answer = data);

            // Placeholders follow the fix list by index: the ignored marker's fix is disabled, and
            // so is a fourth slot with no fix.
            var placeholders = FixErrorPlaceHolderCommand.FixErrorPlaceHolderCommands;
            Assert.True(placeholders[0].CanExecute(services));
            // The </C>…<//C> markup around x becomes quotes in the menu text.
            Assert.Equal("Remove 'x'", placeholders[0].Text);
            Assert.False(placeholders[1].CanExecute(services));
            Assert.True(placeholders[2].CanExecute(services));
            Assert.False(placeholders[3].CanExecute(services));

            var configure = ProblemConfigurationStubCommand.ConfigurationCommands;
            Assert.True(configure[0].CanExecute(services));
            // The text comes from the marker group's description; only the first configuration
            // command is enabled.
            Assert.Equal("Configure \"Unused code\"", configure[0].Text);
            Assert.False(configure[1].CanExecute(services));

            // The command hands the quick fixes' file to the marker service.
            new IgnoreAllWarningsInFileCommand().Execute(services);
            Assert.Equal(new[] { file }, markers.WarningsIgnoredIn);

            Assert.Null(answer);
            placeholders[2].Execute(services);
            // The answer carries index 2, the fix's place in the full list including the hidden
            // one.
            Assert.Equal(2, ((QuickFixesData)answer).SelectedFix);
        }

        /// <summary>
        /// Only the first key combination of each binding is turned into text; any second chord is
        /// left out.
        /// </summary>
        static string[] Keys(IEnumerable<KeyBinding> bindings)
        {
            return bindings.Select(binding => binding.First.ToString()).ToArray();
        }

        class Services : IJustCodeServiceContainer
        {
            public QuickFixesUI QuickFixes;

            public ISettingsService SettingsService { get; set; }

            public IEditorService EditorService { get; set; }

            public IApplicationService ApplicationService { get; set; }

            public ICodeMarkerService ErrorService { get; set; }

            public ISolutionExplorerService SolutionExplorerService { get; set; }

            public IAutomaticSettingsSyncService AutomaticSettingsSyncService { get; set; }

            public T GetService<T>() where T : class
            {
                // Returns the quick fixes UI or the marker service, whichever is of type T; null
                // when neither is.
                return (this.QuickFixes as T) ?? (this.ErrorService as T);
            }

            public IEnumerable<T> GetServices<T>()
            {
                // No list of services is offered for any type.
                return Enumerable.Empty<T>();
            }
        }

        class SolutionExplorer : ISolutionExplorerService
        {
            /// <summary>
            /// Number of CollapseSelected calls.
            /// </summary>
            public int Collapsed;

            public IEnumerable<ISelectedItem> GetCurrentlySelectedItems()
            {
                // Nothing is ever selected.
                return Enumerable.Empty<ISelectedItem>();
            }

            public void CollapseSelected()
            {
                this.Collapsed++;
            }

            public bool CanLocateCurrentDocument()
            {
                return false;
            }

            public void LocateCurrentDocument()
            {
            }
        }

        class Markers : ICodeMarkerService
        {
            readonly CodeMarkerGroup group;
            /// <summary>
            /// Markers counted as ignored; matching goes through CodeMarker equality.
            /// </summary>
            public readonly List<CodeMarker> Ignored = new List<CodeMarker>();
            /// <summary>
            /// Files passed to IgnoreAllWarningsInFile, in call order.
            /// </summary>
            public readonly List<FilePath> WarningsIgnoredIn = new List<FilePath>();

            public Markers(CodeMarkerGroup group)
            {
                this.group = group;
            }

            public CodeMarkerGroup GetGroupForMarker(CodeMarker marker)
            {
                // Only markers of the one group given get it; others get null.
                return marker.GroupID == this.group.GroupID ? this.group : null;
            }

            public bool ShowAsError(CodeMarker marker)
            {
                return false;
            }

            public bool IsIgnoredMarker(CodeMarker marker)
            {
                return this.Ignored.Contains(marker);
            }

            public void Ignore(IEnumerable<CodeMarker> markers)
            {
                this.Ignored.AddRange(markers);
            }

            public void IgnoreAllErrorsInFile(FilePath filePath)
            {
            }

            public bool IsFileIgnored(string filePath)
            {
                return false;
            }

            public bool IsProjectIgnored(string project)
            {
                return false;
            }

            public void IgnoreAllWarningsInFile(FilePath filePath)
            {
                this.WarningsIgnoredIn.Add(filePath);
            }

            public void UnignoreAllProblemsInFile(FilePath filePath)
            {
            }
        }
    }
}
