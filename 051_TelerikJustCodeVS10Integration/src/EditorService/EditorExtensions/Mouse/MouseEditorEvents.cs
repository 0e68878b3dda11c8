/*
 * Turns mouse clicks in an editor view into EditorClickEventArgs that carry the button, the
 * Control and Shift modifiers and a 1-based line and column. It raises EditorMouseClick and copies
 * the subscribers' Handled value back onto the mouse event. Left presses are reported before the
 * editor handles them, and middle-button releases after. Registration in the view's properties and
 * with an OpenFileViewVS10 follows the same first-instance rule as the keyboard events.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Telerik.JustCode.Application.Services.EditorService;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Interop.WinApi;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Point = System.Windows.Point;

namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions.Mouse
{
    internal class MouseEditorEvents : MouseProcessorBase, IOpenFileViewMouseEvents
    {
        private const int VirtualKeyControl = 0x11;

        private readonly IWpfTextView theView;

        internal MouseEditorEvents(IWpfTextView view)
        {
            theView = view;
            if (!theView.Properties.ContainsProperty(EditorExtensionsNames.MouseEventsPropertyName))
            {
                theView.Properties.AddProperty(EditorExtensionsNames.MouseEventsPropertyName, this);

                OpenFileViewVS10 openFileViewVS10;
                if (theView.Properties.TryGetProperty(EditorExtensionsNames.OpenFileViewPropertyName, out openFileViewVS10))
                {
                    openFileViewVS10.InitMouseEvents(this);
                }
            }
        }

        public override void PreprocessMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Control is read through GetAsyncKeyState and Shift through GetPressedSpecialKeys; if
            // both are down the result is Control | Shift.
            var modifierKey = IsControlPressed() ? ModifierKey.Control : ModifierKey.None;
            if (IsShiftPressed())
            {
                modifierKey |= ModifierKey.Shift;
            }

            var editorClickEventArgs = new EditorClickEventArgs(MouseButton.Left, modifierKey, this.MapClickToBufferLocation(e));

            this.OnEditorMouseButtonClick(editorClickEventArgs);

            e.Handled = editorClickEventArgs.Handled;
        }

        public override void PostprocessMouseUp(MouseButtonEventArgs e)
        {
            // Only middle-button releases are reported here; Shift is not checked, so the modifier
            // is either Control or None.
            if (e.ChangedButton == MouseButton.Middle)
            {
                Location clickLocation = (this.MapClickToBufferLocation(e));

                var modifierKey = IsControlPressed() ? ModifierKey.Control : ModifierKey.None;
                var editorClickEventArgs = new EditorClickEventArgs(MouseButton.Middle, modifierKey, clickLocation);

                this.OnEditorMouseButtonClick(editorClickEventArgs);

                e.Handled = editorClickEventArgs.Handled;
            }
        }

        #region Implementation of IOpenFileViewMouseEvents

        public event EventHandler<EditorClickEventArgs> EditorMouseClick;

        public event EventHandler<EditorMarginClickEventArgs> EditorMarginMouseClick;

        #endregion

        private Location MapClickToBufferLocation(MouseButtonEventArgs e)
        {
            // int.MaxValue marks a coordinate that could not be mapped, and it is skipped by the
            // increments below, so callers can tell it from a real position.
            var line = int.MaxValue;
            var column = int.MaxValue;

            Point position = GetClickPositionAfterScaling(e);

            IWpfTextViewLineCollection textViewLines = theView.TextViewLines;
            ITextViewLine viewLine = textViewLines.GetTextViewLineContainingYCoordinate(position.Y);

            if (viewLine != null)
            {
                ITextSnapshot snapshot = viewLine.Snapshot;
                // Snapshot line numbers are 0-based; the line is the one containing the start of
                // the clicked view line.
                line = snapshot.GetLineNumberFromPosition(viewLine.Start);
                SnapshotPoint? sPoint = viewLine.GetBufferPositionFromXCoordinate(position.X);
                if (sPoint != null)
                {
                    var intPosition = (int) sPoint.Value;
                    // The column is the offset from the view line's start; a click at buffer
                    // position 107 on a view line starting at 100 gives 7.
                    column = intPosition - viewLine.Start;
                }
            }
            
            if (column != int.MaxValue)
            {
                column++;
            }

            if (line != int.MaxValue)
            {
                line++;
            }

            return new Location(line, column);
        }

        /// <summary>
        /// Mouse positions are relative to the visual element; adding ViewportLeft and ViewportTop
        /// turns them into the view's text coordinates that TextViewLines works in.
        /// </summary>
        private Point GetClickPositionAfterScaling(MouseButtonEventArgs args)
        {
            var pointPositionX = args.GetPosition(theView.VisualElement);
            var nPoint = new Point(pointPositionX.X + theView.ViewportLeft, args.GetPosition(theView.VisualElement).Y + theView.ViewportTop);
            return nPoint;
        }

        internal bool IsControlPressed()
        {
            // GetAsyncKeyState sets the most significant bit while the key is down; the arithmetic
            // shift by 15 followed by masking with 1 isolates that bit.
            short actualState = Win32Declarations.GetAsyncKeyState(VirtualKeyControl);
            actualState = (short)(actualState >> 15);
            actualState = (short)(actualState & 1);
            bool pressed = actualState == 1;
            return pressed;
        }

        private bool IsShiftPressed()
        {
            var specialKeys = KeyboardExtensions.GetPressedSpecialKeys();
            
            return specialKeys.Any(k => k == Key.LeftShift || k == Key.RightShift);
        }

        protected virtual void OnEditorMouseButtonClick(EditorClickEventArgs args)
        {
            if(EditorMouseClick != null)
            {
                EditorMouseClick(this, args);
            }
        }

        protected virtual void OnEditorMarginClick(EditorMarginClickEventArgs args)
        {
            if (EditorMarginMouseClick != null)
            {
                EditorMarginMouseClick(this, args);
            }
        }

        /// <summary>
        /// This removes the view's registration whether or not this instance was the one that
        /// registered.
        /// </summary>
        public virtual void Dispose()
        {
            theView.Properties.RemoveProperty(EditorExtensionsNames.MouseEventsPropertyName);
        }
    }
}
