/*
 * Closable alert panel with a pointer arrow above its body. The constructor builds the designer
 * layout, covers the body's border under the arrow, and wires the close button so a click raises
 * Closed. Resizing re-centers the message vertically.
 */
using System;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Core
{
	public partial class IncompleteInformationAlert : Controls.PanelEx
	{
		public IncompleteInformationAlert()
		{
            InitializeComponent();
            HideBorderUnderArrow();
            SubscribeToEvents();
		}

	    /// <summary>
	    /// With the designer sizes, the strip gets Top = 10 - 1 = 9 and Left = 318 - 3 - 19 = 296,
	    /// right under the arrow. It is painted in the body's gradient start color.
	    /// </summary>
	    private void HideBorderUnderArrow()
		{
			Panel panel = new Panel();
			Controls.Add(panel);			
			panel.Height = 2;			
			panel.Width = pointerPictureBox.Width;
			panel.Top = contentPane.Top - 1;
			panel.Left = pointerPane.Right - pointerPane.Padding.Right - panel.Width;
			panel.Anchor = AnchorStyles.Right; 
			panel.BackColor = contentPane.BackColorBegin;
			panel.Show();
			panel.BringToFront();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			CenterAlertText();
		}

		private void CenterAlertText()
		{
			// OnResize may run before InitializeComponent has created these controls.
			if (alertLabel == null || flowLayoutPanel == null)
			{
				return;
			}

			int alertLabelHeight = alertLabel.Height;
			int flowLayoutPanelHeight = flowLayoutPanel.Height;
			// Half the spare height goes on top: a 53-pixel panel and a 26-pixel label give 27 / 2
			// = 13.
			int topPaddingWidth = flowLayoutPanelHeight - alertLabelHeight;
			flowLayoutPanel.Padding = new Padding(0, topPaddingWidth / 2, 0, 0);
		}

        #region Closed Event
        public event EventHandler Closed;		
        #endregion

        #region Event Handling
        private void SubscribeToEvents()
		{
            closeButton.Click += OnCloseButtonClick;
		}

        private void OnCloseButtonClick(object sender, EventArgs e)
		{
			// Without subscribers the event is null, and invoking it would throw.
			if (Closed != null)
			{
				Closed(this, EventArgs.Empty);
			}
		}
        #endregion
    }
}
