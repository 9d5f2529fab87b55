/*
 * Provides a user control whose background, borders, rounded corners and gradient are held by one
 * ControlBackground instance, which draws them while the background is painted. Each settable
 * appearance property forwards its value to that instance and then calls Invalidate, so the next
 * paint shows the change. Setting StyleName runs ApplyStyle, which hands off to the background
 * only when StyleManager knows the name. Text highlighting is only a hook: setting TextToHighlight
 * calls a virtual method that this class leaves empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    // This control is multi-functional control. It provides very flexible way to set up background 
    //    and borders for any rectangular areas.

    public class PanelEx : UserControl, IStylable
    {
        private IContainer components;
        private string _styleName;
        private ControlBackground _background;
        private string _textToHighlight;
        /// <summary>
        /// Defaults to true, so a new panel calls UpdateHighlightedText every time TextToHighlight
        /// is set.
        /// </summary>
        private bool _enableTextHighlighting = true;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PanelEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(196)))), ((int)(((byte)(228)))));
            this.Name = "PanelEx";
            this.Size = new System.Drawing.Size(240, 18);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// InitializeComponent runs before _background exists, so it may set only plain control
        /// properties such as BackColor; setting any property that forwards to _background there
        /// would dereference null.
        /// </summary>
        public PanelEx()
        {
            InitializeComponent();

            // Painting into an off-screen buffer keeps the base fill and the custom background
            // drawing from flickering.
            DoubleBuffered = true;

            _background = new ControlBackground(this, this);
        }

        #region Styles Dialog Support

        /// <summary>
        /// Setting a name applies it at once; a name StyleManager does not know leaves the current
        /// look unchanged.
        /// </summary>
        public string StyleName 
        {
			get { return _styleName; }
			set { _styleName = value; ApplyStyle(); }
		}

        #endregion

        #region Background Properties

        /// <summary>
        /// Exposes the ControlBackground itself; changing it directly skips the Invalidate calls
        /// that the wrapper properties below make.
        /// </summary>
        public ControlBackground Background
        {
            get { return _background; }
        }

        public int CornerRadius
        {
            get { return _background.CornerRadius; }
            set { _background.CornerRadius = value; Invalidate(); }
        }

        public int CornerRadiusLeftTop
        {
            get { return _background.CornerRadiusLeftTop; }
            set { _background.CornerRadiusLeftTop = value; Invalidate(); }
        }

        public int CornerRadiusRightTop
        {
            get { return _background.CornerRadiusRightTop; }
            set { _background.CornerRadiusRightTop = value; Invalidate(); }
        }

        public int CornerRadiusLeftBottom
        {
            get { return _background.CornerRadiusLeftBottom; }
            set { _background.CornerRadiusLeftBottom = value; Invalidate(); }
        }

        public int CornerRadiusRightBottom
        {
            get { return _background.CornerRadiusRightBottom; }
            set { _background.CornerRadiusRightBottom = value; Invalidate(); }
        }

        public int BorderWidth
        {
            get { return _background.BorderWidth; }
            set { _background.BorderWidth = value; Invalidate(); }
        }

        public int LeftBorders
        {
            get { return _background.LeftBorders; }
        }

        public int RightBorders
        {
            get { return _background.RightBorders; }
        }

        public int TopBorders
        {
            get { return _background.TopBorders; }
        }

        public int BottomBorders
        {
            get { return _background.BottomBorders; }
        }

        public RectangleSide BorderSide
        {
            get { return _background.BorderSide; }
            set { _background.BorderSide = value; Invalidate(); }
        }

        public RectangleCorner BorderCorner
        {
            get { return _background.BorderCorner; }
            set { _background.BorderCorner = value; Invalidate(); }
        }

        public Color BaseColor
        {
            get { return _background.BaseColor; }
            set { _background.BaseColor = value; Invalidate(); }
        }

        public Color BackColorBegin
        {
            get { return _background.BackColorBegin; }
            set { _background.BackColorBegin = value; Invalidate(); }
        }

        public Color BackColorEnd
        {
            get { return _background.BackColorEnd; }
            set { _background.BackColorEnd = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _background.BorderColor; }
            set { _background.BorderColor = value; Invalidate(); }
        }

        public RectangleColors BorderColors
        {
            get { return _background.BorderColors; }
            set { _background.BorderColors = value; Invalidate(); }
        }

        public bool EnableGradient
        {
            get { return _background.EnableGradient; }
            set { _background.EnableGradient = value; Invalidate(); }
        }

        public System.Drawing.Drawing2D.LinearGradientMode GradientMode
        {
            get { return _background.GradientMode; }
            set { _background.GradientMode = value; Invalidate(); }
        }

        #endregion

        #region Visible Support

        /// <summary>
        /// Returns whether the mouse pointer is over the client area, and false whenever the panel
        /// is hidden. Cursor.Position is in screen coordinates, so it is converted first: for a
        /// panel whose client origin is at screen (100, 50) with size 240x18, a cursor at (110, 60)
        /// becomes (10, 10), which lies inside.
        /// </summary>
        public bool HitTest()
        {
            bool result = false;

            if (Visible)
            {
                Point point = Cursor.Position;
                point = PointToClient(point);
                result = ClientRectangle.Contains(point);
            }

            return result;
        }

        #endregion

        #region Style Support

        /// <summary>
        /// Redraws only when a style is found, and uses Refresh to paint at once instead of waiting
        /// for the next paint cycle.
        /// </summary>
        public virtual void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                _background.ApplyStyle();
                     
                Refresh();
            }
        }

        #endregion

        #region Text Highlighting Support

        /// <summary>
        /// Enables text highlighting for the panel.
        /// </summary>
        public bool EnableTextHighlighting
        {
            get { return _enableTextHighlighting; }
            set { _enableTextHighlighting = value; }
        }

        /// <summary>
        /// Defines text that must be highlighted.
        /// </summary>
        public string TextToHighlight
        {
            get { return _textToHighlight; }
            set 
            { 
                _textToHighlight = value;

                // With highlighting disabled the value is still stored but nothing is updated, and
                // turning highlighting back on does not replay it.
                if (EnableTextHighlighting)
                {
                    UpdateHighlightedText();
                }
            }
        }
        
        /// <summary>
        /// Empty here; it is the override point for derived panels that react to TextToHighlight.
        /// </summary>
        protected virtual void UpdateHighlightedText()
        {
        }
        #endregion

        #region Paint Support
        /// <summary>
        /// Repaints the whole control right after any resize, so the background is redrawn across
        /// the full new area and not only the newly exposed parts.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Refresh();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base call fills with BackColor first, and ControlBackground then draws on top
            // using the same Graphics.
            base.OnPaintBackground(e);

            _background.DrawBackground(e.Graphics);
        }

        #endregion
    }
}
