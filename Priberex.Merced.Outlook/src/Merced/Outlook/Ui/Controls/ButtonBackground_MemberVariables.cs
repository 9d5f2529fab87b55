/*
 * Holds the per-state frame images and the hover border overrides; a width of -1 or an empty
 * colour means use the normal border.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
	public partial class ButtonBackground
	{
		private Image _frameNormal;
		private Image _frameHovered;
		private Image _framePressed;
		private Image _frameSelected;

		private int _hoveredBorderWidth = -1;
		private Color _hoveredBorderColor = Color.Empty;

		private float LongTextBuffer = 6;
	}
}
