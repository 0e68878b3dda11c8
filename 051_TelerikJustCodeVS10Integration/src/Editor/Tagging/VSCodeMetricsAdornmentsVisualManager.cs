/*
 * Draws code metrics adornments into a WPF text view's adornment layer, using tags from a view tag
 * aggregator and styled by the cyclomatic complexity UI settings. Layout changes redraw only the
 * spans the view reports as new or reformatted, while batched tag changes clear the layer and
 * redraw against a span covering the whole snapshot. Both paths draw only while IsActive is set
 * and the configured position is not AboveDeclaration. The settings subscription follows the
 * application start and stop events and the IsActive setter, and closing the view detaches every
 * handler and disposes the aggregator. Each tag gets its visual from the first factory that
 * returns one, and a render transform then places it on the line.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// Runs on UI Thread exclusively. Creates and manages <see cref="IJustCodeCodeMetricsAdornmentTag"/> adornments inside the text view. 
    /// As of Q1 2014, it supports only LeftEditBorder and EditRightBorder and AboveDeclaration positions are not supported.
    /// </summary>
    public class VSCodeMetricsAdornmentsVisualManager
    {
        /// <summary>
        /// GetAdornmentLayer looks the layer up by this name, so it has to match the name under
        /// which the layer is defined.
        /// </summary>
        public const string LayerName = "JustCodeCodeMetricsAdornmentLayer";
        /// <summary>
        /// Gap in pixels: it is added to every horizontal offset and also used as the minimum room
        /// needed left of the text for LeftOfTheEditBorder.
        /// </summary>
        private const double TextOffset = 5;

        private readonly IWpfTextView textView;

        private readonly IAdornmentLayer adornmentLayer;
        
        private readonly IFormattedLineSource formattedLineSource;

        /// <summary>
        /// Filled lazily by GetSettingsService and cleared on application stop, so the next lookup
        /// reads the current service container.
        /// </summary>
        private ISettingsService settingsService;

        ITagAggregator<IJustCodeCodeMetricsAdornmentTag> tagAggregator;

        IEnumerable<IJustCodeCodeMetricsAdornmentFactory> adornmentFactories;

        /// <summary>
        /// Keeps SettingsChanged from being subscribed twice when both the started event and the
        /// IsActive setter try to subscribe.
        /// </summary>
        private bool subscribedForSettingsEvents;
        /// <summary>
        /// Copied from the settings by UpdateEnabledPositionAndColor and read by
        /// GetHorizontalOffset and GetAdornment.
        /// </summary>
        private AdornmentPosition currentAdornmentPosition;
        private Color currentFontColor;
        /// <summary>
        /// isActive is set from outside; isEnabled is false while the settings choose
        /// AboveDeclaration. Drawing needs both, as Ongoing shows.
        /// </summary>
        private bool isActive;
        private bool isEnabled;

        public VSCodeMetricsAdornmentsVisualManager(IWpfTextView textView, IViewTagAggregatorFactoryService factory)
        {
            this.textView = textView;
            // Captured once and may be null; GetAdornmentTop then falls back to the plain text
            // top.
            formattedLineSource = textView.FormattedLineSource;        
            adornmentLayer = this.textView.GetAdornmentLayer(LayerName);

            this.textView.LayoutChanged += this.OnLayoutChanged;
            this.textView.Closed += this.OnTextViewClosed;
                       
            tagAggregator = factory.CreateTagAggregator<IJustCodeCodeMetricsAdornmentTag>(textView);
            tagAggregator.BatchedTagsChanged += OnTagsChanged;
            
            JustCodeApplication.Instance.ApplicationStarted += this.InstanceApplicationStarted;
            JustCodeApplication.Instance.ApplicationStoped += this.InstanceApplicationStoped;
            // Covers the case where the application is already running when this instance is
            // built, so settings are read here rather than in InstanceApplicationStarted.
            if (JustCodeApplication.Instance.IsApplicationStarted)
            {
                this.InitializeSettingsServiceAndSubscribeToSettingsChanged();
                this.UpdateEnabledPositionAndColor();
            }
        }

        /// <summary>
        /// Unsubscribing comes first because it reaches the service through the cached field;
        /// clearing the field first would leave the handler attached.
        /// </summary>
        private void InstanceApplicationStoped(object sender, EventArgs e)
        {
            this.UnsubscribeFromSettingsChanged();
            this.settingsService = null;
        }

        private void InstanceApplicationStarted(object sender, EventArgs e)
        {
            this.InitializeSettingsServiceAndSubscribeToSettingsChanged();
            this.UpdateEnabledPositionAndColor();
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            // Turning off removes all adornments and drops the factories so they are fetched again
            // later. Turning on only resubscribes; nothing is drawn until the next layout or tag
            // change.
            set
            {
                this.isActive = value;
                if (!this.isActive)
                {
                    adornmentLayer.RemoveAllAdornments();
                    this.adornmentFactories = null;
                    this.UnsubscribeFromSettingsChanged();
                }
                else
                {
                    this.InitializeSettingsServiceAndSubscribeToSettingsChanged();
                }
            }
        }

        private bool Ongoing
        {
            get
            {
                return this.IsActive && this.isEnabled;
            }
        }

        /// <summary>
        /// The factory list stays null if the container returns null, and RedrawAdornments then
        /// skips drawing.
        /// </summary>
        private void EnsureAdronmentFactories()
        {
            if (this.adornmentFactories == null)
            {
                this.adornmentFactories = JustCodeApplication.Instance.ServiceContainer.GetServices<IJustCodeCodeMetricsAdornmentFactory>();
            }
        }

        private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            if (!this.Ongoing)
            {
                return;
            }

            try
            {
                // Only the spans the view reports as new or reformatted are passed on, so a layout
                // pass touches just the affected lines.
                this.RedrawAdornments(e.NewOrReformattedSpans);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void OnTextViewClosed(object sender, EventArgs e)
        {
            try
            {
                this.UnsubscribeFromSettingsChanged();
                this.textView.LayoutChanged -= this.OnLayoutChanged;
                this.textView.Closed -= this.OnTextViewClosed;
                this.tagAggregator.Dispose();
                this.tagAggregator.BatchedTagsChanged -= this.OnTagsChanged;
                this.tagAggregator = null;
                JustCodeApplication.Instance.ApplicationStarted -= this.InstanceApplicationStarted;
                JustCodeApplication.Instance.ApplicationStoped -= this.InstanceApplicationStoped;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// A null result is not cached, so a later call retries once the service container exists.
        /// </summary>
        private ISettingsService GetSettingsService()
        {
            if (this.settingsService == null)
            {
                IJustCodeServiceContainer serviceContainer = JustCodeApplication.Instance.ServiceContainer;
                if (serviceContainer != null)
                {
                    this.settingsService = serviceContainer.SettingsService;
                }
            }

            return this.settingsService;
        }

        private void OnTagsChanged(object sender, BatchedTagsChangedEventArgs e)
        {
            this.UpdateAllTags();
        }

        private void UpdateAllTags()
        {
            if (!this.Ongoing)
            {
                return;
            }
            
            try
            {
                adornmentLayer.RemoveAllAdornments();
                // Passing a span over the whole snapshot makes every tag count as new; for a
                // 1200-character snapshot the span is [0, 1200).
                this.RedrawAdornments(new NormalizedSnapshotSpanCollection(new SnapshotSpan(this.textView.TextSnapshot, 0, this.textView.TextSnapshot.Length)));
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Tags are requested only for the formatted span of the view, so tags on lines that are
        /// not formatted get no adornment even in a full redraw.
        /// </summary>
        private void RedrawAdornments(NormalizedSnapshotSpanCollection newOrReformattedSpans)
        {
            EnsureAdronmentFactories();
            if (this.textView.TextViewLines != null && !this.textView.IsClosed && this.adornmentFactories != null)
            {
                IEnumerable<IMappingTagSpan<IJustCodeCodeMetricsAdornmentTag>> tags = this.tagAggregator.GetTags(this.textView.TextViewLines.FormattedSpan);      

                foreach (var tag in tags)
                {
                    this.CreateAdornments(tag, newOrReformattedSpans);
                }
            }
        }

        private void CreateAdornments(IMappingTagSpan<IJustCodeCodeMetricsAdornmentTag> tag, NormalizedSnapshotSpanCollection newOrReformattedSpans)
        {
            NormalizedSnapshotSpanCollection tagSpans = tag.Span.GetSpans(this.textView.TextSnapshot);
            if (tagSpans.Count <= 0)
            {
                return;
            }            

            // These mappings only act as a filter: a tag whose own start or end cannot be mapped
            // up to the view snapshot is skipped.
            var tagSpanStart = textView.BufferGraph.MapUpToSnapshot(tag.Tag.Span.Start, PointTrackingMode.Positive, PositionAffinity.Predecessor, this.textView.TextSnapshot);
            var tagSpanEnd = textView.BufferGraph.MapUpToSnapshot(tag.Tag.Span.End, PointTrackingMode.Positive, PositionAffinity.Predecessor, this.textView.TextSnapshot);
            if (!tagSpanStart.HasValue || !tagSpanEnd.HasValue)
            {
                return;
            }

            foreach (var span in tagSpans)
            {
                // Spans outside the redraw set are left alone, so lines that were not reformatted
                // do not get a second adornment.
                if (newOrReformattedSpans.IntersectsWith(new NormalizedSnapshotSpanCollection(span)))
                {
                    SnapshotPoint trackingPoint = new SnapshotPoint(this.textView.TextSnapshot, span.Start.Position);
                    // This can be null when the span starts on a line that is not formatted; the
                    // first visible line then supplies the text height and the vertical scale.
                    IWpfTextViewLine line = this.textView.TextViewLines.GetTextViewLineContainingBufferPosition(trackingPoint);

                    double textHeight = (line ?? this.textView.TextViewLines.FirstVisibleLine).TextHeight;
                    UIElement adornment = this.GetAdornment(tag.Tag, textHeight);
                    
                    if (adornment != null)
                    {
                        // OwnerControlled means the layer does not position the element itself;
                        // PositionAndAScaleTag sets its place through the render transform.
                        adornmentLayer.AddAdornment(AdornmentPositioningBehavior.OwnerControlled, span, tag.Tag, adornment, null);
                        this.PositionAndAScaleTag(line, trackingPoint, adornment);
                    }
                }
            }
        }

        /// <summary>
        /// Factories are tried in the order the container returns them, and the first non-null
        /// element wins; null means no factory handles this tag.
        /// </summary>
        private UIElement GetAdornment(IJustCodeCodeMetricsAdornmentTag tag, double textHeight)
        {
            this.EnsureAdronmentFactories();
            foreach (var adornmentFactory in this.adornmentFactories)
            {
                var adornment = adornmentFactory.GenerateAdornment(tag, textHeight, this.currentFontColor);
                if (adornment != null)
                {
                    return adornment;
                }
            }

            return null;
        }

        /// <summary>
        /// The matrix (1, 0, 0, verticalScale, x, top) keeps the width unscaled, follows the line's
        /// vertical scale and moves the element to (x, top).
        /// </summary>
        private void PositionAndAScaleTag(IWpfTextViewLine textViewLine, SnapshotPoint trackingPoint, UIElement adornment)
        {
            var adornmentTop = this.GetAdornmentTop(textViewLine);
            var horizontalOffset = this.GetHorizontalOffset(textViewLine, trackingPoint) + TextOffset;
            var verticalScale = 0.0;
            if (textViewLine != null)
            {
                var lineTransform = textViewLine.LineTransform;
                verticalScale = lineTransform.VerticalScale;
            }
            else
            {
                verticalScale = this.textView.TextViewLines.FirstVisibleLine.LineTransform.VerticalScale;
            }

            adornment.RenderTransform = new MatrixTransform(1, 0, 0, verticalScale, horizontalOffset, adornmentTop);
            // Freezing makes the transform read-only, so it can no longer be changed in place.
            adornment.RenderTransform.Freeze();
        }
        
        private double GetAdornmentTop(ITextViewLine line)
        {
            if (line == null)
            {
                // Without a line the adornment goes one line height above the viewport top, for
                // example 300 - 16 = 284, which is outside the visible area.
                return this.textView.ViewportTop - this.textView.LineHeight;
            }
            else if (this.formattedLineSource == null)
            {
                // This is the behavior in lightweight solutions.
                return line.TextTop;
            }
            else
            {
                // Moves the adornment down by half of the descent; for example TextTop 100 and
                // TextHeightBelowBaseline 4 give 102.
                return line.TextTop + this.formattedLineSource.TextHeightBelowBaseline / 2;
            }
        }
     
        private double GetHorizontalOffset(ITextViewLine line, SnapshotPoint trackingPoint)
        {
            if (line == null)
            {
                // Without a line the adornment starts at the left edge of the viewport.
                return this.textView.ViewportLeft;
            }
            
            var characterBounds = line.GetCharacterBounds(trackingPoint);
            switch (this.currentAdornmentPosition)
            {
                case AdornmentPosition.LeftOfTheEditBorder:
                    // This is the room between the viewport's left edge and the span, minus the
                    // gap. For example, with Left 50, ViewportLeft 40 and a gap of 5 the result is
                    // 5 > 0, so ViewportLeft is used. With Left 44 the result is -1, so the
                    // adornment moves after the line text.
                    var positionOffset = characterBounds.Left - this.textView.ViewportLeft - TextOffset;

                    return positionOffset <= 0 
                        ? line.TextRight      
                        : this.textView.ViewportLeft;
                case AdornmentPosition.RightOfTheEditBorder:
                    return line.TextRight;
                case AdornmentPosition.AboveDeclaration:
                    throw new ArgumentException("AboveDeclaration adornment position is not expected to be processed by VSCodeMetricsAdornmentsVisualManager");
                default:
                    throw new ArgumentException("Adornment position with name {0} does not exists", this.currentAdornmentPosition.ToString());
            }
        }

        /// <summary>
        /// The flag is set only when a service was found, so a call made before the application
        /// starts can be repeated later.
        /// </summary>
        private void InitializeSettingsServiceAndSubscribeToSettingsChanged()
        {
            if (!this.subscribedForSettingsEvents)
            {
                ISettingsService settingsService = this.GetSettingsService();
                if (settingsService != null)
                {
                    settingsService.SettingsChanged += this.OnSettingsChanged;
                    this.subscribedForSettingsEvents = true;
                }
            }
        }

        /// <summary>
        /// Needs the service to detach; if none is available, the flag stays set.
        /// </summary>
        private void UnsubscribeFromSettingsChanged()
        {
            if (this.subscribedForSettingsEvents)
            {
                ISettingsService settingsService = this.GetSettingsService();
                if (settingsService != null)
                {
                    settingsService.SettingsChanged -= this.OnSettingsChanged;
                    this.subscribedForSettingsEvents = false;
                }
            }
        }        

        private void OnSettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            this.UpdateEnabledPositionAndColor();
        }

        /// <summary>
        /// Leaving the enabled state clears existing adornments, because the Ongoing check then
        /// blocks every redraw. The new position and color apply only to adornments drawn
        /// afterwards, and enabling again draws nothing until the next layout or tag change.
        /// </summary>
        private void UpdateEnabledPositionAndColor()
        {
            ISettingsService settingsService = this.GetSettingsService();
            if (settingsService != null)
            {
                CyclomaticComplexityUISettings complexityUISettings = settingsService.Get<CyclomaticComplexityUISettings>();
                if (complexityUISettings == null)
                {
                    return;
                }

                bool disabledAdornments = complexityUISettings.AdornmentPosition == AdornmentPosition.AboveDeclaration;
                if (this.isEnabled && disabledAdornments)
                {
                    this.adornmentLayer.RemoveAllAdornments();
                }

                this.isEnabled = !disabledAdornments;
                this.currentAdornmentPosition = complexityUISettings.AdornmentPosition;
                this.currentFontColor = complexityUISettings.FontColor;
            }
        }
    }
}
