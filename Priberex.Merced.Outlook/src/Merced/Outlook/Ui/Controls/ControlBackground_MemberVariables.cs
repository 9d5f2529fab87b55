/*
 * These are the backing fields for ControlBackground's style properties. Widths and radii start at
 * 0, so a new instance has no border, shadow or rounding. Colours start empty and the gradient is
 * off and vertical. The border covers all sides and corners until ApplyStyle or a setter changes
 * them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
	public partial class ControlBackground
	{
		private Control _control;
		private IStylable _style;
		private int _borderWidth;

		// shadow
		private int _shadowWidthLeft;
		private int _shadowWidthRight;
		private int _shadowWidthTop;
		private int _shadowWidthBottom;

		private Color _shadowColor = Color.Empty;

		private int _cornerRadiusLeftTop;
		private int _cornerRadiusRightTop;
		private int _cornerRadiusLeftBottom;
		private int _cornerRadiusRightBottom;
		private int _cornerRadius;

		// colors
		private Color _baseColor = Color.Empty;
		private Color _borderColor = Color.Empty;
		/// <summary>
		/// All eight segments start with one empty colour until ApplyStyle or the BorderColors
		/// setter replaces them.
		/// </summary>
		private RectangleColors _borderColors = new RectangleColors(Color.Empty);
		private Color _backColorBegin = Color.Empty;
		private Color _backColorEnd = Color.Empty;
		private bool _enableGradient;
		private LinearGradientMode _gradientMode = LinearGradientMode.Vertical;

		// border
		private RectangleSide _borderSide = RectangleSide.All;
		private RectangleCorner _borderCorner = RectangleCorner.All;
	}
}
