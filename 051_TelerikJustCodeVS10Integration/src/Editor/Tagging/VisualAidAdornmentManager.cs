using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.EditorExtensions;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.VisualAids;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	/// <summary>
	/// Class used to manage the adornments for displaying the visual aid on VS editor.
	/// </summary>
	public class VisualAidAdornmentManager
	{
		public const string VisualAidAdornmentLayerName = "VisualAidAdornmentLayer";

		private readonly IWpfTextView textView;
		private readonly IAdornmentLayer adornmentLayer;
		private ISettingsService settingsService;
		private IEditorService editorService;
		private IVisualAidManager visualAidManager;
		private VisualAid visualAid;
		private VisualAidSettings visualAidSettings;
        private ITextDocument textDocument;
		private readonly ICompletionBroker completionBroker;
		private bool isEnabled;
		private VirtualSnapshotPoint? cachedLocation;
		private SelectionContextCommandAvailability cachedContext;

		private readonly DisposableCollection disposables = new DisposableCollection();
		private readonly DisposableCollection justCodeServiceDisposables = new DisposableCollection();
		// cached value for the current context, which means if we should show the visual aid tag or not
		private bool shouldShowVisualAidTag;
        private bool adornmentAdded;
		private bool applicationStopped;

		public VisualAidAdornmentManager(IWpfTextView textView, ICompletionBroker completionBroker)
		{
			Argument.MustNotBeNull(textView, "textView");
			Argument.MustNotBeNull(completionBroker, "completionBroker");

			this.textView = textView;
			this.completionBroker = completionBroker;
			//
			// Subscribe to any events that we need to handle.
			//
			disposables.AddTryFinally(
				() => textView.LayoutChanged += TextViewLayoutChanged,
				() => textView.LayoutChanged -= TextViewLayoutChanged);
			disposables.AddTryFinally(
				() => textView.Closed += TextViewClosed,
				() => textView.Closed -= TextViewClosed);
			disposables.AddTryFinally(
				() => textView.LostAggregateFocus += TextViewLostAggregateFocus,
				() => textView.LostAggregateFocus -= TextViewLostAggregateFocus);
			disposables.AddTryFinally(
				() => textView.GotAggregateFocus += TextViewGotAggregateFocus,
				() => textView.GotAggregateFocus -= TextViewGotAggregateFocus);

			//
			// Get the adornment layer from the view.
			//
			this.adornmentLayer = this.textView.GetAdornmentLayer(VisualAidAdornmentLayerName);
            JustCodeApplication.Instance.ApplicationStarted += InstanceApplicationStarted;
            JustCodeApplication.Instance.ApplicationStoped += InstanceApplicationStoped;
			EnsureDependencies();
		}

        void InstanceApplicationStoped(object sender, EventArgs e)
        {
            if (visualAid != null)
            {
                visualAid.HeaderOpened -= VisualAidHeaderOpened;
                visualAid.HeaderClosed -= VisualAidHeaderClosed;
                HideVisualAid();
            }

            this.justCodeServiceDisposables.Dispose();
            this.editorService = null;
            this.visualAidManager = null;
            this.settingsService = null;
            visualAid = null;
            applicationStopped = true;
        }


        void InstanceApplicationStarted(object sender, EventArgs e)
        {
            this.EnsureDependencies();
            applicationStopped = false;
        }

        private ITextDocument TextDocument
        {
            get
            {
                if (this.textDocument == null)
                {
                    this.textView.TextDataModel.DocumentBuffer.Properties.TryGetProperty(typeof(ITextDocument),out this.textDocument);
                }

                return this.textDocument;
            }
        }


		/// <summary>
		/// Hides the visual aid when the text view loses focus.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		void TextViewLostAggregateFocus(object sender, EventArgs e)
		{
			try
			{
				this.EnsureDependencies();
				this.HideVisualAid();
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Ensures that the _visualAidManager and _editorService...
		/// </summary>
		private void EnsureDependencies()
		{
			var justCodeServiceContainer = JustCodeApplication.Instance.ServiceContainer;

			if (justCodeServiceContainer == null)
			{
				return;
			}

			if (this.editorService == null)
			{
				this.editorService = justCodeServiceContainer.EditorService;
			}

			if (this.visualAidManager == null)
			{
				this.visualAidManager = justCodeServiceContainer.GetService<IVisualAidManager>();

				if (this.visualAidManager != null)
				{
					this.justCodeServiceDisposables.AddTryFinally(
						() => this.visualAidManager.ContextRequested += this.ContextRequested,
						() => this.visualAidManager.ContextRequested -= this.ContextRequested);
					this.justCodeServiceDisposables.AddTryFinally(
						() => this.visualAidManager.ContextChanged += this.ContextChanged,
						() => this.visualAidManager.ContextChanged -= this.ContextChanged);
				}
			}

			if (this.settingsService == null)
			{
				this.settingsService = justCodeServiceContainer.SettingsService;

				if (this.settingsService != null)
				{
					this.justCodeServiceDisposables.AddTryFinally(
						() => this.settingsService.SettingsChanged += SettingsChanged,
						() => this.settingsService.SettingsChanged -= SettingsChanged);
					this.visualAidSettings = this.settingsService.Get<VisualAidSettings>();

					this.UpdateVisualAidStatus();
				}
			}
		}

		/// <summary>
		/// Settingses the changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void SettingsChanged(object sender, EventArgs e)
		{
			try
			{
				this.visualAidSettings = this.settingsService.Get<VisualAidSettings>();

				this.UpdateVisualAidStatus();
				UpdateVisualAidSettings();
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Updates the status of the visual aid.
		/// </summary>
		private void UpdateVisualAidStatus()
		{
			if (this.visualAidSettings.ShowVisualAidTag)
			{
				if (!isEnabled)
				{
					EnableVisualAids();
				}
			}
			else
			{
				DisableVisualAids();
			}
		}

		/// <summary>
		/// Disables the visual aids.
		/// </summary>
		public void DisableVisualAids()
		{
			if (this.visualAid != null)
			{
				this.visualAid.ShowVisualAidTag = false;
				this.visualAid.InitializeVisualAid();
			}

			this.isEnabled = false;
		}

		/// <summary>
		/// Enables the visual aids.
		/// </summary>
		public void EnableVisualAids()
		{
			if (this.visualAid != null)
			{
				this.visualAid.ShowVisualAidTag = this.shouldShowVisualAidTag;
				this.visualAid.InitializeVisualAid();
			}

			this.isEnabled = true;
		}

		/// <summary>
		/// Updates the visual aid settings.
		/// </summary>
		private void UpdateVisualAidSettings()
		{
			if (this.visualAid != null)
			{
				this.visualAid.ShowHeaderOnMouseHover = this.visualAidSettings.ShowHeaderOnMouseHover;
				this.visualAid.ShowMenusOnMouseHover = this.visualAidSettings.ShowMenusOnMouseHover;
				this.visualAid.HideHeaderOnMouseLeave = this.visualAidSettings.HideHeaderOnMouseLeave;
				this.visualAid.EnableKeyboardModeOnHeaderMouseClick = this.visualAidSettings.EnableKeyboardModeOnHeaderMouseClick;
				this.visualAid.ShowVisualAidTag = this.visualAidSettings.ShowVisualAidTag && this.shouldShowVisualAidTag;
				this.visualAid.SwitchMenusOnMouseHover = this.visualAidSettings.SwitchMenusOnMouseHover;
				this.visualAid.VisualAidSize = this.visualAidSettings.VisualAidSize.Value;
				this.visualAid.VisualAidTagWidth = this.visualAidSettings.VisualAidTagWidth.Value;
				this.visualAid.UseColoredHeaders = this.visualAidSettings.UseColoredHeaders.Value;
				this.visualAid.UseSingleLetterHeaders = this.visualAidSettings.UseSingleLetterHeaders.Value;
				this.visualAid.HoldCtrlKeyForTransparentMenus = this.visualAidSettings.HoldCtrlKeyForTransparentMenus.Value;
				this.visualAid.InitializeVisualAid();
			}
		}

		/// <summary>
		/// Contexts the requested.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Telerik.JustCode.CommonLanguageModel.Data.ContextRequestedEventArgs"/> instance containing the event data.</param>
		private void ContextRequested(object sender, ContextRequestedEventArgs e)
		{
			try
			{
				if (e.OldSelection == null || e.NewSelection == null)
				{
					return;
				}

				FilePath oldSelectionPath;
				CodeSpan oldSelectionSpan;
				Location oldSelectionLocation;
				var isOldEditorSelection = e.OldSelection.IsEditorSelectionWithCaretPosition(out oldSelectionPath, out oldSelectionSpan, out oldSelectionLocation);
				if (!isOldEditorSelection)
				{
					return;
				}

				FilePath newSelectionPath;
				CodeSpan newSelectionSpan;
				Location newSelectionLocation;
				var isNewEditorSelection = e.NewSelection.IsEditorSelectionWithCaretPosition(out newSelectionPath, out newSelectionSpan, out newSelectionLocation);
				if (!isNewEditorSelection)
				{
					return;
				}

				if (oldSelectionPath != newSelectionPath ||
				    (oldSelectionLocation.Line != newSelectionLocation.Line && oldSelectionSpan.StartLocation != newSelectionSpan.StartLocation))
				{
					this.HideVisualAid();
				}
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Contexts the changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Telerik.JustCode.CommonLanguageModel.Data.ContextChangedEventArgs"/> instance containing the event data.</param>
		private void ContextChanged(object sender, ContextChangedEventArgs e)
		{
			try
			{
				this.cachedContext = e.NewContext;
				this.shouldShowVisualAidTag = this.ShouldShowVisualAidTagForSourceContext(e.NewContext);
				this.UpdateVisualAidVisibility(e.NewContext);
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Updates the visual aid visibility.
		/// </summary>
		/// <param name="context">The context.</param>
		private void UpdateVisualAidVisibility(SelectionContextCommandAvailability context)
		{
			try
			{
				if (!applicationStopped)
				{
					FilePath filePath;
					CodeSpan span;

					bool concreteEditorSelection = context.SelectionContext.IsEditorSelection(out filePath, out span);

					if (!concreteEditorSelection)
					{
						return;
					}

					IOpenFile openFile = this.editorService.GetOpenFileByPath(filePath);

					if (this.TextDocument == null || openFile == null ||
					    !string.Equals(openFile.PhisicalPath, this.TextDocument.FilePath, StringComparison.InvariantCultureIgnoreCase))
					{
						return;
					}

                        VisualAidManager.VisualAidViewModel.ShouldListenToKeyUpEditorEvents = openFile.IsMetadataFile;

						if (this.ShouldShowVisualAidForSourceContext(context))
						{
							ShowVisualAid(context.VisualAidLocation);
						}
						else
						{
							HideVisualAid();
						}
					
				}
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Hides the visual aid.
		/// </summary>
		private void HideVisualAid()
		{
			this.cachedLocation = null;
			VisualAidManager.LastShownVisualAid = null;
			if (this.visualAid != null && this.visualAid.IsVisible)
			{
                    this.visualAid.CollapseRoot();
				}            
			this.adornmentLayer.RemoveAllAdornments();
			this.adornmentAdded = false;
		}

		/// <summary>
		/// Determines whether [should show visual aid for source context] [the specified source context].
		/// </summary>
		/// <param name="sourceContext">The source context.</param>
		/// <returns></returns>
		private bool ShouldShowVisualAidForSourceContext(SelectionContextCommandAvailability sourceContext)
		{
			if (sourceContext != null)
			{
				if (sourceContext.VisualAidLocation.Exists)
				{
					if (sourceContext.ShouldShowVisualAidTag)
					{
						return true;
					}

					foreach (var availableCommand in sourceContext.AvailableCommands)
					{
						var justCodeServiceContainer = JustCodeApplication.Instance.ServiceContainer;
						if (justCodeServiceContainer != null &&
						    VisualAidManager.VisualAidViewModel.VisualAidsCommands.ContainsKey(
							    availableCommand.CommandIdentifier) &&
						    VisualAidManager.VisualAidViewModel.VisualAidsCommands[availableCommand.CommandIdentifier].CanExecute(
							    justCodeServiceContainer))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether [should show visual aid tag for source context] [the specified source context].
		/// </summary>
		/// <param name="sourceContext">The source context.</param>
		/// <returns></returns>
		private bool ShouldShowVisualAidTagForSourceContext(SelectionContextCommandAvailability sourceContext)
		{
			if (sourceContext != null)
			{
				if (!sourceContext.VisualAidLocation.Exists)
				{
					return false;
				}

				var visualAidLocationVirtualSnapshotPoint = this.ConvertVisualAidLocationToVirtualSnapshotPoint(sourceContext.VisualAidLocation);
				if (visualAidLocationVirtualSnapshotPoint.HasValue)
				{
					return sourceContext.ShouldShowVisualAidTag &&
						   !visualAidLocationVirtualSnapshotPoint.Value.IsInVirtualSpace;
				}

				return sourceContext.ShouldShowVisualAidTag;
			}

			return false;
		}

		/// <summary>
		/// Texts the view got aggregate focus.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void TextViewGotAggregateFocus(object sender, EventArgs e)
		{
			try
			{
				if (this.cachedContext != null)
				{
					this.UpdateVisualAidVisibility(this.cachedContext);
				}
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Event handler that gets called whenever a scroll, zoom, or formatting change trigger
		/// the editor to change it's layout.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void TextViewLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
		{
			try
			{
				if (!applicationStopped)
				{
					this.ShowVisualAidAtCachedLocation(false);
				}
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Converts the visual aid location to virtual snapshot point.
		/// </summary>
		/// <param name="visualAidlocation">The visual aid location.</param>
		/// <returns></returns>
		private VirtualSnapshotPoint? ConvertVisualAidLocationToVirtualSnapshotPoint(Location visualAidlocation)
		{
			var convertedVisualAidLocation = new CodeSpan(visualAidlocation, visualAidlocation).TryConvertToVsVirtualSnapshotSpan(this.textView.TextSnapshot);
			if (convertedVisualAidLocation != null)
			{
				return convertedVisualAidLocation.Value.Start;
			}

			return null;
		}

		/// <summary>
		/// Shows the visual aid at cached location.
		/// </summary>
		/// <param name="shouldReinitialize">if set to <c>true</c> [should reinitialize].</param>
		private void ShowVisualAidAtCachedLocation(bool shouldReinitialize)
		{
			this.EnsureDependencies();

			if (this.cachedLocation != null)
			{
				this.ShowVisualAidAt((VirtualSnapshotPoint)this.cachedLocation, shouldReinitialize);
			}
		}

		/// <summary>
		/// Shows the visual aid.
		/// </summary>
		/// <param name="visualAidLocation">The visual aid location.</param>
		private void ShowVisualAid(Location visualAidLocation)
		{
			var virtualSnapshotPoint = this.ConvertVisualAidLocationToVirtualSnapshotPoint(visualAidLocation);

			if (virtualSnapshotPoint != null)
			{
				this.ShowVisualAidAt(((VirtualSnapshotPoint)virtualSnapshotPoint), true);
			}
		}

		/// <summary>
		/// Shows the visual aid at.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <param name="shouldReinitialize">if set to <c>true</c> [should reinitialize].</param>
		private void ShowVisualAidAt(VirtualSnapshotPoint location, bool shouldReinitialize)
		{
			this.EnsureVisualAidInitialized();

			bool locationHasChanged = cachedLocation == null || location != cachedLocation;

			this.cachedLocation = location;

			try
			{
                var positionInCurrentSnapshot = location.TranslateTo(this.textView.TextSnapshot, PointTrackingMode.Positive);

				var characterBounds = new TextBounds();
				try
				{
					if (textView.TextViewLines.ContainsBufferPosition(positionInCurrentSnapshot.Position))
					{
						// Place the visual aid below 
                        IWpfTextViewLine wpfTextViewLine = textView.TextViewLines.GetTextViewLineContainingBufferPosition(positionInCurrentSnapshot.Position);
                        characterBounds = wpfTextViewLine.GetCharacterBounds(positionInCurrentSnapshot);

						this.visualAid.Margin = new Thickness(characterBounds.Left, characterBounds.Bottom - 1, 0, 0);

						if (shouldReinitialize)
						{
							if (locationHasChanged)
							{
								visualAid.InitializeVisualAid();
							}
							else
							{
								this.visualAid.CollapseRoot();
							}
						}

						if (!this.adornmentAdded)
						{
							this.adornmentLayer.AddAdornment(
												AdornmentPositioningBehavior.OwnerControlled,
												null,
												null /* tag */,
												this.visualAid,
												this.AdornmentRemoved);
							this.adornmentAdded = true;
						}
						VisualAidManager.LastShownVisualAid = visualAid;
					}
				}
				catch (Exception ex)
				{
					Logger.LogException(ex, characterBounds.ToString());
				}
			}
			catch (ArgumentException ex)
			{
                Logger.LogException(ex);
			}
		}

		/// <summary>
		/// Adornments the removed.
		/// </summary>
		/// <param name="tag">The tag.</param>
		/// <param name="element">The element.</param>
		private void AdornmentRemoved(object tag, UIElement element)
		{
			this.adornmentAdded = false;
		}

		/// <summary>
		/// Ensures the visual aid initialized.
		/// </summary>
		private void EnsureVisualAidInitialized()
		{
			if (this.visualAid == null)
			{
				this.visualAid = new VisualAid();
				this.visualAid.HorizontalAlignment = HorizontalAlignment.Left;
				this.visualAid.VerticalAlignment = VerticalAlignment.Top;

				this.visualAid.ShowHeaderOnMouseHover = this.visualAidSettings.ShowHeaderOnMouseHover;
				this.visualAid.ShowMenusOnMouseHover = this.visualAidSettings.ShowMenusOnMouseHover;
				this.visualAid.HideHeaderOnMouseLeave = this.visualAidSettings.HideHeaderOnMouseLeave;
				this.visualAid.EnableKeyboardModeOnHeaderMouseClick = this.visualAidSettings.EnableKeyboardModeOnHeaderMouseClick;
				this.visualAid.SwitchMenusOnMouseHover = this.visualAidSettings.SwitchMenusOnMouseHover;
				this.visualAid.VisualAidSize = this.visualAidSettings.VisualAidSize.Value;
				this.visualAid.VisualAidTagWidth = this.visualAidSettings.VisualAidTagWidth.Value;
				this.visualAid.UseColoredHeaders = this.visualAidSettings.UseColoredHeaders.Value;
				this.visualAid.UseSingleLetterHeaders = this.visualAidSettings.UseSingleLetterHeaders.Value;
				this.visualAid.HoldCtrlKeyForTransparentMenus = this.visualAidSettings.HoldCtrlKeyForTransparentMenus.Value;
				this.visualAid.HeaderOpened += this.VisualAidHeaderOpened;
				this.visualAid.HeaderClosed += this.VisualAidHeaderClosed;
                this.visualAid.ViewModel = VisualAidManager.VisualAidViewModel;
			}

			this.visualAid.ShowVisualAidTag = this.visualAidSettings.ShowVisualAidTag && this.shouldShowVisualAidTag;
		}

		/// <summary>
		/// Visuals the aid header closed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void VisualAidHeaderClosed(object sender, EventArgs e)
		{
			VSQuickInfoManager.Instance.DisableVSQuickInfoPopup = false;
		}

		/// <summary>
		/// Visuals the aid header opened.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void VisualAidHeaderOpened(object sender, EventArgs e)
		{
			this.DismissCompletionBrokerSessionsSafe();

			VSQuickInfoManager.Instance.DisableVSQuickInfoPopup = true;
			VSQuickInfoManager.Instance.DismissVSQuickInfoSessions(this.textView);
		}

		/// <summary>
		/// Dismisses the completion broker sessions safe.
		/// </summary>
		private void DismissCompletionBrokerSessionsSafe()
		{
			try
			{
				this.completionBroker.DismissAllSessions(this.textView);
			}
			catch (COMException exception)
			{
				Logger.LogSilently(exception);
			}
		}

		/// <summary>
		/// Event handler that gets called when the text view gets closed.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void TextViewClosed(object sender, EventArgs e)
		{
			try
			{
				this.disposables.Dispose();
				this.justCodeServiceDisposables.Dispose();

				if (this.visualAid != null)
				{
					this.visualAid.HeaderOpened -= this.VisualAidHeaderOpened;
					this.visualAid.HeaderClosed -= this.VisualAidHeaderClosed;
				}
                JustCodeApplication.Instance.ApplicationStarted -= InstanceApplicationStarted;
                JustCodeApplication.Instance.ApplicationStoped -= InstanceApplicationStoped;
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}
	}
}
