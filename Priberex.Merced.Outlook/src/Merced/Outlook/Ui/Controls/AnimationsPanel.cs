/*
 * Hosts an animatable user control that fills the panel, and slides the panel from its current
 * bounds to a target rectangle in timer-driven frames. Animate records the start and end bounds
 * and resets the frame counter. Each timer tick interpolates linearly between them. The final tick
 * snaps to the exact target, clears the animatable's Animating flag and raises AnimationFinished.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    /// <summary>
    /// Holds an animatable panel, filling it, and moves and resizes itself to a new place in
    /// steps, so the panel slides there.
    /// </summary>
    public class AnimationsPanel : RadPanel
    {
        private readonly IAnimatable _animatable;
        private readonly Timer _timer = new Timer();
        private Rectangle _startBounds;
        private Rectangle _endBounds;
        private int _frame;
        private int _frames;

        public event EventHandler AnimationFinished;

        public AnimationsPanel(IAnimatable animatable)
        {
            _animatable = animatable;
            UserControl control = animatable.AsUserControl;
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            animatable.SetAnimator(this);

            // The interval is kept at 1 ms or more because a Windows Forms timer rejects zero; the
            // frame count below is clamped the same way so the tick never divides by zero.
            _timer.Interval = Math.Max(1, StyleManager.GetAnimationValue("NotificationInterval"));
            _timer.Tick += GenericUtilities.EventHandler<object, EventArgs>(OnAnimationTimer).Invoke;
        }

        public void Animate(Point location, Size size)
        {
            // Stopping first lets a new call restart from wherever an unfinished animation left
            // the bounds.
            _timer.Stop();
            _startBounds = Bounds;
            _endBounds = new Rectangle(location, size);
            _frame = 0;
            _frames = Math.Max(1, StyleManager.GetAnimationValue("ViewSwitchFrames"));
            _animatable.Animating = true;
            _timer.Start();
        }

        private void OnAnimationTimer(object sender, EventArgs e)
        {
            _frame++;
            if (_frame >= _frames)
            {
                _timer.Stop();
                Bounds = _endBounds;
                _animatable.Animating = false;
                if (AnimationFinished != null)
                {
                    AnimationFinished(this, EventArgs.Empty);
                }
                return;
            }

            // Example with 4 frames: ticks 1 to 3 place the panel at 25%, 50% and 75% of the way,
            // each coordinate rounded, and tick 4 sets the end bounds directly.
            double t = (double)_frame / _frames;
            Bounds = new Rectangle(Step(_startBounds.X, _endBounds.X, t), Step(_startBounds.Y, _endBounds.Y, t),
                Step(_startBounds.Width, _endBounds.Width, t), Step(_startBounds.Height, _endBounds.Height, t));
        }

        private static int Step(int from, int to, double t)
        {
            return from + (int)Math.Round((to - from) * t);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
