/*
 * Extends the WinForms button with a rounded, gradient or framed background that a
 * ButtonBackground object holds and draws, plus hover, press, selection and tooltip handling. Most
 * appearance properties forward to that background and call Invalidate so the change is repainted.
 * The mouse overrides keep Hovered and Pressed current except while State is Inactive, and those
 * two flags invalidate the control as well. Painting uses the custom background only when
 * StyleManager knows the current StyleName; otherwise the stock button painting runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class ButtonEx : Button, INameable, IStylable
    {
        private static readonly Color DefaultColor = Color.White;
        private static readonly Color DefaultSelectedColor = Color.Silver;

        private bool _pressed;
        private bool _hovered;
        private string _styleName = string.Empty;
        private string _tooltipText;
        private ToolTip _tooltip;

        /// <summary>
        /// Created in the constructor with this control passed twice; it holds every value that the
        /// forwarding properties below read and write, and it does the custom drawing.
        /// </summary>
        private ButtonBackground _background;

        /// <summary>
        /// Builds the background first so the forwarding properties have an object behind them,
        /// then sets a flat one-pixel border, no tab stop and double buffering to cut paint
        /// flicker.
        /// </summary>
        public ButtonEx()
        {
            _background = new ButtonBackground(this, this);
            Data = null;

            FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            FlatAppearance.BorderSize = 1;
            FlatStyle = FlatStyle.Flat;
            Margin = new Padding(0);
            TabStop = false;
            UseVisualStyleBackColor = true;
            DoubleBuffered = true;

            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            GotFocus += OnFocused;
        }

        private void UnsubscribeFromEvents()
        {
            GotFocus -= OnFocused;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip is deactivated before RichToolTip is disposed and cleared, because
                // DeactivateTooltip calls Dismiss on RichToolTip whenever one is set.
                DeactivateTooltip();

                if (RichToolTip != null)
                {
                    RichToolTip.Dispose();
                    RichToolTip = null;
                }

                UnsubscribeFromEvents();
            }

            base.Dispose(disposing);
        }

        // Keep background as a private field, since WinForms requires a public getter in order
        // to serialize to XML.
        // http://msdn.microsoft.com/en-us/library/ayx4zkda.aspx
        public ButtonBackground Background
        {
            get { return _background; }
        }

        /// <summary>
        /// Shared by Selected and OnEnabledChanged: Pushed means selected, Inactive means disabled,
        /// and the mouse overrides leave Hovered and Pressed alone while it is Inactive.
        /// </summary>
        public ButtonState State { get; private set; }

        /// <summary>
        /// Stored only through State, so any change of Enabled resets State to Normal or Inactive
        /// and drops the selection.
        /// </summary>
        public bool Selected
        {
            get { return State == ButtonState.Pushed; }
            set { State = value ? ButtonState.Pushed : ButtonState.Normal; }
        }

        /// <summary>
        /// Each appearance property stores its value on Background and calls Invalidate so the next
        /// paint picks it up; reading returns Background's current value.
        /// </summary>
        public int CornerRadius
        {
            get { return Background.CornerRadius; }
            set
            {
                Background.CornerRadius = value;
                Invalidate();
            }
        }

        public int BorderWidth
        {
            get { return Background.BorderWidth; }
            set
            {
                Background.BorderWidth = value;
                Invalidate();
            }
        }

        public Color BaseColor
        {
            get { return Background.BaseColor; }
            set
            {
                Background.BaseColor = value;
                Invalidate();
            }
        }

        public Color BackColorBegin
        {
            get { return Background.BackColorBegin; }
            set
            {
                Background.BackColorBegin = value;
                Invalidate();
            }
        }

        public Color BackColorEnd
        {
            get { return Background.BackColorEnd; }
            set
            {
                Background.BackColorEnd = value;
                Invalidate();
            }
        }

        public Color BorderColor
        {
            get { return Background.BorderColor; }
            set
            {
                Background.BorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Read-only and hover-dependent: while Hovered, HoveredBorderWidth decides, otherwise
        /// BorderWidth does. For example, BorderWidth 1 and HoveredBorderWidth 0 give true until
        /// the mouse enters, then false.
        /// </summary>
        public bool EnableBorder
        {
            get { return Hovered ? HoveredBorderWidth > 0 : BorderWidth > 0; }
        }

        public bool EnableGradient
        {
            get { return Background.EnableGradient; }
            set
            {
                Background.EnableGradient = value;
                Invalidate();
            }
        }

        public LinearGradientMode GradientMode
        {
            get { return Background.GradientMode; }
            set
            {
                Background.GradientMode = value;
                Invalidate();
            }
        }

        public int HoveredBorderWidth
        {
            get { return Background.HoveredBorderWidth; }
            set
            {
                Background.HoveredBorderWidth = value;
                Invalidate();
            }
        }

        public Color HoveredBorderColor
        {
            get { return Background.HoveredBorderColor; }
            set
            {
                Background.HoveredBorderColor = value;
                Invalidate();
            }
        }

        public void SetFrameImages(Image frameNormal, Image frameHovered, Image framePressed, Image frameSelected)
        {
            Background.SetFrameImages(frameNormal, frameHovered, framePressed, frameSelected);
        }

        /// <summary>
        /// Setting a name applies its style at once through ApplyStyle; a name StyleManager does
        /// not know leaves the control as it was.
        /// </summary>
        public string StyleName
        {
            get { return _styleName; }
            set
            {
                _styleName = value;
                ApplyStyle();
            }
        }

        public string ToolTip
        {
            get { return _tooltipText; }
            set { _tooltipText = value; }
        }

        public object Data { get; set; }

        public virtual string DisplayName { get; set; }

        public RichToolTip RichToolTip { get; set; }

        /// <summary>
        /// Pressed and Hovered invalidate on every set so the background is redrawn for the new
        /// state; only this class's enabled-state and mouse overrides set them.
        /// </summary>
        public bool Pressed
        {
            get { return _pressed; }
            private set
            {
                _pressed = value;
                Invalidate();
            }
        }

        public bool Hovered
        {
            get { return _hovered; }
            private set
            {
                _hovered = value;
                Invalidate();
            }
        }

        private new Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// RichToolTip takes precedence and is shown at the button's top-left screen point with its
        /// size and window handle. Otherwise a plain ToolTip is built for non-empty ToolTip text,
        /// after any previous one is disposed, so at most one exists at a time.
        /// </summary>
        private void ActivateTooltip()
        {
            if (RichToolTip != null)
            {
                RichToolTip.Show(PointToScreen(Point.Empty), Size, Handle);
            }
            else if (!string.IsNullOrEmpty(ToolTip))
            {
                DeactivateTooltip();

                _tooltip = new ToolTip();
                _tooltip.SetToolTip(this, ToolTip);
            }
        }

        /// <summary>
        /// Follows the same choice as ActivateTooltip: a RichToolTip is only dismissed and kept for
        /// reuse, while the plain ToolTip is cleared, disposed and dropped.
        /// </summary>
        private void DeactivateTooltip()
        {
            if (RichToolTip != null)
            {
                RichToolTip.Dismiss();
            }
            else if (_tooltip != null)
            {
                _tooltip.RemoveAll();
                _tooltip.Dispose();
                _tooltip = null;
            }
        }

        public virtual void ApplyStyle()
        {
            // Style isn't mandatory.
            // If there's no style definition, then it's as if nothing ever happened.
            if (StyleManager.HasStyle(StyleName))
            {
                // The arrow cursor is used when the style has no Cursor value; Refresh repaints
                // immediately instead of waiting for the next paint cycle.
                Cursor = StyleManager.GetCursor(StyleName, "Cursor", Cursors.Arrow);
                Background.ApplyStyle();
                Refresh();
            }
        }

        /// <summary>
        /// Disabling sets State to Inactive and enabling sets it to Normal; both clear hover and
        /// press so no stale highlight survives the change.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            State = Enabled ? ButtonState.Normal : ButtonState.Inactive;
            Pressed = false;
            Hovered = false;

            base.OnEnabledChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            ActivateTooltip();

            base.OnMouseEnter(e);

            // The tooltip is activated even when State is Inactive; only the hover flag is held
            // back.
            if (State != ButtonState.Inactive)
            {
                Hovered = true;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            DeactivateTooltip();

            // Leaving also clears Pressed, so a press dragged off the button is not left drawn as
            // pressed.
            if (State != ButtonState.Inactive)
            {
                Hovered = false;
                Pressed = false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);

            if (State != ButtonState.Inactive)
            {
                Pressed = true;
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);

            if (State != ButtonState.Inactive)
            {
                Pressed = false;
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Styled buttons never call base.OnPaint, so everything visible on them comes from
            // DrawBackground.
            if (!StyleManager.HasStyle(StyleName))
            {
                base.OnPaint(pevent);
                return;
            }

            DrawBackground(pevent.Graphics);
        }

        protected virtual void DrawBackground(Graphics graphics)
        {
            if (Width > 0 || Height > 0)
            {
                _background.DrawBackground(graphics);
            }
        }

        private void OnFocused(object sender, EventArgs e)
        {
            // NotifyDefault(false) keeps the button from taking the default-button look when it
            // receives focus.
            NotifyDefault(false);
        }

        /// <summary>
        /// These internal forwarders run the protected mouse overrides, so code outside the control
        /// can replay mouse input and get the same tooltip, hover and press handling.
        /// </summary>
        internal void MouseEntered()
        {
            OnMouseEnter(EventArgs.Empty);
        }

        internal void MouseButtonDown(MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        internal void MouseButtonUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        internal void MouseLeft()
        {
            OnMouseLeave(EventArgs.Empty);
        }
    }
}
