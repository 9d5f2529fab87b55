/*
 * Status panel for indexing: two labels show status text and a small button pauses or resumes
 * indexing through the Controller. UpdateControls picks the button image and tooltip from the
 * controller's paused state, using the pause look when no controller is set. The button handler
 * toggles the state and then refreshes. IsUpdateRequired lets a caller poll for pause-state
 * changes. ShortStatusText and PercentageComplete are only stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public class IndexStatusPanel : PanelEx, IndexStatusPanelBase
    {
        #region Constructors and finalizers

        public IndexStatusPanel()
        {
            InitializeComponent();

            SubscribeToEvents();
            // Controller is still null here, so the button starts with the pause image and tooltip
            // until UpdateControls runs again.
            UpdateControls();
        }
        #endregion
        #region Misc
        void SubscribeToEvents()
        {
            indexerActionButton.Click += GenericUtilities.EventHandler<object, EventArgs>(OnActionButtonClick).Invoke;
        }
        #endregion
        #region Public interface
        /// <summary>
        /// The control that hosts the status display
        /// </summary>
        public Control Host
        {
            get { return this; }
        }
        /// <summary>
        /// The controller that pauses and resumes indexing
        /// </summary>
        public IndexStatusController Controller { get; set; }

        public bool IsUpdateRequired()
        {
            bool result = false;

            // True once per change: the new state is recorded, so the next call returns false
            // until IsPaused flips again; with no controller it returns false and keeps the
            // recorded state.
            if (Controller != null && Controller.IsPaused != _lastPasuedState)
            {
                _lastPasuedState = Controller.IsPaused;
                result = true;
            }

            return result;
        }

        public void UpdateControls()
        {
            if (Controller != null)
            {
                // Paused shows the resume image and tooltip; running shows the pause ones.
                indexerActionButton.Image = (System.Drawing.Image)(Controller.IsPaused ? Assets.Assets.IndexResume : Assets.Assets.IndexPause);
                indexerActionButton.ToolTip = Controller.IsPaused ? Resources.ResumeIndexingTooltip : Resources.PauseIndexingTooltip;
                return;
            }

            indexerActionButton.Image = (System.Drawing.Image)Assets.Assets.IndexPause;
            indexerActionButton.ToolTip = Resources.PauseIndexingTooltip;
        }
        #endregion
        #region Private interface
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Size changes raised before InitializeComponent creates the labels are ignored.
            if (labelStatus == null)
            {
                return;
            }

            // Each label stretches to 4 pixels short of the right edge: for a 240-pixel panel and
            // a label at 26, the width is 210.
            labelStatus.Width = Width - labelStatus.Left - 4;
            labelExtendedStatus.Width = Width - labelExtendedStatus.Left - 4;
        }

        private void OnActionButtonClick(object sender, EventArgs e)
        {
            if (Controller != null)
            {
                if (Controller.IsPaused)
                {
                    Controller.Resume();
                }
                else
                {
                    Controller.Pause();
                }

                // The handler does not change the state IsUpdateRequired records, so the next
                // IsUpdateRequired call after a toggle returns true.
                UpdateControls();
            }
        }
        #region Proeprties
        /// <summary>
        /// The full status text
        /// </summary>
        public string StatusText
        {
            get { return labelStatus.Text; }
            set { labelStatus.Text = value; }
        }
        /// <summary>
        /// The extended status text to be displayed below the status text
        /// </summary>
        public string ExtendedStatusText
        {
            get { return labelExtendedStatus.Text; }
            set { labelExtendedStatus.Text = value; }
        }
        /// <summary>
        /// Short status text to be displayed
        /// </summary>
        public string ShortStatusText { get; set; }
        /// <summary>
        /// The progress of the percentage ready
        /// </summary>
        public string PercentageComplete { get; set; }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            indexerActionButton = new ButtonEx();
            labelStatus = new System.Windows.Forms.Label();
            labelExtendedStatus = new System.Windows.Forms.Label();
            SuspendLayout();
            //
            // indexerActionButton
            //
            indexerActionButton.BackColor = System.Drawing.Color.FromArgb((((int)(((byte)(253))))), (((int)(((byte)(253))))), (((int)(((byte)(253))))));
            indexerActionButton.BackColorBegin = System.Drawing.Color.FromArgb((((int)(((byte)(255))))), (((int)(((byte)(255))))), (((int)(((byte)(255))))));
            indexerActionButton.BackColorEnd = System.Drawing.Color.FromArgb((((int)(((byte)(233))))), (((int)(((byte)(233))))), (((int)(((byte)(233))))));
            indexerActionButton.BaseColor = System.Drawing.Color.Empty;
            indexerActionButton.BorderColor = System.Drawing.Color.FromArgb((((int)(((byte)(210))))), (((int)(((byte)(210))))), (((int)(((byte)(210))))));
            indexerActionButton.BorderWidth = 1;
            indexerActionButton.CornerRadius = 3;
            indexerActionButton.Cursor = System.Windows.Forms.Cursors.Hand;
            indexerActionButton.Data = null;
            indexerActionButton.DisplayName = null;
            indexerActionButton.EnableGradient = true;
            indexerActionButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb((((int)(((byte)(171))))), (((int)(((byte)(217))))), (((int)(((byte)(233))))));
            indexerActionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            indexerActionButton.Font = Assets.Assets.DefaultFont;
            indexerActionButton.ForeColor = System.Drawing.Color.FromArgb((((int)(((byte)(0))))), (((int)(((byte)(86))))), (((int)(((byte)(150))))));
            indexerActionButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            indexerActionButton.HoveredBorderColor = System.Drawing.Color.FromArgb((((int)(((byte)(210))))), (((int)(((byte)(210))))), (((int)(((byte)(210))))));
            indexerActionButton.HoveredBorderWidth = 1;
            indexerActionButton.Image = (global::System.Drawing.Image)Assets.Assets.IndexPause;
            indexerActionButton.Location = new System.Drawing.Point(5, 5);
            indexerActionButton.Margin = new System.Windows.Forms.Padding(0);
            indexerActionButton.Name = "indexerActionButton";
            indexerActionButton.Selected = false;
            indexerActionButton.Size = new System.Drawing.Size(16, 16);
            indexerActionButton.StyleName = "ActionBarButton";
            indexerActionButton.TabIndex = 5;
            indexerActionButton.TabStop = false;
            indexerActionButton.UseVisualStyleBackColor = false;
            //
            // labelStatus
            //
            labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            labelStatus.AutoEllipsis = true;
            labelStatus.BackColor = System.Drawing.Color.Transparent;
            labelStatus.ForeColor = System.Drawing.Color.White;
            labelStatus.Location = new System.Drawing.Point(26, 5);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new System.Drawing.Size(211, 13);
            labelStatus.TabIndex = 4;
            labelStatus.Text = " ";
            //
            // labelExtendedStatus
            //
            labelExtendedStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            labelExtendedStatus.AutoEllipsis = true;
            labelExtendedStatus.BackColor = System.Drawing.Color.Transparent;
            labelExtendedStatus.ForeColor = System.Drawing.Color.White;
            labelExtendedStatus.Location = new System.Drawing.Point(26, 18);
            labelExtendedStatus.Name = "labelExtendedStatus";
            labelExtendedStatus.Size = new System.Drawing.Size(211, 13);
            labelExtendedStatus.TabIndex = 6;
            //
            // IndexStatusPanel
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColorBegin = System.Drawing.Color.FromArgb((((int)(((byte)(124))))), (((int)(((byte)(126))))), (((int)(((byte)(148))))));
            BackColorEnd = System.Drawing.Color.FromArgb((((int)(((byte)(109))))), (((int)(((byte)(111))))), (((int)(((byte)(133))))));
            BaseColor = System.Drawing.Color.FromArgb((((int)(((byte)(51))))), (((int)(((byte)(51))))), (((int)(((byte)(51))))));
            BorderColor = System.Drawing.Color.FromArgb((((int)(((byte)(64))))), (((int)(((byte)(64))))), (((int)(((byte)(64))))));
            BorderColors = new Outlook.Utilities.RectangleColors();
            BorderWidth = 1;
            Controls.Add(labelExtendedStatus);
            Controls.Add(indexerActionButton);
            Controls.Add(labelStatus);
            CornerRadius = 3;
            EnableGradient = true;
            Name = "IndexStatusPanel";
            Size = new System.Drawing.Size(240, 36);
            StyleName = "IndexingStatusPanel";
            ResumeLayout(false);
        }
        #endregion
        private System.ComponentModel.IContainer components;
        public ButtonEx indexerActionButton;
        /// <summary>
        /// Last IsPaused value seen by IsUpdateRequired; starts false.
        /// </summary>
        private bool _lastPasuedState;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelExtendedStatus;

        #endregion
    }
}
