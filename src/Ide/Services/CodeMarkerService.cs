/*
 * Decides how code markers are shown and which of them are ignored. A marker's group is looked up
 * by ID across the imported group definitions, and that group's display option in the user
 * settings decides whether the marker shows as an error. Ignored problems are kept per file, keyed
 * by the path relative to the solution's folder; each file's set holds marker keys (group ID and
 * span) or the file-wide error and warning entries. Every change goes through
 * ChangeIgnoredProblems, which saves the settings. File and project filters in the code analysis
 * settings exclude whole files or projects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The code markers' groups from the modules' definitions, their appearance from the code
    /// analysis settings, and the ignored problems in the solution's user settings: per file
    /// (relative to the solution's folder) the ignored markers, or all errors or all warnings.
    /// </summary>
    [Export(typeof(ICodeMarkerService))]
    public class CodeMarkerService : ICodeMarkerService
    {
        /// <summary>
        /// These file-wide entries sit in the same set as the marker keys; IsIgnoredMarker checks
        /// both kinds.
        /// </summary>
        private const string AllErrors = "*Errors";
        private const string AllWarnings = "*Warnings";

        private readonly ISettingsService settingsService;
        private readonly ISolutionService solutionService;

        [ImportingConstructor]
        public CodeMarkerService(ISettingsService settingsService, ISolutionService solutionService)
        {
            this.settingsService = settingsService;
            this.solutionService = solutionService;
        }

        [ImportMany]
        public List<ICodeMarkerGroupDefinition> CodeMarkerGroupDefinitions { get; set; }

        public CodeMarkerGroup GetGroupForMarker(CodeMarker marker)
        {
            // Takes the first group, across all definitions, whose ID matches the marker's; null
            // when none matches.
            return this.CodeMarkerGroupDefinitions.SelectMany(definition => definition.CodeMarkerGroups).FirstOrDefault(group => group.GroupID == marker.GroupID);
        }

        public bool ShowAsError(CodeMarker marker)
        {
            CodeMarkerGroup group = this.GetGroupForMarker(marker);
            DisplayOption display;
            // The user's stored appearance for the group takes precedence. With no group, or no
            // option stored under its key, the marker's own appearance decides.
            if (group != null && this.settingsService.GetUserSettings().GetSettingObject<CodeAnalysisProblemsSettings>().CodeMarkersAppearance.Value.TryGetValue(group.DisplaySettingKey, out display))
            {
                return display.Value == WarningDisplayOption.Error;
            }

            return marker.Appearance.IsError();
        }

        public bool IsIgnoredMarker(CodeMarker marker)
        {
            IgnoredProblemsSet ignored;
            if (!this.GetIgnoredProblems().TryGetValue(this.GetRelativePath(marker.FilePath), out ignored))
            {
                return false;
            }

            // A marker is ignored by its own key. An error or warning is also ignored by the
            // file-wide entry that matches how it is shown now, so a warning the user set to show
            // as an error falls under AllErrors, not AllWarnings.
            return ignored.Contains(GetKey(marker))
                || (marker.Appearance.IsErrorOrWarning() && ignored.Contains(this.ShowAsError(marker) ? AllErrors : AllWarnings));
        }

        public void Ignore(IEnumerable<CodeMarker> markers)
        {
            this.ChangeIgnoredProblems(ignored =>
            {
                foreach (CodeMarker marker in markers)
                {
                    // Each marker goes into its own file's set, which GetOrAdd creates on first
                    // use; the settings are saved once, after the whole loop.
                    this.GetOrAdd(ignored, marker.FilePath).Add(GetKey(marker));
                }
            });
        }

        public void IgnoreAllErrorsInFile(FilePath filePath)
        {
            this.ChangeIgnoredProblems(ignored => this.GetOrAdd(ignored, filePath).Add(AllErrors));
        }

        public void IgnoreAllWarningsInFile(FilePath filePath)
        {
            this.ChangeIgnoredProblems(ignored => this.GetOrAdd(ignored, filePath).Add(AllWarnings));
        }

        public void UnignoreAllProblemsInFile(FilePath filePath)
        {
            // Removes the file's whole set, marker keys and file-wide entries alike; a file with
            // no set is left unchanged.
            this.ChangeIgnoredProblems(ignored => ignored.Remove(this.GetRelativePath(filePath)));
        }

        public bool IsFileIgnored(string filePath)
        {
            return MatchesFilters(this.settingsService.Get<CodeAnalysisSettings>().FileFilters.Value, filePath);
        }

        public bool IsProjectIgnored(string project)
        {
            return MatchesFilters(this.settingsService.Get<CodeAnalysisSettings>().ProjectFilters.Value, project);
        }

        /// <summary>
        /// Whether one of the ';'-separated filters matches: one with wildcards (* and ?) the file
        /// name, any other the end of the path (such as "\Reference.cs").
        /// </summary>
        private static bool MatchesFilters(string filters, string path)
        {
            if (string.IsNullOrEmpty(filters) || string.IsNullOrEmpty(path))
            {
                return false;
            }

            // Empty pieces and pieces made only of spaces are dropped, so "a.cs; ;b.cs" gives two
            // filters.
            foreach (string filter in filters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).Where(f => f.Length > 0))
            {
                if (filter.IndexOfAny(new[] { '*', '?' }) >= 0)
                {
                    // Escapes the filter, then turns the escaped * and ? back into wildcards,
                    // anchored to the whole name. For example, "*.Designer.cs" becomes
                    // ^.*\.Designer\.cs$, which matches "Form1.designer.cs" because case is
                    // ignored.
                    string pattern = "^" + Regex.Escape(filter).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                    if (Regex.IsMatch(Path.GetFileName(path), pattern, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
                else if (path.EndsWith(filter, StringComparison.OrdinalIgnoreCase))
                {
                    // Without wildcards, the filter is compared with the end of the whole path, so
                    // "Reference.cs" also matches "MyReference.cs".
                    return true;
                }
            }

            return false;
        }

        private static string GetKey(CodeMarker marker)
        {
            // A marker of the same group at a different span has a different key.
            return marker.GroupID + " " + marker.CodeSpan;
        }

        private Dictionary<RelativeFilePath, IgnoredProblemsSet> GetIgnoredProblems()
        {
            return this.settingsService.Get<IgnoredErrorsAndWarningsSettings>().IgnoredErrorsAndWarnings.Value;
        }

        /// <summary>
        /// Changes the ignored problems of the solution's user settings, where they are kept, and saves them.
        /// </summary>
        private void ChangeIgnoredProblems(Action<Dictionary<RelativeFilePath, IgnoredProblemsSet>> change)
        {
            IgnoredErrorsOption option = this.settingsService.Get<IgnoredErrorsAndWarningsSettings>().IgnoredErrorsAndWarnings;
            change(option.Value);
            // The dictionary was changed in place, so the option is flagged as modified before the
            // settings are saved.
            option.IsModified = true;
            this.settingsService.SaveSettings();
        }

        private IgnoredProblemsSet GetOrAdd(Dictionary<RelativeFilePath, IgnoredProblemsSet> ignored, FilePath filePath)
        {
            RelativeFilePath path = this.GetRelativePath(filePath);
            IgnoredProblemsSet set;
            if (!ignored.TryGetValue(path, out set))
            {
                set = new IgnoredProblemsSet();
                ignored[path] = set;
            }

            return set;
        }

        private RelativeFilePath GetRelativePath(FilePath filePath)
        {
            string solution = this.solutionService.SolutionFullName;
            if (string.IsNullOrEmpty(solution))
            {
                // With no solution open, the full path itself becomes the key.
                return new RelativeFilePath(filePath.Path);
            }

            // The trailing separator makes the folder a directory URI, so MakeRelativeUri keeps
            // its last segment. For C:\S\a.sln and C:\S\P\f.cs the result is P/f.cs; without the
            // separator it would be S/P/f.cs.
            var folder = new Uri(Path.GetDirectoryName(solution) + Path.DirectorySeparatorChar);
            // The relative URI escapes characters such as spaces (%20) and uses '/', so it is
            // unescaped and its separators are turned back. A file outside the folder gets a path
            // starting with "..\".
            return new RelativeFilePath(Uri.UnescapeDataString(folder.MakeRelativeUri(new Uri(filePath.Path)).ToString()).Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
