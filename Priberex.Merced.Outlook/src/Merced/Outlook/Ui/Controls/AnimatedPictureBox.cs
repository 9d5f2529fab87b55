/*
 * Picture box that cycles through a list of images on a Windows Forms timer. SetImages stores the
 * list and interval, shows the first image and starts a timer only when there are at least two
 * images. Each tick advances to the next image, wrapping back to the first. The timer is discarded
 * on every SetImages call, recreated when needed and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Priberex.Merced.Outlook.Utilities;
using Timer = System.Windows.Forms.Timer;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class AnimatedPictureBox : PictureBoxEx
    {
        #region Constucrors and Destructors
        public AnimatedPictureBox()
        {
        }
        #endregion
        #region Public Interface
        public void SetImages(List<Image> images)
        {
            SetImages(images, DefaultAnimationFrequency);
        }
        public void SetImages(List<Image> images, int frequency)
        {
            // The list is kept by reference, so later changes the caller makes to it show up in
            // the animation.
            _images = images;
            // Used as the timer interval in milliseconds; the default of 100 gives ten frames a
            // second.
            _animationFrequency = frequency;
            Reset();
        }
        #endregion
        #region Private Interface
        private void Reset()
        {
            ResetCurrentImage();
            ResetTimer();
        }
        private void ResetCurrentImage()
        {
            if (_images != null && _images.Count > 0)
            {
                _currentImageIndex = 0;
                Image = _images[_currentImageIndex];
            }
            else
            {
                Image = null;
            }
        }
        private void ResetTimer()
        {
            // The old timer is unhooked and released first, so repeated SetImages calls never
            // leave two timers ticking.
            DisposeTimer();

            if (_images != null && _images.Count > 1)
            {
                _animationTimer = new Timer();
                _animationTimer.Interval = _animationFrequency;
                _animationTimer.Tick += OnAnimationTimerTick;
                _animationTimer.Start();
            }
        }
        private void OnAnimationTimerTick(object sender, EventArgs e)
        {
            GenericUtilities.EventHandler(new Action(OnNextImage))();
        }
        private void OnNextImage()
        {
            if (_images != null && _images.Count > 1)
            {
                // Wraps around: with three images, index 2 becomes (2 + 1) % 3 = 0.
                _currentImageIndex = (_currentImageIndex + 1) % _images.Count;
                Image = _images[_currentImageIndex];
            }
        }
        private void DisposeTimer()
        {
            if (_animationTimer != null)
            {
                // Detaching Tick before disposing keeps the timer from calling back into this
                // control.
                _animationTimer.Tick -= OnAnimationTimerTick;
                _animationTimer.Dispose();
                _animationTimer = null;
            }
        }
        #endregion
        #region Finalizers
        /// <summary>
        /// The animation timer is released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeTimer();
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }
        #endregion
        #region Designer/Component code
        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion
        #region Fields
        private IContainer components;
        private List<Image> _images  = new List<Image>();
        private Timer _animationTimer;
        private int _animationFrequency = DefaultAnimationFrequency;
        /// <summary>
        /// Stays -1 until a non-empty list is shown.
        /// </summary>
        private int _currentImageIndex = -1;
        private const int DefaultAnimationFrequency = 100;
        #endregion
    }
}
