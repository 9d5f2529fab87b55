/*
 * Derives variant colors from a base color for drawing. Darker and brighter shift each RGB channel
 * by a fixed step, clamped to the 0–255 range. The disabled look converts to gray first and then
 * darkens that gray. Alpha is copied unchanged into every result.
 */
using System;
using System.Drawing;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class ColorUtilities
    {
        /// <summary>
        /// This is the step per channel. For example, R=10 darkens to 0 because of the Math.Max
        /// clamp, and R=250 brightens to 255.
        /// </summary>
        private const int ColorDelta = 16;

        public static Color CreateDarkerColor(this Color baseColor)
        {
            int alpha = baseColor.A;
            int R = Math.Max(0, baseColor.R - ColorDelta);
            int G = Math.Max(0, baseColor.G - ColorDelta);
            int B = Math.Max(0, baseColor.B - ColorDelta);
            return Color.FromArgb(alpha, R, G, B);
        }

        public static Color CreateBrighterColor(this Color baseColor)
        {
            int alpha = baseColor.A;
            int R = Math.Min(255, baseColor.R + ColorDelta);
            int G = Math.Min(255, baseColor.G + ColorDelta);
            int B = Math.Min(255, baseColor.B + ColorDelta);
            return Color.FromArgb(alpha, R, G, B);
        }

        public static Color CreateDisabledColor(this Color baseColor)
        {
            return CreateDarkerColor(CreateGrayscaleColor(baseColor));
        }

        public static Color CreateGrayscaleColor(Color baseColor)
        {
            int alpha = baseColor.A;

            int R = baseColor.R;
            int G = baseColor.G;
            int B = baseColor.B;

			// add sq of numbers and div by 3, then take sq rt
            long grayscale = (R * R) + (G * G) + (B * B);
            // This takes the root mean square of the channels. For (255, 0, 0) the sum is 65025,
            // integer division by 3 gives 21675, and the square root of about 147.2 truncates to
            // 147.
            int grayscaleValue = (int)Math.Sqrt(grayscale / 3);

            Color grayscaleColor = Color.FromArgb(alpha, grayscaleValue, grayscaleValue, grayscaleValue);
            return grayscaleColor;
        }
    }
}
