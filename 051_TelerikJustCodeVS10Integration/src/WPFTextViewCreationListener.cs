/*
 * Attaches per-view editor services to document text views as the editor creates them. Creation
 * only subscribes to the view's layout and closing events. The first LayoutChanged builds the
 * highlighting, visual-aid and code-metrics managers and stores them in the view's property bag.
 * It also wires an activation listener that turns all three on when the view becomes active and
 * off when it stops being active. Selection changes in any wired view go to whichever open file
 * view the editor service reports as active, and closing a view removes every handler. One
 * instance serves all views, so no per-view state lives in fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Logic;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration
{
    /// <summary>
    /// The editor calls TextViewCreated for every view with the Document role and a content type
    /// derived from "text". The Shared policy means this single listener handles all of those
    /// views.
    /// </summary>
    [Export(typeof(IWpfTextViewCreationListener))]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    [ContentType("text")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class WPFTextViewCreationListener : IWpfTextViewCreationListener
    {
        /// <summary>
        /// MEF fills these imports. The first two feed the highlighting and code-metrics managers;
        /// the broker feeds the visual aids and is also stored on each view.
        /// </summary>
        [Import]
        internal IEditorFormatMapService EditorFormatMapService { get; set; }

        [Import]
        internal IViewTagAggregatorFactoryService TagAggregatorFactoryService { get; set; }

        [Import]
        internal ICompletionBroker CompletionBroker { get; set; }

        /// <summary>
        /// Exported only so the editor creates a layer with this name, and this class never reads
        /// the field. Ordering after the selection highlight and before text places its adornments
        /// above the highlight but beneath the text.
        /// </summary>
        [Export]
        [Name("JustCodeAdornmentLayer")]
        [Order(After = "SelectionAndProvisionHighlight", Before = "Text")]
        internal AdornmentLayerDefinition AdornmentLayer = null;

        /// <summary>
        /// Ordered after both the text and pinnable tips, so visual aids draw over the code and
        /// over those tips.
        /// </summary>
        [Export]
        [Name("VisualAidAdornmentLayer")]
        [Order(After = "Text")]
        [Order(After = "PinnableTips")]
        internal AdornmentLayerDefinition VisualAidAdornmentLayer;

        /// <summary>
        /// Ordered after the caret, so metric overlays sit above the caret layer.
        /// </summary>
        [Export]
        [Name("JustCodeCodeMetricsAdornmentLayer")]
        [Order(After = "Caret")]
        [SuppressMessage("Microsoft.Performance", "CS0649:FieldNeverAssigned", Justification = "MEF instantiated")]
        internal AdornmentLayerDefinition VSCodeMetricsAdornmentLayer;

        /// <summary>
        /// Debugger canvas views and diff views are skipped, so none of the managers are attached
        /// to them. For any other view this only subscribes; the real setup runs on the first
        /// LayoutChanged, once the view has formatted its lines.
        /// </summary>
        void IWpfTextViewCreationListener.TextViewCreated(IWpfTextView textView)
        {
            // Exceptions are logged and never propagate back into the editor's creation call. A
            // failure leaves the view without these services.
            try
            {
                if (SupportedTextViewsManager.IsDebuggerCanvasTextView(textView))
                {
                    Logger.LogVerbose("IWpfTextViewCreationListener.TextViewCreated: Ignoring Debugger Canvas text view.");
                    return;
                }
                if (SupportedTextViewsManager.IsVS2012DiffView(textView))
                {
                    Logger.LogVerbose("IWpfTextViewCreationListener.TextViewCreated: Ignoring Diff viewer text view.");
                    return;
                }

                // Both handlers are instance methods of this shared listener, so the view keeps a
                // reference to it until TextViewClosed detaches them.
                textView.LayoutChanged += TextViewLayoutChanged;
                textView.Closed += TextViewClosed;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        #region Events
        /// <summary>
        /// Undoes every subscription made for the view. Removing the selection handler is harmless
        /// if the first layout never ran, because removing a delegate that was never added does
        /// nothing.
        /// </summary>
        private void TextViewClosed(object sender, EventArgs e)
        {
            IWpfTextView view = sender as IWpfTextView;
            if (view == null)
                return;

            view.Closed -= TextViewClosed;
            view.LayoutChanged -= TextViewLayoutChanged;
            view.Selection.SelectionChanged -= TextViewSelectionChanged;
        }

        /// <summary>
        /// Runs at most once per view and builds every per-view object. Order matters: the
        /// visual-aid manager is disabled before the activation listener exists, so aids appear
        /// only after a real activation.
        /// </summary>
        private void TextViewLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            IWpfTextView view = sender as IWpfTextView;
            if (view == null)
                return;

            try
            {
                // Detaches first because the property keys below are added with AddProperty, which
                // rejects a key that is already present. A second run on the same view would
                // therefore throw.
                view.LayoutChanged -= TextViewLayoutChanged;
                VsHighlightingVisualManager highlightingVisualManager = new VsHighlightingVisualManager(view,
                                                                                                        TagAggregatorFactoryService,
                                                                                                        EditorFormatMapService);
                // The managers live on in the view's property bag under fixed string keys, since
                // nothing in this method keeps them after it returns.
                view.Properties.AddProperty("VsHighlightingVisualManager", highlightingVisualManager);

                VisualAidAdornmentManager visualAidAdornmentManager = new VisualAidAdornmentManager(view, CompletionBroker);
                // Visual aids start disabled and are enabled only when the activation listener
                // reports the view as active.
                visualAidAdornmentManager.DisableVisualAids();
                view.Properties.AddProperty("VisualAidAdornmentLayer", visualAidAdornmentManager);


                VSCodeMetricsAdornmentsVisualManager codeMetricsAdornmentsVisualManager = new VSCodeMetricsAdornmentsVisualManager(view, TagAggregatorFactoryService);
                view.Properties.AddProperty("JustCodeCodeMetricsAdornmentLayer", codeMetricsAdornmentsVisualManager);

                view.Properties.AddProperty("JustCodeCodeCompleteBroker", this.CompletionBroker);

                // The two lambdas capture this view's three local managers, so activating or
                // deactivating the view toggles only its own managers. The second lambda sets the
                // same switches to the opposite values.
                TextViewActivationListener listener = new TextViewActivationListener(view,
                                                                                        JustCodeApplication.Instance,
                                                                                        (IWpfTextView tv) =>
                                                                                        {
                                                                                            // The file path is looked up only when verbose
                                                                                            // logging is on, which skips that work otherwise.
                                                                                            if (Logger.IsVerboseEnabled)
                                                                                            {
                                                                                                var path = tv.GetFilePath();
                                                                                                Logger.LogVerbose("Activating view on file {0}", path);
                                                                                            }
                                                                                            highlightingVisualManager.IsActive = true;
                                                                                            codeMetricsAdornmentsVisualManager.IsActive = true;
                                                                                            visualAidAdornmentManager.EnableVisualAids();
                                                                                        },
                                                                                        tv =>
                                                                                        {
                                                                                            if (Logger.IsVerboseEnabled)
                                                                                            {
                                                                                                var path = tv.GetFilePath();
                                                                                                Logger.LogVerbose("Deactivating view on file {0}", path);
                                                                                            }
                                                                                            highlightingVisualManager.IsActive = false;
                                                                                            codeMetricsAdornmentsVisualManager.IsActive = false;
                                                                                            visualAidAdornmentManager.DisableVisualAids();
                                                                                        });

                view.Properties.AddProperty("TextViewActivationListener", listener);

                // Marks that setup finished for this view.
                view.Properties.AddProperty("TextViewCreated", true);

                // Removing before adding keeps the handler from being attached twice to the same
                // selection.
                view.Selection.SelectionChanged -= TextViewSelectionChanged;
                view.Selection.SelectionChanged += TextViewSelectionChanged;
                // Registers the view's buffer with the open file the editor service reports as
                // current. Nothing happens when no file is current or it has no open-file entry.
                var openFile = GetOpenFile();
                if (openFile != null)
                {
                    openFile.TryRegisterBuffer(view.TextBuffer);
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Selection changes from any view are routed to the active view of the current file, not
        /// to the sender.
        /// </summary>
        private void TextViewSelectionChanged(object sender, EventArgs e)
        {
            this.OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            // Exceptions are logged, so a failing view handler never escapes into the selection
            // event that raised it.
            try
            {
                var openFileView = GetActiveView();
                if(openFileView != null)
                {
                    openFileView.OnSelectionChanged();
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Walks from the service container to the editor service, then the current file, then its
        /// open-file entry. It returns null at the first missing link: no container, no editor
        /// service, a None path, or no open file for that path.
        /// </summary>
        private IOpenFile GetOpenFile()
        {
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;
            if (serviceContainer != null)
            {
                var editorService = serviceContainer.EditorService;
                if (editorService != null)
                {
                    FilePath currentFile = editorService.GetCurrentFile();
                    if (!currentFile.IsNone)
                    {
                        var openFile = editorService.GetOpenFileByPath(currentFile);
                        if (openFile != null)
                        {
                            return openFile;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same chain as GetOpenFile, then one more step to the file's active view. It
        /// returns null whenever any step yields nothing.
        /// </summary>
        private IOpenFileView GetActiveView()
        {
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;
            if (serviceContainer != null)
            {
                var editorService = serviceContainer.EditorService;
                if (editorService != null)
                {
                    FilePath currentFile = editorService.GetCurrentFile();
                    if (!currentFile.IsNone)
                    {
                        var openFile = editorService.GetOpenFileByPath(currentFile);
                        if (openFile != null)
                        {
                            var currentView = openFile.GetActiveView();
                            if (currentView != null)
                            {
                                return currentView;
                            }
                        }
                    }
                }
            }

            return null;
        }
        #endregion

    }
}
