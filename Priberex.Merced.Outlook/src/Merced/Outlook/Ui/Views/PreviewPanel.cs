/*
 * A view panel that can shrink to MinimizedSize, where only panels with IncludeInMinimizedView set
 * stay visible, or grow to MaximizedSize. Setting Minimizable, Minimized, AdaptableSize or either
 * size calls UpdateControl. UpdateControl reapplies panel visibility, sets Size and then calls
 * UpdateLayout. CalculateDesiredSize also offers a height fitted to the layout engine's ideal
 * height when AdaptableSize is on and the view is loaded. SaveState and LoadState keep the
 * minimized flag through the context's state manager.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using System.Drawing;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class PreviewPanel : ViewPanel
    {
		private const string MinimizedStateKey = "Minimized";
		private const bool MinimizedStateDefault = false;
		/// <summary>
		/// Pixels kept free below the primary monitor height when an adaptable height is capped; a
		/// 1080-pixel monitor caps the height at 988.
		/// </summary>
		private const int ViewVerticalMargin = 92;

    	private bool _minimized;
        private bool _minimizable;
        private bool _adaptableSize;
        private Size _minimizedSize;
        private Size _maximizedSize;
        private bool _enableTextHighlighting = true;
        private string _textToHighlight;

        public PreviewPanel()
        {
            SubscribeToEvents();
        }

        public bool Minimized
        {
            get { return _minimized; }
            set 
            {
                // Writes are dropped while Minimizable is false, so Minimizable must be set first
                // for a new value to take effect.
                if (Minimizable)
                {
                    _minimized = value;
                    UpdateControl();
                }
            }
        }

        public bool Minimizable
        {
            get { return _minimizable; }
            set
            {
                _minimizable = value;
                UpdateControl();
            }
        }

        public bool AdaptableSize
        {
            get { return _adaptableSize; }
            set
            {
                _adaptableSize = value;
                UpdateControl();
            }
        }

        public Size MinimizedSize
        {
            get { return _minimizedSize; }
            set 
            {
                _minimizedSize = value;
                UpdateControl();
            }
        }

        public Size MaximizedSize
        {
            get { return _maximizedSize; }
            set 
            {
                _maximizedSize = value;
                UpdateControl();
            }
        }

        public bool EnableTextHighlighting
        {
            get { return _enableTextHighlighting; }
            set 
            {
                _enableTextHighlighting = value;
            }
        }

        public string TextToHighlight
        {
            get { return _textToHighlight; }
            set
            {
                // The text is stored even while highlighting is off, and turning
                // EnableTextHighlighting on later does not reapply it; UpdateHighlightedText only
                // runs here.
                _textToHighlight = value;
                if (EnableTextHighlighting)
                {
                    UpdateHighlightedText();
                }
            }
        }

        /// <summary>
        /// Empty hook; derived types can override it to apply TextToHighlight.
        /// </summary>
        protected virtual void UpdateHighlightedText()
        {
            
        }

        private bool IsViewLoaded()
        {
            return LoadingState == ViewLoadingState.Loaded;
        }

        /// <summary>
        /// Minimized wins. Otherwise, with AdaptableSize on and the view loaded, the width comes
        /// from MaximizedSize and the height is the engine's ideal height capped by the screen: an
        /// ideal of 1200 on a 1080-pixel monitor compares 1200 with 988 and gives 988. Every other
        /// case returns MaximizedSize.
        /// </summary>
        public Size CalculateDesiredSize()
        {
            var size = MaximizedSize;
            if (Minimized)
            {
                size = MinimizedSize;
            }
            else if (AdaptableSize && IsViewLoaded())
            {
                var idealHeight = ViewLayoutEngine.CalculateIdealHeight();

                int maxHeight, height;
                var screenSize = SystemInformation.PrimaryMonitorSize;
                maxHeight = (screenSize.Height - ViewVerticalMargin);

                height = Math.Min(idealHeight, maxHeight);
                size = new Size(MaximizedSize.Width, height);
            }
            else
            {
                size = MaximizedSize;
            }

            return size;
        }

        /// <summary>
        /// Used by UpdateControl; unlike CalculateDesiredSize it ignores AdaptableSize, so
        /// UpdateControl only applies MinimizedSize or MaximizedSize.
        /// </summary>
        private Size CalculateSize()
        {
            Size size;
            if (Minimized)
            {
                size = MinimizedSize;
            }
            else
            {
                size = MaximizedSize;
            }
            
            return size;
        }

        public override void SaveState()
        {
            base.SaveState();

            // The key uses the runtime type name, so this class stores under
            // "PreviewPanel.Minimized" while a derived type stores under its own name.
            var name = GetStateKeyPrefix() + "." + MinimizedStateKey;
            Context.StateManager.SetPropertyValue(name, Minimized);
        }

        public override void LoadState()
        {
            base.LoadState();

			// Skipped when not Minimizable, since the Minimized setter would drop the value
			// anyway; MinimizedStateDefault is passed as the fallback.
			if (Minimizable)
			{
				var name = GetStateKeyPrefix() + "." + MinimizedStateKey;
				var minimized = Context.StateManager.GetPropertyValueAsBool(name, MinimizedStateDefault);
				Minimized = minimized;
			}
        }

        private void SubscribeToEvents()
        {
            SizeChanged += GenericUtilities.EventHandler<object, EventArgs>(PreviewPanel_SizeChanged).Invoke;
        }

        private void PreviewPanel_SizeChanged(object sender, EventArgs e)
        {
            
        }

        private string GetStateKeyPrefix()
        {
            var typeName = GetType().Name;
            var key = typeName;
            return key;
        }

        protected void UpdateControl()
        {
            // Show/Hide the controls based on minimized state
            foreach (var panel in Panels)
            {
                // The expanded view shows every panel; the minimized view shows only panels
                // flagged IncludeInMinimizedView.
                var shouldShow = !Minimized || panel.IncludeInMinimizedView;
                panel.Visible = shouldShow;
            }

            // Size is applied before UpdateLayout so that the layout runs against the new
            // dimensions.
            Size = CalculateSize();

            UpdateLayout();
        }
    }
}
