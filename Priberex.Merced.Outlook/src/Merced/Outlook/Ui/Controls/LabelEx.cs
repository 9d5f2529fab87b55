/*
 * Draws a WinForms label itself. OnPaint builds a StringFormat from TextAlign, WrapText and
 * Ellipsis, optionally paints an offset drop-shadow copy of the text, and then paints the text
 * through the DrawStringEx extension. When Text is null or empty it paints EmptyText in
 * EmptyTextColor instead, and it highlights either a one-shot set of character ranges or a
 * highlight string. Setting StyleName pulls font, colours, cursor and drop-shadow settings from
 * StyleManager. Mouse enter and leave show and tear down either a RichToolTip or a plain ToolTip
 * built from the ToolTip string, and Dispose releases both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    #region methods

    public class LabelEx : Label
    {
        #region private variables
        private String _styleName;
        private String _tooltipText;
        /// <summary>
        /// Plain tooltip owned by this label. It is created on each mouse enter when no RichToolTip
        /// is set, and DeactivateTooltip disposes it and sets it back to null.
        /// </summary>
        private ToolTip _tooltip;

        private IContainer components = null;
        #endregion // private variables

        /// <summary>
        /// Drawn by OnPaint in place of Text whenever Text is null or empty.
        /// </summary>
        private string _emptyText = string.Empty;
        private Color _emptyTextColor = Color.Gray;
        private static readonly bool EnableDropShadowDefault = false;
        private static readonly int DropShadowOffsetXDefault = 0;
        private static readonly int DropShadowOffsetYDefault = 0;
        private static readonly int DropShadowAlphaDefault = 255;
        /// <summary>
        /// Opaque white. OnPaint replaces this colour's alpha with DropShadowAlpha, so the alpha
        /// given here never reaches the screen.
        /// </summary>
        private static readonly Color DropShadowColorDefault = Color.FromArgb(DropShadowAlphaDefault, 255, 255, 255);

        #region constructors
        public LabelEx()
            : base()
        {
            // Sets WrapText and Ellipsis to true; both constructors rely on it for those defaults.
            this.InitializeComponent();

            this.EnableDropShadow = EnableDropShadowDefault;
            this.DropShadowOffsetX = DropShadowOffsetXDefault;
            this.DropShadowOffsetY = DropShadowOffsetYDefault;
            this.DropShadowAlpha = DropShadowAlphaDefault;
            this.DropShadowColor = DropShadowColorDefault;

            // Double buffering lets the separate shadow and text draws in OnPaint reach the screen
            // together, which avoids flicker on each Invalidate.
            DoubleBuffered = true;
        }

        /// <summary>
        /// Registers the label with the container so it is disposed with it. Unlike the
        /// parameterless constructor, this one leaves the drop-shadow properties at their type
        /// defaults (shadow off, offsets and alpha zero, empty colour) and does not set
        /// DoubleBuffered.
        /// </summary>
        public LabelEx(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }
        #endregion // constructors

        #region events
        /// <summary>
        /// The tooltip is activated before base.OnMouseEnter raises MouseEnter.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            this.ActivateTooltip();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// MouseLeave subscribers are notified before the tooltip is torn down.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.DeactivateTooltip();
        }
        #endregion events

        #region properties

        /// <summary>
        /// Contains the text to place a highlight box around
        /// </summary>
        public string TextToHighlight { get; set; }

        /// <summary>
        /// Character ranges to highlight on the next paint only. OnPaint draws them and then sets
        /// this back to null, so callers must set it again before each repaint that should show
        /// them. While it is non-null it takes precedence over TextToHighlight.
        /// </summary>
        public CharacterRange[] RangesToHighlight { get; set; }

        public bool WrapText { get; set; }

        public bool Ellipsis { get; set; }

        #region StyleName
        /// <summary>
        /// Setting a style name applies that style at once through ApplyStyle; the getter just
        /// returns the stored name.
        /// </summary>
        public String StyleName
        {
            get
            {
                return _styleName;
            }

            set
            {
                _styleName = value;
                this.ApplyStyle();
            }
        }
        #endregion // StyleName

        #endregion // properties

        /// <summary>
        /// Acts only when StyleManager knows the current StyleName. Font, TextColor and BackColor
        /// are assigned only when the style defines them. The remaining settings are always
        /// assigned from the getters, and each getter is given the property's current value as its
        /// last argument.
        /// </summary>
        public void ApplyStyle()
        {
            if (StyleManager.HasStyle(this.StyleName))
            {
                if (StyleManager.HasValue(this.StyleName, "Font"))
                {
                    Font = StyleManager.GetFont(this.StyleName, "Font", this.Font);
                }

                if (StyleManager.HasValue(this.StyleName, "TextColor"))
                {
                    this.ForeColor = StyleManager.GetColor(this.StyleName, "TextColor", this.ForeColor);
                }

                if (StyleManager.HasValue(this.StyleName, "BackColor"))
                {
                    this.BackColor = StyleManager.GetColor(this.StyleName, "BackColor", this.BackColor);
                }

                EmptyTextColor = StyleManager.GetColor(this.StyleName, "EmptyTextColor", EmptyTextColor);

                Cursor = StyleManager.GetCursor(this.StyleName, "Cursor", this.Cursor);

                this.EnableDropShadow = StyleManager.GetBool(this.StyleName, "EnableDropShadow", this.EnableDropShadow);
                this.DropShadowOffsetX = StyleManager.GetInt(this.StyleName, "DropShadowOffsetX", this.DropShadowOffsetX);
                this.DropShadowOffsetY = StyleManager.GetInt(this.StyleName, "DropShadowOffsetY", this.DropShadowOffsetY);
                this.DropShadowAlpha = StyleManager.GetInt(this.StyleName, "DropShadowAlpha", this.DropShadowAlpha);
                this.DropShadowColor = StyleManager.GetColor(this.StyleName, "DropShadowColor", this.DropShadowColor);
            }
        }

        /// <summary>
        /// This will adjust the width or the widget to be exactly the same
        /// width as the text which is in the widget.
        /// </summary>
        public void SizeToText()
        {
            // Bitmap rejects a zero or negative width, so a collapsed label is widened to 1 px
            // just to create the measuring surface.
            if (this.Width <= 0)
            {
                this.Width = 1;
            }

            // A throwaway bitmap supplies a Graphics to measure with; both are disposed once the
            // new width is set.
            Image theImage = new Bitmap(this.Width, this.Height);
            Graphics theGraphics = Graphics.FromImage(theImage);
            SizeF size = theGraphics.MeasureString(this.Text, this.Font);
            // The measured width is scaled by n/(n-1) for n characters. For example, 100 px over 5
            // characters gives 125. Text of one character or none uses the measured width unscaled.
            this.Width = this.Text.Length > 1
                ? (int)((size.Width * this.Text.Length) / (this.Text.Length - 1))
                : (int)size.Width;
            theGraphics.Dispose();

            theImage.Dispose();

            // Anchoring only to the left drops any right anchor, so resizing the parent does not
            // stretch the computed width back out.
            this.Anchor = AnchorStyles.Left;
        }

        /// <summary>
        /// Transforms content alignment to vertical alignment
        /// </summary>
        /// <param name="contentAlignment">content alignment</param>
        /// <returns>text alignment</returns>
        private static StringAlignment ContentAlignmentToVerticalAlignment(ContentAlignment contentAlignment)
        {
            // Center is the fallback, so every Middle* value yields vertical centring. For
            // example, MiddleRight gives Center here and Far from the horizontal helper.
            StringAlignment vertAlignment = StringAlignment.Center;
            if (contentAlignment == ContentAlignment.BottomCenter
                || contentAlignment == ContentAlignment.BottomLeft
                || contentAlignment == ContentAlignment.BottomRight)
            {
                vertAlignment = StringAlignment.Far;
            }
            else if (contentAlignment == ContentAlignment.TopCenter
                || contentAlignment == ContentAlignment.TopLeft
                || contentAlignment == ContentAlignment.TopRight)
            {
                vertAlignment = StringAlignment.Near;
            }
            return vertAlignment;
        }

        /// <summary>
        /// Transforms content alignment to horizontal alignment
        /// </summary>
        /// <param name="contentAlignment">content alignment</param>
        /// <returns>text alignment</returns>
        private static StringAlignment ContentAlignmentToHorizontalAlignment(ContentAlignment contentAlignment)
        {
            // Center is the fallback and covers the three *Center values. For example, TopLeft
            // maps to Near here and also Near from the vertical helper.
            StringAlignment horizAlignment = StringAlignment.Center;
            if (contentAlignment == ContentAlignment.BottomLeft
                || contentAlignment == ContentAlignment.MiddleLeft
                || contentAlignment == ContentAlignment.TopLeft)
            {
                horizAlignment = StringAlignment.Near;
            }
            else if (contentAlignment == ContentAlignment.BottomRight
                || contentAlignment == ContentAlignment.MiddleRight
                || contentAlignment == ContentAlignment.TopRight)
            {
                horizAlignment = StringAlignment.Far;
            }
            return horizAlignment;
        }

        /// <summary>
        /// Paints everything itself and never calls base.OnPaint, so the standard Label text
        /// rendering does not run.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            StringFormat sf = new StringFormat();
            sf.Trimming = this.Ellipsis ? StringTrimming.EllipsisCharacter : StringTrimming.None;
            sf.Alignment = ContentAlignmentToHorizontalAlignment(this.TextAlign);
            sf.LineAlignment = ContentAlignmentToVerticalAlignment(this.TextAlign);
            // Wrapping stays on unless WrapText is false; NoWrap is OR-ed into the existing flags
            // rather than replacing them.
            if (!this.WrapText)
            {
                sf.FormatFlags |= StringFormatFlags.NoWrap;
            }

            // The shadow is painted before the main text so the text overlays it. It always draws
            // Text, not EmptyText, and passes an empty highlight string.
            if (EnableDropShadow)
            {
                // Keeps the RGB of DropShadowColor but uses DropShadowAlpha as its alpha; for
                // example, alpha 128 with the white default gives half-transparent white.
                // Color.FromArgb throws if the alpha is outside 0 to 255.
                Brush dropShadowBrush = new SolidBrush(Color.FromArgb(this.DropShadowAlpha, this.DropShadowColor));
                try
                {
                    e.Graphics.DrawStringEx(Text, Font, dropShadowBrush, ClientRectangle.Move(DropShadowOffsetX, DropShadowOffsetY), sf, string.Empty);
                }
                finally
                {
                    if (dropShadowBrush != null)
                        dropShadowBrush.Dispose();
                }
            }

            // Both choices rest on the same test, so EmptyText is always drawn in EmptyTextColor
            // and real text always in ForeColor.
            string text = String.IsNullOrEmpty(Text) ? EmptyText : Text;
            Color color = String.IsNullOrEmpty(Text) ? EmptyTextColor : this.ForeColor;

            Brush brush = new SolidBrush(color);
            try
            {
                if (this.RangesToHighlight != null)
                {
                    e.Graphics.DrawStringEx(text, Font, brush, ClientRectangle, sf, RangesToHighlight);
                    // Clearing the ranges limits them to this paint; the next paint falls back to
                    // TextToHighlight.
                    RangesToHighlight = null;
                }
                else
                {
                    e.Graphics.DrawStringEx(text, Font, brush, ClientRectangle, sf, this.TextToHighlight);
                }
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
        }

        #region tooltips
        /// <summary>
        /// The setters of EmptyTextColor and EmptyText both call Invalidate, so the placeholder
        /// repaints at once.
        /// </summary>
        public Color EmptyTextColor
        {
            get { return _emptyTextColor; }
            set
            {
                _emptyTextColor = value;
                Invalidate();
            }
        }

        public String EmptyText
        {
            get
            {
                return _emptyText;
            }
            set
            {
                _emptyText = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Plain tooltip text. It is read on mouse enter, so a change takes effect from the next
        /// hover, and it is ignored whenever RichToolTip is set.
        /// </summary>
        public String ToolTip
        {
            get
            {
               return _tooltipText;
            }
            set
            {
                this._tooltipText = value;
            }
        }

        /// <summary>
        /// When set, it replaces the plain ToolTip: it is shown on mouse enter at the label's
        /// screen position and size, dismissed on leave, and disposed with the label.
        /// </summary>
        public RichToolTip RichToolTip { get; set; }

        private void ActivateTooltip()
        {
            if (this.RichToolTip != null)
            {
                // PointToScreen(Point.Empty) gives the label's top-left corner in screen
                // coordinates.
                this.RichToolTip.Show(this.PointToScreen(Point.Empty), this.Size, this.Handle);
            }
            else if (!String.IsNullOrEmpty(this.ToolTip))
            {
                // Any tooltip left from an earlier hover is disposed before a fresh one is
                // created, so at most one plain ToolTip exists at a time.
                this.DeactivateTooltip();
                this._tooltip = new ToolTip();
                this._tooltip.SetToolTip(this, this.ToolTip);
            }
        }

        private void DeactivateTooltip()
        {
            if (this.RichToolTip != null)
            {
                this.RichToolTip.Dismiss();
            }
            else if (this._tooltip != null)
            {
                this._tooltip.RemoveAll();
                this._tooltip.Dispose();
                this._tooltip = null;
            }
        }
        #endregion // tooltips

        /// <summary>
        /// OnPaint reads the shadow settings on every paint. Outside code changes them only through
        /// a style or a subclass.
        /// </summary>
        protected bool EnableDropShadow { get; set; }

        protected int DropShadowOffsetX { get; set; }

        protected int DropShadowOffsetY { get; set; }

        protected int DropShadowAlpha { get; set; }

        protected Color DropShadowColor { get; set; }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The RichToolTip is disposed and cleared first, so the DeactivateTooltip call
                // that follows takes its plain-tooltip branch and disposes any live ToolTip.
                if (this.RichToolTip != null)
                {
                    this.RichToolTip.Dispose();
                    this.RichToolTip = null;
                }

                this.DeactivateTooltip();
            }

            base.Dispose(disposing);
        }
        #endregion // Dispose

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor. 
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.WrapText = true;
            this.Ellipsis = true;
        }
        #endregion // Component Designer generated code
    }
    #endregion // methods
}
