/*
 * Paints a group header panel from the name and bounds given in a GroupDrawParams. OnPaint fills
 * the whole panel, draws a tab outline around the measured name near the bottom edge, writes the
 * name, then draws a solid bottom line and a gradient line just above it. The colours, font, text
 * position and pen are static and loaded once by the static constructor, so every instance shares
 * them.
 */
using Priberex.Merced.Outlook.Utilities;
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
	public class GroupHeader : PanelEx
	{
		#region Constants

		private const float HeaderCornerRadius = 3f;
		private const int HeightBuffer = 9;
		private const int WidthBuffer = 5;
		private const int LineOffset = 3;

		private const string HeaderStyleName = "GroupHeader";

		#endregion Constants

		#region Constructors

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		/// <summary>
		/// Each fallback passed to StyleManager is the property's current value, which here is
		/// still the type default because nothing has been assigned yet.
		/// </summary>
		static GroupHeader()
		{
			HeaderLineColorBegin = StyleManager.GetColor(HeaderStyleName, "LineColorBegin", HeaderLineColorBegin);
			HeaderLineColorEnd = StyleManager.GetColor(HeaderStyleName, "LineColorEnd", HeaderLineColorEnd);
			HeaderTextBrush = new SolidBrush(StyleManager.GetColor(HeaderStyleName, "TextColor"));
			HeaderFont = StyleManager.GetFont(HeaderStyleName, "Font", HeaderFont);
			HeaderBackBrush = new SolidBrush(StyleManager.GetColor(HeaderStyleName, "BackColor"));
			HeaderTextLocation = StyleManager.GetPoint(HeaderStyleName, "TextLocation", HeaderTextLocation);
			TabLinePen = new Pen(StyleManager.GetColor(HeaderStyleName, "TabLineColor"));
		}

		private GroupHeader()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The panel's bounds are taken from the draw params, so the caller positions the header
		/// through them.
		/// </summary>
		public GroupHeader(GroupDrawParams groupDrawParams)
			: this()
		{
			DrawParams = groupDrawParams;
			Bounds = groupDrawParams.Bounds;
		}

		#endregion Constructors

		#region Properties

		private GroupDrawParams DrawParams { get; set; }

		#endregion Properties

		#region Methods

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var graphics = e.Graphics;
			string name = DrawParams.Name;
			var sizeName = graphics.MeasureString(name, HeaderFont);
			// The tab is 5 pixels wider and 9 pixels taller than the measured name.
			var backgroundSizeName = new Size(
				(int)(sizeName.Width + WidthBuffer),
				(int)(sizeName.Height + HeightBuffer));
			var boundRect = new Rectangle(new Point(0, 0), Size);

			// The text sits 2 pixels above the bottom edge and the tab 4 pixels above it. With
			// Height 30 and text 14 high, text y is 14 and tab y is 12.
			var nameRect = new Rectangle(
				new Point(HeaderTextLocation.X, (int)(Height - sizeName.Height - 2)),
				new Size(Size.Width - HeaderTextLocation.X, (int)sizeName.Height));

			var backgroundNameRect = new Rectangle(
				new Point(HeaderTextLocation.X - 2, (int)(Height - sizeName.Height - 4)),
				backgroundSizeName);

			graphics.FillRectangle(HeaderBackBrush, boundRect);
			graphics.DrawRectangleEx(TabLinePen, backgroundNameRect
				, HeaderCornerRadius, RectangleSide.TopLeftRight, RectangleCorner.Top);
			graphics.DrawString(name, HeaderFont, HeaderTextBrush, nameRect);
			// Height - 1 is the last pixel row inside the panel.
			graphics.DrawLine(TabLinePen, 0, Height - 1, Width, Height - 1);

			// The gradient line runs 3 pixels above the bottom edge, across the full width.
			int lineOffset = Height - LineOffset;
			var pointLeft = new Point(0, lineOffset);
			var pointRight = new Point(Width, lineOffset);

			var gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
				pointLeft, pointRight, HeaderLineColorBegin, HeaderLineColorEnd);
			var pen = new Pen(gradientBrush);
			graphics.DrawLine(pen, pointLeft, pointRight);

			// The brush and pen are made on every paint, so they are released here. The shared
			// static ones are not.
			gradientBrush.Dispose();
			pen.Dispose();
		}

		#endregion Methods

		#region Class Properties

		protected static Color HeaderLineColorEnd { get; set; }

		protected static Color HeaderLineColorBegin { get; set; }

		protected static Brush HeaderTextBrush { get; set; }

		protected static Font HeaderFont { get; set; }

		protected static Brush HeaderBackBrush { get; set; }

		protected static Point HeaderTextLocation { get; set; }

		protected static Pen TabLinePen { get; set; }

		#endregion Class Properties
	}
}
