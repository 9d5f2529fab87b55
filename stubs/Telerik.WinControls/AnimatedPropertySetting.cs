// Stand-in for Telerik.WinControls AnimatedPropertySetting and RadEasingType: sets a property of an
// element from StartValue to EndValue in NumFrames steps, one every Interval milliseconds, eased.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum RadEasingType
    {
        Linear,
        OutCubic
    }

    public class AnimatedPropertySetting
    {
        public RadProperty Property { get; set; }

        public object StartValue { get; set; }

        public object EndValue { get; set; }

        public int NumFrames { get; set; }

        public int Interval { get; set; }

        public RadEasingType ApplyEasingType { get; set; }

        public RadEasingType UnapplyEasingType { get; set; }

        /// <summary>Runs the animation on the element; the last frame sets EndValue.</summary>
        public void ApplyValue(RadElement element)
        {
            int frame = 0;
            // Only Rectangle values can be animated in this stub, and any other value fails this
            // cast, while Telerik animates many property types, such as sizes, colors and numbers.
            Rectangle start = (Rectangle)StartValue, end = (Rectangle)EndValue;
            Timer timer = new Timer { Interval = Math.Max(1, Interval) };
            timer.Tick += (sender, e) =>
            {
                frame++;
                if (frame >= NumFrames)
                {
                    timer.Dispose();
                    Property.SetValue(element, end);
                    return;
                }

                double t = (double)frame / NumFrames;
                if (ApplyEasingType == RadEasingType.OutCubic)
                {
                    t = 1 - Math.Pow(1 - t, 3);
                }

                Property.SetValue(element, Step(start, end, t));
            };
            Property.SetValue(element, start);
            timer.Start();
        }

        internal static Rectangle Step(Rectangle from, Rectangle to, double t)
        {
            return new Rectangle(Step(from.X, to.X, t), Step(from.Y, to.Y, t), Step(from.Width, to.Width, t), Step(from.Height, to.Height, t));
        }

        private static int Step(int from, int to, double t)
        {
            return from + (int)Math.Round((to - from) * t);
        }
    }
}
