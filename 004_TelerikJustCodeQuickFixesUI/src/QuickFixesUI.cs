/*
 * Keeps the fixes and code markers last reported for the editor selection, and serves them to UI
 * commands that list, apply, ignore or report them. UpdateFixesForSelection stores the selection
 * and the shown markers, and records which fix positions belong to ignored markers so that
 * QueryFixStatus hides them. FixError chooses a span from underlinings at or near the selection.
 * If that span is already the reported selection, ExecuteFixErrorCommand runs at once; otherwise
 * the span is highlighted and kept in requestedSpanToFix, and the next update for exactly that
 * span runs the command. ExecuteFixErrorCommand is called without a null check, so it must be set
 * before either path is reached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.ExceptionReporting;

namespace Telerik.JustCode.QuickFixesUI
{
  [Export(typeof(IUIModule))]
    [Export(typeof(QuickFixesUI))]
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
  public class QuickFixesUI : QuickFixesHandlerUIBase, IUIModule
  {
    internal Action ExecuteFixErrorCommand { get; set; }

    [Import]
    public ICommandService CommandService { get; set; }
    [Import]
    public IEditorService EditorService { get; set; }
    [Import]
    public IUnderliningsManager UnderliningsManager { get; set; }
    [Import]
    public IStatusBarService StatusBarService { get; set; }
    [Import]
    public ICodeMarkerService ErrorService { get; set; }
    [Import]
    public IExceptionReportingService ReportingService { get; set; }

    /// <summary>
    /// Selection from the last update; PrepareToFixError compares spans against it to decide
    /// whether the fix command can run now.
    /// </summary>
    private CodeSpan reportedSelection;
    /// <summary>
    /// Shown markers only: markers that are not ignored, plus every hint. Null until the first
    /// update.
    /// </summary>
    private List<CodeMarker> reportedMarkers;
    /// <summary>
    /// Fix texts in reported order; their positions are the fix numbers used by QueryFixStatus and
    /// ApplyFix.
    /// </summary>
    private List<string> reportedFixes;
    private System.Collections.Generic.HashSet<int> fixesForIgnoredMarkers;
    /// <summary>
    /// Span waiting for a matching update; CodeSpan.None means no request is pending.
    /// </summary>
    private CodeSpan requestedSpanToFix;

    public void Initialize()
    {
    }

    protected override void UpdateFixesForSelection(FilePath filePath, CodeSpan selection, IEnumerable<KeyValuePair<string, CodeMarker>> fixes, IEnumerable<CodeMarker> markers)
    {
      this.reportedSelection = selection;
      InitializeMarkersAndFixes(markers, fixes);

      // The pending request is cleared on the next update whether or not it matches, so an update
      // for any other span cancels it.
      if (this.requestedSpanToFix != CodeSpan.None)
      {
        if (selection == this.requestedSpanToFix)
        {
          this.ExecuteFixErrorCommand();
        }
        this.requestedSpanToFix = CodeSpan.None;
      }
    }

    private void InitializeMarkersAndFixes(IEnumerable<CodeMarker> markers, IEnumerable<KeyValuePair<string, CodeMarker>> fixes)
    {
      var ignored = new HashSet<CodeMarker>();
      var notIgnored = new HashSet<CodeMarker>();
      foreach (var marker in markers)
      {
        // Hints never count as ignored, even when the service reports them as ignored.
        if (!marker.Appearance.IsHint() && this.ErrorService.IsIgnoredMarker(marker))
        {
          ignored.Add(marker);
        }
        else
        {
          notIgnored.Add(marker);
        }
      }

      var reportedFixes = new List<string>();
      var fixesForIgnoredMarkers = new HashSet<int>();

      // Example: fixes A for m1, B for ignored m2, and C for m1 give reportedFixes [A, B, C] and
      // fixesForIgnoredMarkers {1}.
      foreach (var fix in fixes)
      {
        reportedFixes.Add(fix.Key);

        var index = reportedFixes.Count - 1;
        if (ignored.Contains(fix.Value))
        {
          fixesForIgnoredMarkers.Add(index);
        }
      }

      // Building the list from a set means a marker reported twice appears once.
      this.reportedMarkers = new List<CodeMarker>(notIgnored);
      this.reportedFixes = reportedFixes;
      this.fixesForIgnoredMarkers = fixesForIgnoredMarkers;
    }

    #region Commands

    internal void IgnoreAllErrorsInFile()
    {
      if (this.reportedMarkers != null)
      {
        // Uses the file of the first shown marker as the file to act on.
        this.ErrorService.IgnoreAllErrorsInFile(this.reportedMarkers.First().FilePath);
      }
    }

    internal void UnignoreAllMarkersInFile()
    {
          // Unlike the ignore commands, this targets the last activated editor file, not a
          // marker's file.
          this.ErrorService.UnignoreAllProblemsInFile(this.EditorService.LastActivatedFile);
    }

        internal void IgnoreAllWarningsInFile()
    {
      if (this.reportedMarkers != null)
      {
        this.ErrorService.IgnoreAllWarningsInFile(this.reportedMarkers.First().FilePath);
      }
    }

    internal bool QueryShowIgnoreCommands()
    {
      if (this.reportedMarkers != null)
      {
        return this.reportedMarkers.Any(marker => marker.Appearance.IsErrorOrWarning());
      }

      return false;
    }

    internal bool QueryShowUnignoreCommands()
    {
      if (this.reportedMarkers != null)
      {
        // Uses the same test as QueryShowIgnoreCommands.
        return this.reportedMarkers.Any(marker => marker.Appearance.IsErrorOrWarning());
      }

      return false;
    }

    internal bool QueryShowFixErrorCommand()
    {
      // Without a current file or any update yet, the command shows only if a visible, unignored
      // error or warning covers the selection lines.
      if (this.EditorService.GetCurrentFile().IsNone || this.reportedMarkers == null)
      {
        return FindErrorOrWarningNear(this.reportedSelection) != null;
      }

      bool containsFixableMarkers = this.reportedMarkers.Any(marker => marker.Appearance.IsHint() || marker.Appearance.IsErrorOrWarning());

      if (!containsFixableMarkers)
      {
        return FindErrorOrWarningNear(this.reportedSelection) != null;
      }

      return true;
    }

    internal void IgnoreCodeMarker(CodeMarker codeMarker)
    {
      this.ErrorService.Ignore(new CodeMarker[] { codeMarker });
    }

    internal void ReportGoodCodeRed(CodeMarker codeMarker)
    {
      if (codeMarker != null && codeMarker.Appearance.IsErrorOrWarning())
      {
        this.ReportingService.ShowGoodCodeRedReportDialog(codeMarker);
      }
    }

    internal bool QueryShowReportGoodCodeRedCommand(CodeMarker codeMarker)
    {
      return codeMarker != null && codeMarker.Appearance.IsErrorOrWarning();
    }

    private EditorUnderlining FindErrorOrWarningNear(CodeSpan selection)
    {

      return UserInterface.UnderliningSearcher.FindNearestVisibleUnderlining(this.UnderliningsManager, this.EditorService, (filepath, u) =>
        {
          if (u.CodeSpan.StartLine <= selection.StartLine && u.CodeSpan.EndLine >= selection.EndLine)
          {
            var marker = u.Obj as CodeMarker;
            if (marker != null)
            {
              return marker.Appearance.IsErrorOrWarning() && !this.ErrorService.IsIgnoredMarker(marker);
            }
          }
          return false;
        });

    }

    /// <summary>
    /// Order of preference: an unignored error or warning intersecting the selection fixes at the
    /// selection; otherwise a nearby visible one fixes at its own span; otherwise any hint in the
    /// file fixes at the selection.
    /// </summary>
    internal void FixError()
    {
      var selection = this.EditorService.GetCurrentFileSelectionSpan();
      var file = this.EditorService.GetCurrentFile();
      if (file.IsNone)
      {
        return;
      }

      // FilterFixableMarkers accepts hints anywhere in the file, so firstUnderlining can lie
      // outside the selection.
      var underligns = this.UnderliningsManager.GetUnderlinings(file, (f, u) =>
      {
        return this.FilterFixableMarkers(u, selection);
      });

      var firstUnderlining = underligns == null ? null : underligns.FirstOrDefault<EditorUnderlining>();
      var underliningWithMarker = underligns == null ? null : underligns.FirstOrDefault<EditorUnderlining>(u => u.Obj is CodeMarker && ((CodeMarker)u.Obj).Appearance.IsErrorOrWarning());

      var visibleUnderlining = FindErrorOrWarningNear(selection);

      if (underliningWithMarker != null)
      {
        this.PrepareToFixError(file, selection);
        return;
      }

      if (visibleUnderlining != null)
      {
        this.PrepareToFixError(file, visibleUnderlining.CodeSpan);
        return;
      }


      if (firstUnderlining != null)
      {
        this.PrepareToFixError(file, selection);
        return;
      }
    }

    private void PrepareToFixError(FilePath filepath, CodeSpan spanToFix)
    {
      // A match means the stored fixes already belong to this span, so the list can open
      // immediately; otherwise the highlight is expected to bring an update for the span.
      if (this.reportedSelection == spanToFix)
      {
        this.ExecuteFixErrorCommand();
      }
      else
      {
        this.requestedSpanToFix = spanToFix;
        this.EditorService.HighlightRegion(filepath, spanToFix);
      }
    }

    internal CodeMarker GetMarker(int markerIndex)
    {
        // Returns null before the first update and for indexes past the list.
        if (reportedMarkers != null && markerIndex < reportedMarkers.Count)
      {
        return reportedMarkers[markerIndex];
      }

      return null;
    }

    internal bool QueryFixStatus(int fixNumber, out string text)
    {
      // Fixes for ignored markers are hidden rather than removed, so fix numbers stay aligned with
      // their positions in reportedFixes.
      if (reportedFixes != null && fixNumber < reportedFixes.Count && !fixesForIgnoredMarkers.Contains(fixNumber))
      {
        text = this.GetCleanFixText(reportedFixes[fixNumber]);
        return true;
      }

      text = null;
      return false;
    }

    private string GetCleanFixText(string rawText)
    {
      // Turns both closing-tag forms into single quotes.
      return rawText
        .Replace("</C>", "'")
        .Replace("<//C>", "'");
    }

    internal void ApplyFix(int fixNumber)
    {
      // Passes the number on only after an update has stored fixes.
      if (this.reportedFixes != null)
        this.ExecuteFix(fixNumber);
    }

    /// <summary>
    /// Hints pass wherever they are; errors and warnings pass only if they are unignored and
    /// intersect the selection.
    /// </summary>
    private bool FilterFixableMarkers(EditorUnderlining underlinig, CodeSpan selection)
    {
      var marker = underlinig.Obj as CodeMarker;
      if (marker != null)
      {
        if (marker.Appearance.IsHint())
          return true;
        else if (marker.Appearance.IsErrorOrWarning() && !this.ErrorService.IsIgnoredMarker(marker))
        {
          if (underlinig.CodeSpan.Intersects(selection))
            return true;
        }
      }
      return false;
    }
    #endregion Commands
  }

  /// <summary>
  /// Declares a single method, UpdateCodeMarker, that hands a code marker to the implementer.
  /// </summary>
  interface IProblemDependantCommand
  {
    void UpdateCodeMarker(CodeMarker codeMarker);
  }
}
