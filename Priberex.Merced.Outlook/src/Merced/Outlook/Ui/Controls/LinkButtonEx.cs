/*
 * Flat, borderless button in a fixed link colour that can shrink or grow its width to fit its
 * text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class LinkButtonEx : ButtonEx
    {
        public LinkButtonEx()
        {
            FlatAppearance.BorderSize = 0;

            // A hardset color for now that is exposed for styling later if the need arises.
            ForeColor = Color.FromArgb(65, 105, 225);
        }

        public void SizeToText()
        {
            // A Bitmap cannot be created with zero width, so the width is raised to 1 before
            // measuring; the measured width is then truncated to whole pixels.
            if (Width <= 0)
            {
                Width = 1;
            }
                    
            using (Image image = new Bitmap(Width, Height))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    SizeF size = graphics.MeasureString(Text, Font);
                    Width = (int)size.Width;
                }
            }
            Anchor = AnchorStyles.Left;
        }
    }
}
