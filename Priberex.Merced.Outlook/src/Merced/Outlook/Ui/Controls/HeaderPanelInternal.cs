/*
 * Header strip holding an icon followed by a title label, laid out from a configurable left
 * offset. Setting Title, Icon or Offset re-runs UpdateLayout, which places the icon at the offset
 * and the label right after it, sizes the label to its text and repaints at once. MouseEnter and
 * MouseLeave from both child controls are forwarded as the panel's own events. A panel style can
 * also supply the label's style name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class HeaderPanelInternal : PanelEx
    {
        #region Constructors and Destructors
        public HeaderPanelInternal()
        {
            InitializeComponent();

            SubscribeToEvents();

            // The icon height is scaled once by the style manager's vertical factor; layout
            // afterwards only moves controls horizontally.
            headerIcon.Height = (int)(headerIcon.Height * StyleManager.VerticalScalingFactor);
            // Each of these setters runs UpdateLayout, so the initial layout is computed from the
            // already scaled icon.
            Icon = null;
            Title = null;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnSubscribeFromEvents();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Designer/Component code
        private void InitializeComponent()
        {
            components = new Container();
            labelHeader = new LabelEx(components);
            headerIcon = new PictureBoxEx();
            ((ISupportInitialize)(headerIcon)).BeginInit();
            SuspendLayout();
            // 
            // labelHeader
            // 
            labelHeader.BackColor = Color.Transparent;
            labelHeader.Font = Assets.Assets.DefaultFont;
            labelHeader.ForeColor = Color.FromArgb((((int)(((byte)(51))))), (((int)(((byte)(51))))), (((int)(((byte)(51))))));
            labelHeader.Location = new Point(24, 4);
            labelHeader.Name = "labelHeader";
            labelHeader.Size = new Size(210, 22);
            labelHeader.StyleName = null;
            labelHeader.TabIndex = 27;
            labelHeader.Text = "Header:";
            labelHeader.TextAlign = ContentAlignment.MiddleLeft;
            labelHeader.TextToHighlight = null;
            // 
            // headerIcon
            //
            headerIcon.BackColor = Color.Transparent;
            headerIcon.BorderColor = Color.Empty;
            headerIcon.BorderWidth = 1;
            headerIcon.CenterHorizontally = true;
            headerIcon.CenterVertically = true;
            headerIcon.Location = new Point(3, 0);
            headerIcon.Name = "headerIcon";
            headerIcon.Size = new System.Drawing.Size(20, 28);
            headerIcon.StyleName = null;
            headerIcon.TabIndex = 28;
            headerIcon.TabStop = false;
            // 
            // HeaderPanelInternal
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.FromArgb((((int)(((byte)(173))))), (((int)(((byte)(200))))), (((int)(((byte)(245))))));
            Controls.Add(headerIcon);
            Controls.Add(labelHeader);
            Name = "HeaderPanelInternal";
            Size = new Size(240, 28);
            ((ISupportInitialize)(headerIcon)).EndInit();
            ResumeLayout(false);
        }
        #endregion
        #region Misc.
        private void SubscribeToEvents()
        {
            // The wrapped handlers are kept in fields so that Dispose can remove exactly the same
            // delegate instances that were added.
            _mouseEnterHandler = GenericUtilities.EventHandler<object, EventArgs>(OnMouseEnterInternal).Invoke;
            _mouseLeaveHandler = GenericUtilities.EventHandler<object, EventArgs>(OnMouseLeaveInternal).Invoke;

            labelHeader.MouseEnter += _mouseEnterHandler;
            headerIcon.MouseEnter += _mouseEnterHandler;

            labelHeader.MouseLeave += _mouseLeaveHandler;
            headerIcon.MouseLeave += _mouseLeaveHandler;
        }
        private void UnSubscribeFromEvents()
        {
            labelHeader.MouseEnter -= _mouseEnterHandler;
            headerIcon.MouseEnter -= _mouseEnterHandler;

            labelHeader.MouseLeave -= _mouseLeaveHandler;
            headerIcon.MouseLeave -= _mouseLeaveHandler;

            _mouseEnterHandler = null;
            _mouseLeaveHandler = null;
        }
        private void OnMouseEnterInternal(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }
        private void OnMouseLeaveInternal(object sender, EventArgs e)
        {
            // Leaving a child raises the panel's MouseLeave only when HitTest returns false.
            if (! HitTest())
            {
                OnMouseLeave(e);
            }
        }
        #endregion

        public override void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                base.ApplyStyle();

                // The label's style name comes from the panel style's LabelStyle value, and is
                // read only when the panel style exists.
                if (StyleManager.HasValue(StyleName, "LabelStyle"))
                {
                    labelHeader.StyleName = StyleManager.GetValue(StyleName, "LabelStyle");
                }
            }
        }
        #region Properties
        public string Title
        {
            get { return labelHeader.Text; }
            set { labelHeader.Text = value; UpdateLayout(); }
        }
        public int Offset
        {
            get { return _offset; }
            set { _offset = value; UpdateLayout(); }
        }
        public Image Icon
        {
            get { return headerIcon.Image; }
            set { headerIcon.Image = value; UpdateLayout();}
        }
        #endregion
        #region Update Layout
        public void UpdateLayout()
        {
            int controlOffset = Offset;

            // Set the icon's offset
            headerIcon.Left = controlOffset;

            // Example: with Offset 5, a 20-pixel icon and ControlMargin 0, the icon sits at 5 and
            // the label starts at 25.
            controlOffset += HeaderPanelInternal.ControlMargin + headerIcon.Width;
            
            // Set the label's offset/size
            labelHeader.Left = controlOffset;
            labelHeader.SizeToText();

            Invalidate();
            // Update paints the invalidated area right away instead of waiting for the next paint
            // message.
            Update(); // Force a redraw for the header bar
        }
        #endregion
        #region Fields
        private System.ComponentModel.IContainer components;
        protected LabelEx labelHeader;
        private PictureBoxEx headerIcon;
        private static readonly int ControlMargin = 0;
        private EventHandler _mouseEnterHandler;
        private EventHandler _mouseLeaveHandler;
        private int _offset = 0;
        #endregion
    }
}
