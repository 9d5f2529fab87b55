/*
 * A base form for dialogs that paint their own background from a named style. Setting StyleName
 * stores the name and calls ApplyStyle at once. ApplyStyle reads the back color, border style,
 * gradient colors, gradient switch and gradient mode from StyleManager, passing each current value
 * as the fallback. An unknown style name leaves everything unchanged. On each background paint,
 * DrawBackground fills the form with a linear gradient or with a solid BackColor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Dialogs {
    public class DialogBase : Form {
        private IContainer components;
        private string _styleName;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "Dialog";
        }

        public DialogBase() {
            InitializeComponent();
        }

        public string StyleName {
            get { return _styleName; }
            set {
                _styleName = value;
                // Restyling happens on every assignment, including one that sets the same name
                // again.
                ApplyStyle();
            }
        }

        protected virtual void ApplyStyle() {
            if (!StyleManager.HasStyle(StyleName))
                return;
            
            BackColor = StyleManager.GetColor(StyleName, "BackColor", BackColor);
            FormBorderStyle = StyleManager.GetFormBorderStyle(StyleName, "BorderStyle", FormBorderStyle);

            BackColorBegin = StyleManager.GetColor(StyleName, "BackColorBegin", BackColorBegin);
            BackColorEnd = StyleManager.GetColor(StyleName, "BackColorEnd", BackColorEnd);
            EnableGradient = StyleManager.GetBool(StyleName, "EnableGradient", EnableGradient);
            GradientMode = StyleManager.GetGradientMode(StyleName, "GradientMode", GradientMode);
        }
        
        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            if (Width > 0 && Height > 0) {
                DrawBackground(e.Graphics);
            }
        }

        protected virtual void DrawBackground(Graphics graphics) {
            if (Width > 0 && Height > 0) {
                // The rectangle ends on the last pixel: a 300x200 form gives a rectangle 299 wide
                // and 199 high starting at the origin.
                var rect = new Rectangle(0, 0, Width - 1, Height - 1);

                if (EnableGradient) {
                    Color upper, lower;
                    
                    // If either gradient end is unset, the fill runs from a brighter shade of
                    // BackColor down to BackColor, so turning on EnableGradient without colors
                    // still draws a gradient.
                    if (BackColorBegin == Color.Empty || BackColorEnd == Color.Empty) {
                        upper = ColorUtilities.CreateBrighterColor(BackColor);
                        lower = BackColor;
                    }
                    else {
                        upper = BackColorBegin;
                        lower = BackColorEnd;
                    }
                    
                    // The brush is disposed right after its single fill, because GDI+ brushes hold
                    // native resources.
                    using (Brush fill = new LinearGradientBrush(rect, upper, lower, GradientMode)) {
                        graphics.FillRectangle(fill, rect);
                    }
                }
                else {
                    using (Brush fill = new SolidBrush(BackColor)) {
                        graphics.FillRectangle(fill, rect);
                    }
                }
            }
        }

        protected bool EnableGradient { get; set; }

        protected LinearGradientMode GradientMode { get; set; }

        protected Color BackColorEnd { get; set; }

        protected Color BackColorBegin { get; set; }

        /// <summary>
        /// Exposes the add-in's shared context to every dialog subclass through a static property.
        /// </summary>
        protected static Priberex.Merced.Outlook.Core.ApplicationContext Context {
            get { return MercedAddIn.Context; }
        }
    }
}
