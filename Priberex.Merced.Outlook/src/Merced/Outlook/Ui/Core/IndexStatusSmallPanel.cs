/*
 * Narrow, collapsed indexing status panel: it paints the short status text vertically over its own
 * gradient background, and its single button pauses or resumes the attached controller. The
 * button's icon and tooltip always show the action a click will take, and UpdateControls rebuilds
 * them from the controller's pause state. IsUpdateRequired compares that state with the last one
 * it saw, so a caller that polls it can tell when to call UpdateControls. The status and extended
 * status texts are plain stored values, while the percentage is held by a label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Properties;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// Used to display the indexing status in the smaller idex panel
    /// </summary>
    public class IndexStatusSmallPanel : PanelEx, IndexStatusPanelBase
    {
        #region Interface Implementations (IndexStatusPanelBase)

        /// <summary>
        /// Gets a reference to this control
        /// </summary>
        public Control Host
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the controller which powers this Panel.
        /// </summary>
        public IndexStatusController Controller { get; set; }

        /// <summary>
        /// Gets or sets the status text for this Indexing Panel which can run multiple lines to display
        /// indexing status to the user.
        /// </summary>
        public String StatusText { get; set; }

        /// <summary>
        /// Gets or sets the multiple lined, additional status information which should be disaplayed when
        /// user clicks on the StatusText.
        /// </summary>
        public String ExtendedStatusText { get; set; }

        /// <summary>
        /// Gets or sets the single line, short status text for this Indexing Panel which gets displayed on
        /// the Indexing Bar when collapsed.
        /// </summary>
        public String ShortStatusText
        {
            get
            {
                return _shortStatus;
            }
            set
            {
                _shortStatus = value;
                // The short status is not held by any label but painted in OnPaintBackground, so a
                // repaint is forced here to show the new text.
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the percentage complete for the Indexing Panel.
        /// </summary>
        public String PercentageComplete
        {
            // The percentage lives only in the label's Text, so reading it returns whatever the
            // label currently shows.
            get { return labelPercentageComplete.Text; }
            set { labelPercentageComplete.Text = value; }
        }
        #endregion

        #region Public methods

        public bool IsUpdateRequired()
        {
            var updateRequired = false;

            // The flag starts out false, so the first call with a paused controller returns true.
            // Because the new state is stored whenever it differs, each change is reported once
            // and repeated calls then return false. With no controller, the result is false.
            if(Controller != null && Controller.IsPaused != _lastPasuedState)
            {
                _lastPasuedState = Controller.IsPaused;
                updateRequired = true;
            }
            
            return updateRequired;
        }

        public void UpdateControls()
        {
            if(Controller != null)
            {
                // A paused controller gets the resume icon and tooltip; a running one gets pause.
                indexerActionButton.Image = (Controller.IsPaused ? Assets.Assets.IndexResume : Assets.Assets.IndexPause);
                indexerActionButton.ToolTip = Controller.IsPaused ? Priberex.Merced.Outlook.Properties.Resources.ResumeIndexingTooltip : Priberex.Merced.Outlook.Properties.Resources.PauseIndexingTooltip;

            }
            else // default
            {
                // With no controller, which is the case during construction, the button shows the
                // pause state.
                indexerActionButton.Image = Assets.Assets.IndexPause;
                indexerActionButton.ToolTip = Priberex.Merced.Outlook.Properties.Resources.PauseIndexingTooltip;
            }
        }

        #endregion

        #region Private mebers 
        private bool _lastPasuedState;
        private String _shortStatus = string.Empty;
        #endregion

        #region Constructors

        public IndexStatusSmallPanel()
        {
            // The child controls must exist before the event wiring and UpdateControls below use
            // them.
            InitializeComponent();

            SubscribeToEvents();

            UpdateControls();
        }
        #endregion

        #region Event Subscription
        private void SubscribeToEvents()
        {
            indexerActionButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnActionButtonClick).Invoke);
        }
        #endregion

        #region EventHandlers
        private void OnActionButtonClick(object sender, EventArgs e)
        {
            if(Controller != null)
            {
                if(Controller.IsPaused == true)
                {
                    Controller.Resume();
                }
                else
                {
                    Controller.Pause();
                }
                // The button is refreshed straight away. _lastPasuedState is not changed here, so
                // the next IsUpdateRequired call still reports this toggle once.
                UpdateControls();
            }
        }

        #endregion

        #region UI Customization

        /// <summary>
        /// Utilized to draw the 'IndexStatusStaic.ShortStatusText' (Short Single Line Indexing Status Text) to the the panel) 
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Calling the base class OnPaintBackground
            base.OnPaintBackground(e);
            // The text is drawn after the base background so that it lies on top of the gradient.
            DrawStatus(e.Graphics);
        }

        protected virtual void DrawStatus(Graphics graphics)
        {
            //Used to draw the 'IndexStatusStatic.ShortStatusText' to the the control

            using (var brush = new SolidBrush(labelStatus.ForeColor))
            {
                // The text runs vertically and is centred both ways inside the rectangle.
                var format = new StringFormat(StringFormatFlags.DirectionVertical);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                // The rectangle is derived from labelStatus's position. At designer sizes, with
                // the label at (4, 44) and the panel 29 by 181, it spans 29 - 12 = 17 wide and 181
                // - 44 = 137 high.
                var rectangle = new Rectangle(labelStatus.Left, labelStatus.Top,
                    Width - 3 * labelStatus.Left, Height - labelStatus.Top);
                graphics.DrawString(ShortStatusText, labelStatus.Font, brush, rectangle, format);
            }
        }

        #endregion

        #region Standard Plumbing
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code

        /// <summary>
        /// labelStatus is a 17 by 2 grey strip with blank text; it gives DrawStatus its position,
        /// font and colour rather than showing the status itself.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (IndexStatusSmallPanel));
            var rectangleColors1 = new Utilities.RectangleColors();
            indexerActionButton = new ButtonEx();
            labelPercentageComplete = new Label();
            labelStatus = new Label();
            SuspendLayout();
            // 
            // indexerActionButton
            // 
            indexerActionButton.BackColor = Color.FromArgb(253, 253, 253);
            indexerActionButton.BackColorBegin = Color.FromArgb(255, 255, 255);
            indexerActionButton.BackColorEnd = Color.FromArgb(233, 233, 233);
            indexerActionButton.BaseColor = Color.Empty;
            indexerActionButton.BorderColor = Color.FromArgb(210, 210, 210);
            indexerActionButton.BorderWidth = 1;
            indexerActionButton.CornerRadius = 3;
            indexerActionButton.Cursor = Cursors.Hand;
            indexerActionButton.Data = null;
            indexerActionButton.DisplayName = null;
            indexerActionButton.EnableGradient = true;
            indexerActionButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            indexerActionButton.FlatStyle = FlatStyle.Flat;
            indexerActionButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            indexerActionButton.ForeColor = Color.FromArgb(0, 86, 150);
            indexerActionButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            indexerActionButton.HoveredBorderColor = Color.FromArgb(210, 210, 210);
            indexerActionButton.HoveredBorderWidth = 1;
            indexerActionButton.Image = ((Image) (resources.GetObject("indexerActionButton.Image")));
            indexerActionButton.Location = new Point(6, 22);
            indexerActionButton.Margin = new Padding(0);
            indexerActionButton.Name = "indexerActionButton";
            indexerActionButton.Selected = false;
            indexerActionButton.Size = new Size(16, 16);
            indexerActionButton.StyleName = "ActionBarButton";
            indexerActionButton.TabIndex = 5;
            indexerActionButton.TabStop = false;
            indexerActionButton.ToolTip = null;
            indexerActionButton.UseVisualStyleBackColor = false;
            // 
            // labelPercentageComplete
            // 
            labelPercentageComplete.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            labelPercentageComplete.BackColor = Color.Transparent;
            labelPercentageComplete.FlatStyle = FlatStyle.Flat;
            labelPercentageComplete.Font = new Font("Arial", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            labelPercentageComplete.ForeColor = Color.White;
            labelPercentageComplete.Location = new Point(1, 4);
            labelPercentageComplete.Margin = new Padding(0);
            labelPercentageComplete.Name = "labelPercentageComplete";
            labelPercentageComplete.Size = new Size(27, 13);
            labelPercentageComplete.TabIndex = 6;
            labelPercentageComplete.TextAlign = ContentAlignment.TopCenter;
            labelPercentageComplete.UseCompatibleTextRendering = true;
            // 
            // labelStatus
            // 
            labelStatus.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            labelStatus.BackColor = Color.Gray;
            labelStatus.ForeColor = Color.White;
            labelStatus.Location = new Point(4, 44);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new Size(17, 2);
            labelStatus.TabIndex = 4;
            labelStatus.Text = " ";
            // 
            // IndexStatusSmallPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColorBegin = Color.FromArgb(124, 126, 148);
            BackColorEnd = Color.FromArgb(109, 111, 133);
            BorderColor = Color.FromArgb(64, 64, 64);
            BorderColors = rectangleColors1;
            BorderWidth = 1;
            Controls.Add(indexerActionButton);
            Controls.Add(labelStatus);
            Controls.Add(labelPercentageComplete);
            CornerRadius = 3;
            EnableGradient = true;
            GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            Name = "IndexStatusSmallPanel";
            Size = new Size(29, 181);
            StyleName = "IndexingStatusSmallPanel";
            ResumeLayout(false);
        }

        #endregion

        #endregion

        #region Private members
        private IContainer components = null;
        public ButtonEx indexerActionButton;
        private Label labelPercentageComplete;
        private Label labelStatus;
        #endregion
    }

}
