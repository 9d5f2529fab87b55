/*
 * Paints a control's background in layers from settings read out of StyleManager. The constructor
 * calls ApplyStyle, which copies named style values into the properties and keeps the current
 * value for any missing key. DrawBackground then runs DrawFrame. DrawFrame paints the parent
 * backdrop where the frame will not cover the control, then shadow lines outside the frame
 * rectangle, then the own fill (gradient or solid, rounded or square), then the border, all placed
 * by CalculateBorderRect. ButtonBackground reuses this for ButtonEx: it tints colours by button
 * state through AdjustColor and AdjustBorderColor, can swap the drawn frame for per-state images,
 * and adds an icon and centred text on top.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
	public partial class ControlBackground
	{
		/// <summary>
		/// ApplyStyle runs here, so the properties reflect the style before the first paint. A null
		/// control or style leaves the field defaults in place.
		/// </summary>
		public ControlBackground(Control control, IStylable style)
		{
			_control = control;
			_style = style;

			ApplyStyle();
		}

		protected IStylable Style
		{
			get { return _style; }
		}
		protected Control Control
		{
			get { return _control; }
		}

		#region ApplyStyle

		public virtual void ApplyStyle()
		{
			// Nothing happens unless the control, the style object and a registered style of that
			// name all exist. Every getter below gets the current value as its default, so a key
			// the style lacks leaves that property unchanged.
			if (Control != null && Style != null && StyleManager.HasStyle(Style.StyleName))
			{
				string style_name = Style.StyleName;

				// TextColor and Font are written only when the style has them, so a control that
				// inherits ForeColor or Font from its parent keeps that link otherwise.
				if (StyleManager.HasValue(style_name, "TextColor"))
				{
					Control.ForeColor = StyleManager.GetColor(style_name, "TextColor", Control.ForeColor);
				}
				if (StyleManager.HasValue(style_name, "Font"))
				{
					Control.Font = StyleManager.GetFont(style_name, "Font", Control.Font);
				}
				// BackColor, in contrast, is always written back; when the key is missing it gets
				// its current value.
				Control.BackColor = StyleManager.GetColor(style_name, "BackColor", Control.BackColor);

				BackColorBegin = StyleManager.GetColor(style_name, "BackColorBegin", BackColorBegin);
				BackColorEnd = StyleManager.GetColor(style_name, "BackColorEnd", BackColorEnd);
				GradientMode = StyleManager.GetGradientMode(style_name, "GradientMode", GradientMode);
				EnableGradient = StyleManager.GetBool(style_name, "EnableGradient", EnableGradient);

				CornerRadius = StyleManager.GetInt(style_name, "CornerRadius", CornerRadius);
				CornerRadiusLeftTop = StyleManager.GetInt(style_name, "CornerRadiusLeftTop", CornerRadiusLeftTop);
				CornerRadiusRightTop = StyleManager.GetInt(style_name, "CornerRadiusRightTop", CornerRadiusRightTop);
				CornerRadiusLeftBottom = StyleManager.GetInt(style_name, "CornerRadiusLeftBottom", CornerRadiusLeftBottom);
				CornerRadiusRightBottom = StyleManager.GetInt(style_name, "CornerRadiusRightBottom", CornerRadiusRightBottom); 
				
				ShadowWidthLeft = StyleManager.GetInt(style_name, "ShadowWidthLeft", ShadowWidthLeft);
				ShadowWidthRight = StyleManager.GetInt(style_name, "ShadowWidthRight", ShadowWidthRight);
				ShadowWidthTop = StyleManager.GetInt(style_name, "ShadowWidthTop", ShadowWidthTop);
				ShadowWidthBottom = StyleManager.GetInt(style_name, "ShadowWidthBottom", ShadowWidthBottom);
				ShadowColor = StyleManager.GetColor(style_name, "ShadowColor", ShadowColor);

				BaseColor = StyleManager.GetColor(style_name, "BaseColor", BaseColor);

				BorderWidth = StyleManager.GetInt(style_name, "BorderWidth", BorderWidth);
				BorderColor = StyleManager.GetColor(style_name, "BorderColor", BorderColor);
				// The enum is passed to and from StyleManager as an int through an unsigned cast
				// in both directions. The current value is the default.
				BorderSide = (RectangleSide)(uint)StyleManager.GetInt(style_name, "BorderSide", (int)(uint)BorderSide);
				BorderCorner = (RectangleCorner)(uint)StyleManager.GetInt(style_name, "BorderCorner", (int)(uint)BorderCorner);

				// BorderColor is already updated above, so every per-segment key falls back to it.
				// Only 4 and 8 give separate colours; 1 (the default) and any other count put
				// BorderColor on every segment.
				int number_of_colors = StyleManager.GetInt(style_name, "NumberOfBorderColors", 1);
				switch (number_of_colors)
				{
				case 4:
					// The four corner keys go to the RectangleColors constructor in top-left,
					// top-right, bottom-left, bottom-right order.
					BorderColors = new RectangleColors(StyleManager.GetColor(style_name, "BorderColorTopLeft", BorderColor),
										StyleManager.GetColor(style_name, "BorderColorTopRight", BorderColor),
										StyleManager.GetColor(style_name, "BorderColorBottomLeft", BorderColor),
										StyleManager.GetColor(style_name, "BorderColorBottomRight", BorderColor));
					break;
				case 8:
					BorderColors = new RectangleColors()
									{
										TopL = StyleManager.GetColor(style_name, "BorderColorTopL", BorderColor),
										TopR = StyleManager.GetColor(style_name, "BorderColorTopR", BorderColor),
										LeftT = StyleManager.GetColor(style_name, "BorderColorLeftT", BorderColor),
										LeftB = StyleManager.GetColor(style_name, "BorderColorLeftB", BorderColor),
										RightT = StyleManager.GetColor(style_name, "BorderColorRightT", BorderColor),
										RightB = StyleManager.GetColor(style_name, "BorderColorRightB", BorderColor),
										BottomL = StyleManager.GetColor(style_name, "BorderColorBottomL", BorderColor),
										BottomR = StyleManager.GetColor(style_name, "BorderColorBottomR", BorderColor) 
									};
					break;
				default:
					BorderColors = new RectangleColors(BorderColor);
					break;
				}
			}
		}
		#endregion ApplyStyle

		#region Border / Shadows

		/// <summary>
		/// Setters in this class only store the value. The RefreshProperties attribute refreshes
		/// the designer's property grid, and nothing here invalidates the control, so a repaint
		/// must be requested separately.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CornerRadius
		{
			get { return _cornerRadius; }
			set { _cornerRadius = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CornerRadiusLeftTop
		{
			get { return _cornerRadiusLeftTop; }
			set { _cornerRadiusLeftTop = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CornerRadiusRightTop
		{
			get { return _cornerRadiusRightTop; }
			set { _cornerRadiusRightTop = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CornerRadiusLeftBottom
		{
			get { return _cornerRadiusLeftBottom; }
			set { _cornerRadiusLeftBottom = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CornerRadiusRightBottom
		{
			get { return _cornerRadiusRightBottom; }
			set { _cornerRadiusRightBottom = value; }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		public int ShadowWidthLeft
		{
			get { return _shadowWidthLeft; }
			set { _shadowWidthLeft = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int ShadowWidthRight
		{
			get { return _shadowWidthRight; }
			set { _shadowWidthRight = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int ShadowWidthTop
		{
			get { return _shadowWidthTop; }
			set { _shadowWidthTop = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public int ShadowWidthBottom
		{
			get { return _shadowWidthBottom; }
			set { _shadowWidthBottom = value; }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		public Color ShadowColor
		{
			get { return _shadowColor; }
			set { _shadowColor = value; }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		public int BorderWidth
		{
			get { return _borderWidth; }
			set { _borderWidth = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public RectangleSide BorderSide
		{
			get { return _borderSide; }
			set { _borderSide = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public RectangleCorner BorderCorner
		{
			get { return _borderCorner; }
			set { _borderCorner = value; }
		}

		#endregion Border / Shadows

		#region Colors

		[RefreshProperties(RefreshProperties.Repaint)]
		public Color BaseColor
		{
			get { return _baseColor; }
			set { _baseColor = value; }
		}

		/// <summary>
		/// A start color of the gradient
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color BackColorBegin
		{
			get { return _backColorBegin; }
			set { _backColorBegin = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color BackColorEnd
		{
			get { return _backColorEnd; }
			set { _backColorEnd = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public RectangleColors BorderColors
		{
			get { return _borderColors; }
			set { _borderColors = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableGradient
		{
			get { return _enableGradient; }
			set { _enableGradient = value; }
		}
		[RefreshProperties(RefreshProperties.Repaint)]
		public LinearGradientMode GradientMode
		{
			get { return _gradientMode; }
			set { _gradientMode = value; }
		}
		#endregion Colors

		/// <summary>
		/// This is the inset from one edge to the frame: border width plus the shadow on that side.
		/// For example, BorderWidth 1 and ShadowWidthLeft 3 give 4.
		/// </summary>
		public int LeftBorders
		{
			get { return BorderWidth + ShadowWidthLeft; }
		}
		public int RightBorders
		{
			get { return BorderWidth + ShadowWidthRight; }
		}
		public int TopBorders
		{
			get { return BorderWidth + ShadowWidthTop; }
		}
		public int BottomBorders
		{
			get { return BorderWidth + ShadowWidthBottom; }
		}

		public bool EnableBorder
		{
			get { return BorderWidth > 0; }
		}

		/// <summary>
		/// True if the shared radius or any single corner radius is positive. It selects the
		/// rounded fill path and forces the parent backdrop to be painted.
		/// </summary>
		private bool IsRounded
		{
			get {
				bool rounded = CornerRadius > 0 || 
							CornerRadiusLeftBottom > 0 || CornerRadiusRightBottom > 0 ||
							CornerRadiusLeftTop > 0 || CornerRadiusRightTop > 0;
				return rounded;
			}
		}
		/// <summary>
		/// Any positive side width counts; DrawShadowSide draws nothing for a width of zero or
		/// less.
		/// </summary>
		public bool HasShadow 
		{
			get
			{
				bool has = ShadowWidthLeft > 0 || ShadowWidthRight > 0 || ShadowWidthTop > 0 || ShadowWidthBottom > 0;
				return has;
			}
		}

		/// <summary>
		/// A per-corner radius of 0 means use CornerRadius. With CornerRadius 4 and
		/// CornerRadiusLeftTop 8, tl is 8 and tr, bl and br are 4. A single corner cannot be made
		/// square while CornerRadius is nonzero.
		/// </summary>
		private CornerRadiuses PrepareCornerRaduises()
		{
			int bl = CornerRadiusLeftBottom != 0 ? CornerRadiusLeftBottom : CornerRadius;
			int br = CornerRadiusRightBottom != 0 ? CornerRadiusRightBottom : CornerRadius;
			int tl = CornerRadiusLeftTop != 0 ? CornerRadiusLeftTop : CornerRadius;
			int tr = CornerRadiusRightTop != 0 ? CornerRadiusRightTop : CornerRadius;

			CornerRadiuses round = new CornerRadiuses(tl, tr, bl, br);
			return round;
		}

		/// <summary>
		/// Each of the eight segment colours goes through AdjustBorderColor, so a subclass can tint
		/// the border for state without changing the stored BorderColors.
		/// </summary>
		private RectangleColors PrepareBorderColors()
		{
			RectangleColors colors = new RectangleColors()
												{
													TopL = AdjustBorderColor(BorderColors.TopL),
													TopR = AdjustBorderColor(BorderColors.TopR),
													BottomL = AdjustBorderColor(BorderColors.BottomL),
													BottomR = AdjustBorderColor(BorderColors.BottomR),
													LeftT = AdjustBorderColor(BorderColors.LeftT),
													LeftB = AdjustBorderColor(BorderColors.LeftB),
													RightT = AdjustBorderColor(BorderColors.RightT),
													RightB = AdjustBorderColor(BorderColors.RightB)
												};
			return colors;
		}



		#region Draw

		/// <summary>
		/// This is the entry point for painting. The work is in the private DrawBackgroundImpl,
		/// which a subclass cannot reach, so a subclass overrides this method and calls its own.
		/// </summary>
		public virtual void DrawBackground(Graphics graphics)
		{
			DrawBackgroundImpl(graphics);
		}
		/// <summary>
		/// These hooks return the colour unchanged here; ButtonBackground overrides both to shift
		/// colours by button state before brushes are made.
		/// </summary>
		protected virtual Color AdjustColor(Color color)
		{
			return color;
		}
		protected virtual Color AdjustBorderColor(Color color)
		{
			return color;
		}
		/// <summary>
		/// The area behind the frame must be painted first in two cases. One is when the control's
		/// own fill would show nothing: a transparent back colour, an empty plain colour, or both
		/// gradient ends empty. The other is when rounded corners or shadow strips leave parts
		/// uncovered. Returns false when there is no control.
		/// </summary>
		protected virtual bool ShouldRenderParentBackground()
		{
			bool render = false;

			if (Control != null)
			{
				bool disableBackground = Control.BackColor == Color.Transparent ||		// has transparent color
										(EnableGradient == false && Control.BackColor == Color.Empty) ||  // empty base backcolor
										(EnableGradient && BackColorBegin == Color.Empty && BackColorEnd == Color.Empty);
				
				render = disableBackground || IsRounded || HasShadow;
			}
			return render;
		}

		private void DrawBackgroundImpl(Graphics graphics)
		{
			DrawFrame(graphics);
		}

		/// <summary>
		/// Layers paint in this order, each over the last: parent backdrop, shadow lines outside
		/// the frame, own fill inside it, border on its edge. Widths or heights of 1 or less are
		/// skipped, since CalculateBorderRect subtracts 1 plus the shadows.
		/// </summary>
		protected virtual void DrawFrame(Graphics graphics)
		{
			if (Control != null && Control.Width > 1 && Control.Height > 1)
			{
				DrawParentBackground(graphics);
				DrawShadow(graphics);
				DrawOwnBackground(graphics);
				DrawBorder(graphics);
			}
		}

		protected virtual void DrawParentBackground(Graphics graphics)
		{
			if (ShouldRenderParentBackground())
			{
				// The whole control area is filled, not just the frame, so rounded corners and
				// shadow gaps show the backdrop.
				Rectangle rect = new Rectangle(0, 0, Control.Width, Control.Height);
				bool doRenderRect = true;
				Color parentColor = Color.Empty;
				
				// With visual styles, the renderer paints the parent's real background into this
				// control's area. Otherwise a solid colour is used: BaseColor first, then the
				// parent's BackColor. With neither, the brush uses Color.Empty.
				if (Application.RenderWithVisualStyles)
				{
					// we should render background ourselves
					ButtonRenderer.DrawParentBackground(graphics, rect, Control);

					doRenderRect = false;
				}
				else if (BaseColor != Color.Empty)
				{
					parentColor = BaseColor;
				}
				else
				{
					Control parent = Control.Parent;
					if (parent != null)
					{
						parentColor = parent.BackColor;
					}
				}
				if (doRenderRect)
				{
					using (Brush brush = new SolidBrush(parentColor))
					{
						graphics.FillRectangle(brush, rect);
					}
				}
			}
		}
		protected virtual void DrawOwnBackground(Graphics graphics)
		{
			// The fill covers only the frame rectangle inside the shadows.
			Rectangle rect = CalculateBorderRect();

			// The size check avoids building a LinearGradientBrush over a rectangle of zero width
			// or height, which GDI+ rejects with an exception.
			if (EnableGradient && rect.Width != 0 && rect.Height != 0)
			{
				Color color1, color2;
				if (Application.RenderWithVisualStyles)
				{
					// If either gradient end is missing, both ends are derived from the control's
					// back colour. The brush runs from a brighter version to the plain colour
					// along GradientMode.
					if (BackColorBegin == Color.Empty || BackColorEnd == Color.Empty)
					{
						color2 = ColorUtilities.CreateBrighterColor(Control.BackColor);
						color1 = Control.BackColor;
					}
					else
					{
						color2 = BackColorBegin;
						color1 = BackColorEnd;
					}
				}
				else
				{
					// Without visual styles both ends take BackColorBegin, which gives a flat fill
					// in that colour.
					color2 = BackColorBegin;
					color1 = BackColorBegin;
				}

				// Tinting happens after the ends are chosen, so state changes affect stored and
				// derived colours alike.
				color2 = AdjustColor(color2);
				color1 = AdjustColor(color1);

				using (Brush brush = new LinearGradientBrush(rect, color2, color1, GradientMode))
				{
					if (IsRounded)
					{
						// The rounded fill uses the same per-corner radii as the border, so fill
						// and outline match.
						graphics.FillRectangleEx(brush, rect, PrepareCornerRaduises());
					}
					else
					{
                        //fuer den VIEWPORT vergroesservrn, sodass letzte pixelreihe  mitgerendert wird
                        Rectangle wRect = rect;
                        wRect.Height += 1;
                        wRect.Width += 1;
                        graphics.FillRectangle(brush, wRect);
					}
				}
            }
            else
            {
                Color backColor = Control.BackColor;
                // The solid path also gets the state tint, so a disabled or pressed button changes
                // colour with or without a gradient.
                backColor = AdjustColor(backColor);

                using (Brush brush = new SolidBrush(backColor))
                {
					if (IsRounded)
					{
						graphics.FillRectangleEx(brush, rect, PrepareCornerRaduises());
					}
					else
					{
                        //fuer den VIEWPORT vergroesservrn, sodass letzte pixelreihe  mitgerendert wird
                        Rectangle wRect = rect;
                        wRect.Height += 1;
                        wRect.Width += 1;
                        graphics.FillRectangle(brush, wRect);
					}
                }
            }
		}

		private void DrawShadow(Graphics graphics)
		{
			if (Control != null)
			{
				// Shadows are drawn from the frame rectangle's edges outward into the strips that
				// CalculateBorderRect leaves free.
				Rectangle rect = CalculateBorderRect();
				DrawShadowSide(graphics, rect, RectangleSide.Left, ShadowWidthLeft);
				DrawShadowSide(graphics, rect, RectangleSide.Top, ShadowWidthTop);
				DrawShadowSide(graphics, rect, RectangleSide.Right, ShadowWidthRight);
				DrawShadowSide(graphics, rect, RectangleSide.Bottom, ShadowWidthBottom);
			}
		}
		/// <summary>
		/// This is the starting alpha of the innermost shadow line, 128 of 255.
		/// </summary>
		private static readonly int ShadowAlpha = 128;
		/// <summary>
		/// Draws shadow aat specified side. Side shoul not be RectangleSide.LeftRight
		/// </summary>
		private void DrawShadowSide(Graphics graphics, Rectangle rect, RectangleSide side, int width)
		{
			Point p1, p2;

			// These are the per-step offsets given to Move for the two ends of each line. For
			// Left, p1 gets (-1, 1) and p2 gets (-1, -1). With a frame edge at x 5 running from y
			// 2 to 40, the first line goes from (4, 3) to (4, 39) and the next from (3, 4) to (3,
			// 38). Each line sits one pixel further out and one pixel shorter at each end.
			int p1x = 0, p1y = 0, p2x = 0, p2y = 0;
			switch (side)
			{
			case RectangleSide.Left:
				p1x = p2x = p2y = -1;
				p1y = 1;
				p1 = new Point(rect.Left, rect.Top); p2 = new Point(rect.Left, rect.Bottom);
				break;
			case RectangleSide.Right:
				p1x = p1y = p2x = 1;
				p2y = -1;
				p1 = new Point(rect.Right, rect.Top); p2 = new Point(rect.Right, rect.Bottom);
				break;
			case RectangleSide.Top:
				p1x = p2y = 1; p1y = p2x = p2y = -1;
				p1 = new Point(rect.Left, rect.Top); p2 = new Point(rect.Right, rect.Top);
				break;
			case RectangleSide.Bottom:
				p1x = p1y = 1; p2x = -1; p2y = 1;
				p1 = new Point(rect.Left, rect.Bottom); p2 = new Point(rect.Right, rect.Bottom);
				break;
			// LeftRight and any unlisted side draw nothing.
			case RectangleSide.LeftRight:
				return;
			default:
				return;
			}

			// Each pass moves both ends, draws one line with a new pen, then brightens the colour,
			// so the shadow fades outward over width lines.
			if (width > 0)
			{
				Color color = Color.FromArgb(ShadowAlpha, ShadowColor);
				for (int index = 0; index < width; index++)
				{
					p1 = p1.Move(p1x, p1y);
					p2 = p2.Move(p2x, p2y);
					using (Pen pen = new Pen(color))
					{
						graphics.DrawLine(pen, p1, p2);
					}

					color = color.CreateBrighterColor();
				}
			}
		}

		private void DrawBorder(Graphics graphics)
		{
			// The caller's SmoothingMode is saved here and restored at the end, so the
			// anti-aliasing used for the border does not carry into later drawing on the same
			// Graphics.
			SmoothingMode sm = graphics.SmoothingMode;

			graphics.SmoothingMode = SmoothingMode.HighQuality;

			if (EnableBorder)
			{
				Rectangle rect = CalculateBorderRect();
				
				// The border uses the same rectangle and corner radii as the fill, with
				// state-adjusted segment colours, and is limited to BorderSide and BorderCorner.
				graphics.DrawRectangleEx(PrepareBorderColors(), rect, BorderWidth, PrepareCornerRaduises(), 
					BorderSide, BorderCorner);
            }

			graphics.SmoothingMode = sm;
		}

		/// <summary>
		/// The extra -1 makes Right and Bottom the last pixel inside the shadows. A 100x30 control
		/// with shadows L2 R3 T1 B4 gives (2, 1, 94, 24) with Right 96, leaving columns 97 to 99
		/// for the three right shadow lines.
		/// </summary>
		private Rectangle CalculateBorderRect()
		{
			int x = ShadowWidthLeft;
			int y = ShadowWidthTop;
			int width = Control.Width - 1 - (ShadowWidthLeft + ShadowWidthRight);
			int height = Control.Height - 1 - (ShadowWidthTop + ShadowWidthBottom);
			
			Rectangle rect = new Rectangle(x, y, width, height);
			return rect;
		}


		#endregion Draw
	}

	public partial class ButtonBackground : ControlBackground
	{
		/// <summary>
		/// This is the same object as Control, typed as ButtonEx to reach state, image and text. It
		/// is still null while the base constructor runs.
		/// </summary>
		private ButtonEx _button;

		public ButtonBackground(ButtonEx button, IStylable style)
			: base(button, style)
		{
			_button = button;
		}

		/// <summary>
		/// This first runs from the base constructor, before _button is set, so it reads only
		/// Control and Style. The base values load first, so an unset hovered width or colour
		/// defaults to the newly styled BorderWidth or BorderColor. After that the field holds that
		/// explicit value even when the key is missing.
		/// </summary>
		public override void ApplyStyle()
		{
			base.ApplyStyle();

			if (Control != null && Style != null && StyleManager.HasStyle(Style.StyleName))
			{
				HoveredBorderWidth = StyleManager.GetInt(Style.StyleName, "HoveredBorderWidth", HoveredBorderWidth);
				HoveredBorderColor = StyleManager.GetColor(Style.StyleName, "HoveredBorderColor", HoveredBorderColor);
			}
		}

		protected ButtonEx Button
		{
			get { return _button; }
		}

		#region Frame / Image

		/// <summary>
		/// Only frameNormal decides whether images replace the drawn frame; the other three may be
		/// null and then fall back to it.
		/// </summary>
		public void SetFrameImages(Image frameNormal, Image frameHovered, Image framePressed, Image frameSelected)
		{
			_frameNormal = frameNormal;
			_frameHovered = frameHovered;
			_framePressed = framePressed;
			_frameSelected = frameSelected;
		}

		#endregion Frame / Image




		#region HoveredBorever_*

		/// <summary>
		/// Width of the border around button drawn when mouse hovers the button. If not set (−1) then it equals to
		/// BorderWidth. If 0 then button has no border when hovered.
		/// </summary>
		public int HoveredBorderWidth
		{
			get { return _hoveredBorderWidth < 0 ? BorderWidth : _hoveredBorderWidth; }
			set { _hoveredBorderWidth = value; }
		}
		/// <summary>
		/// Color of the border around button drawn when mouse hovers the button. If not set (empty) then it is
		/// quivalent to BorderColor.
		/// </summary>
		public Color HoveredBorderColor
		{
			get { return _hoveredBorderColor == Color.Empty ? BorderColor : _hoveredBorderColor; }
			set { _hoveredBorderColor = value; }
		}
		#endregion HoveredBorever_*

		private bool UseImageAsFrame
		{
			get { return _frameNormal != null; }
		}

		#region Draw

		public override void DrawBackground(Graphics graphics)
		{
			DrawBackgroundImpl(graphics);
		}

		/// <summary>
		/// Only zero sizes are skipped here; the drawn, non-image frame still needs more than 1
		/// pixel through base.DrawFrame. Icon and text paint over the frame.
		/// </summary>
		private void DrawBackgroundImpl(Graphics graphics)
		{
			if (Control != null && Control.Width > 0 && Control.Height > 0)
			{
				DrawFrame(graphics);
				DrawIcon(graphics);
				DrawText(graphics);
			}
		}
		/// <summary>
		/// A normal frame image replaces the shadow, fill and border. The parent backdrop goes
		/// under it because ShouldRenderParentBackground returns true whenever an image frame is
		/// used.
		/// </summary>
		protected override void DrawFrame(Graphics graphics)
		{
			if (Button != null)
			{
				if (UseImageAsFrame == true)
				{
					DrawParentBackground(graphics);
					DrawBitmapFrame(graphics);
				}
				else
				{
					DrawBaseFrame(graphics);
				}
			}
		}
		private void DrawBitmapFrame(Graphics graphics)
		{
			if (Button != null)
			{
				// State priority is Pressed, then Hovered, then Selected, then normal. A missing
				// state image falls back to the normal one.
				Image image = null;
				if (Button.Pressed)
				{
					image = _framePressed != null ? _framePressed : _frameNormal;
				}
				else if (Button.Hovered)
				{
					image = _frameHovered != null ? _frameHovered : _frameNormal;
				}
				else if (Button.Selected)
				{
					image = _frameSelected != null ? _frameSelected : _frameNormal;
				}
				else
				{
					image = _frameNormal;
				}
				if (image != null)
				{
					// The image is scaled by the style factors and centred. An 80x20 image at
					// factor 1.25 in a 100x30 button becomes 100x25 at (0, 2); fractions are
					// truncated.
					int width = (int)(image.Width * StyleManager.HorizontalScalingFactor);
					int height = (int)(image.Height * StyleManager.VerticalScalingFactor);
					Point location = new Point()
										{
											X = (Button.Width - width) / 2,
											Y = (Button.Height - height) / 2
										};
					// ControlPaint.DrawImageDisabled takes only a position, so the image is first
					// scaled into a temporary bitmap, which is disposed after drawing.
					if (Button.State == ButtonState.Inactive)
					{
						Image newImage = new Bitmap(width, height);
						using (Graphics newGraphics = Graphics.FromImage(newImage))
						{
							newGraphics.DrawImage(image, new Rectangle(0, 0, width, height));
						}
						ControlPaint.DrawImageDisabled(graphics, newImage,
							location.X, location.Y, Button.BackColor);
						newImage.Dispose();
					}
					else
					{
						graphics.DrawImage(image, new Rectangle(location, new Size(width, height)));
					}
				}
			}
		}
		private void DrawBaseFrame(Graphics graphics)
		{
			base.DrawFrame(graphics);
		}

		private void DrawIcon(Graphics graphics)
		{
			if (Button != null && Button.Image != null)
			{
				// The icon is drawn at its native size, not scaled, and greyed out when the button
				// is inactive.
				Point location = CalculateIconLocation();
				if (Button.State == ButtonState.Inactive)
				{
					ControlPaint.DrawImageDisabled(graphics, Button.Image,
						location.X, location.Y, Button.BackColor);
				}
				else
				{
					graphics.DrawImage(Button.Image, location);
				}
			}
		}
		private Point CalculateIconLocation()
		{
			// The location starts at (0, 0), which gives left and top alignment. Right alignment
			// puts the image flush right, and centre halves the remainder: a 16-pixel-wide image
			// in a 100-wide button gets X 42.
			Point location = new Point();
			if (Button != null && Button.Image != null)
			{
				if (Button.ImageAlign == ContentAlignment.BottomRight || Button.ImageAlign == ContentAlignment.MiddleRight || Button.ImageAlign == ContentAlignment.TopRight)
				{
					location.X = Button.Width - Button.Image.Width;
				}
				else if (Button.ImageAlign == ContentAlignment.BottomCenter || Button.ImageAlign == ContentAlignment.MiddleCenter || Button.ImageAlign == ContentAlignment.TopCenter)
				{
					location.X = (Button.Width - Button.Image.Width) / 2;
				}

				if (Button.ImageAlign == ContentAlignment.BottomLeft || Button.ImageAlign == ContentAlignment.BottomCenter || Button.ImageAlign == ContentAlignment.BottomRight)
				{
					location.Y = Button.Height - Button.Image.Height;
				}
				else if (Button.ImageAlign == ContentAlignment.MiddleLeft || Button.ImageAlign == ContentAlignment.MiddleCenter || Button.ImageAlign == ContentAlignment.MiddleRight)
				{
					location.Y = (Button.Height - Button.Image.Height) / 2;
				}
			}
			return location;
		}

		private void DrawText(Graphics graphics)
		{
			if (!string.IsNullOrEmpty(Button.Text))
			{
				// The text is centred using the MeasureString size truncated to int. For example,
				// 45.7x13.2 in a 100x30 button gives (27, 8).
				SizeF textSize = graphics.MeasureString(Button.Text, Button.Font);
				PointF point = new Point()
								{
									X = (Button.Width - (int)textSize.Width) / 2,
									Y = (Button.Height - (int)textSize.Height) / 2
								};
				using (SolidBrush brush = new SolidBrush(Button.ForeColor))
				{
					if (Button.AutoEllipsis == true)
					{
						StringFormat format = new StringFormat()
												{
													// to properly render ellipsis when text doesn't fit
													Trimming = StringTrimming.EllipsisCharacter,       
													// spaces on the left of the line are preserved
													FormatFlags = StringFormatFlags.NoWrap				    
												};
						// The layout rectangle is inset by LongTextBuffer (6) on each side, so a
						// 100-wide button leaves 88 pixels starting at X 6. Only Y comes from the
						// centred point.
						RectangleF textRect = Button.ClientRectangle;
						textRect.X = textRect.X + LongTextBuffer;
						textRect.Y = point.Y;
						textRect.Width = textRect.Width - 2 * LongTextBuffer;

						graphics.DrawStringEx(Button.Text, Button.Font, brush, textRect, format, string.Empty);
					}
					else
					{
						graphics.DrawString(Button.Text, Button.Font, brush, point);
					}
				}
			}
		}

		/// <summary>
		/// Fills are tinted in priority Inactive, Pressed, Hovered, Selected. Pressed and Hovered
		/// take PressedColor or HoveredColor from the button's style when present, else a darker or
		/// brighter version; a normal button keeps the colour.
		/// </summary>
		protected override Color AdjustColor(Color color)
		{
			Color newColor = color;
			if (Button != null)
			{
				if (Button.State == ButtonState.Inactive)
				{
					newColor = color.CreateDisabledColor().CreateBrighterColor();
				}
				else if (Button.Pressed)
				{
					newColor = StyleManager.GetColor(Button.StyleName, "PressedColor", color.CreateDarkerColor());
				}
				else if (Button.Hovered)
				{
					newColor = StyleManager.GetColor(Button.StyleName, "HoveredColor", color.CreateBrighterColor());
				}
				else if (Button.Selected)
				{
					newColor = color.CreateDarkerColor();
				}
			}
			return newColor;
		}
		/// <summary>
		/// Border segments use the same priority as fills, with the PressedBorderColor and
		/// HoveredBorderColor style keys.
		/// </summary>
		protected override Color AdjustBorderColor(Color color)
		{
			Color newColor = color;
			if (Button != null)
			{
				if (Button.State == ButtonState.Inactive)
				{
					newColor = color.CreateDisabledColor().CreateBrighterColor();
				}
				else if (Button.Pressed)
				{
					newColor = StyleManager.GetColor(Button.StyleName, "PressedBorderColor", color.CreateDarkerColor());				
				}
				else if (Button.Hovered)
				{
					newColor = StyleManager.GetColor(Button.StyleName, "HoveredBorderColor", color.CreateBrighterColor());
				}
				else if (Button.Selected)
				{
					newColor = color.CreateDarkerColor();
				}
			}
			return newColor;
		}

		/// <summary>
		/// An image frame is centred and may not cover the whole button, so the backdrop is always
		/// painted under it.
		/// </summary>
		protected override bool ShouldRenderParentBackground()
		{
			bool render = base.ShouldRenderParentBackground();
			if (Button != null && UseImageAsFrame == true)
			{
				render = true;
			}
			return render;
		}
		#endregion Draw
	}
}
