/*
 * An abstract Windows Forms button that displays a wrapped cloud item, exposes its id and type,
 * and shows its state through a style name. The style is chosen from three flags: read-only wins
 * over everything, highlighting wins over activation, and otherwise activation picks on or off.
 * The preferred size is measured from the item text once and then reused, and clicks are ignored
 * while the control is read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public abstract class CloudItemControl : ButtonEx, ICloudItem
    {
        protected const int MaxWidth = 100;
        protected const int MaxHeight = 100;

        private const string CloudItemOnStyle = "CloudItemOn";
        private const string CloudItemOffStyle = "CloudItemOff";
        private const string CloudItemHighlightedStyle = "CloudItemHighlighted";
        private const string CloudItemReadOnlyStyle = "CloudItemReadOnly";
        private const string CloudItemReadOnlyHighlightedStyle = "CloudItemReadOnlyHighlighted";

        protected ICloudItem _item;
        protected bool _activated;
        private Size _preferredSize;

        public bool ReadOnly { get; set; }

        public CloudItemControl(ICloudItem item) : this(item, true)
        { }

        /// <summary>
        /// ReadOnly is still false when this runs Update, so a new control always starts with the
        /// on or off style; a later ReadOnly change shows only after the next Activate or
        /// Highlight(false).
        /// </summary>
        public CloudItemControl(ICloudItem item, bool activated)
        {
            _item = item;
            _activated = activated;
            Update(activated);
        }

        /// <summary>
        /// Measured on the first call only and ignores proposedSize, so later text or font changes
        /// keep the old size. Example: text measuring 40.6 by 15.2 with padding totalling 8 across
        /// and 4 down gives 48 by 19, since the fractions are truncated.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (_preferredSize.IsEmpty)
            {
                using (Graphics g = CreateGraphics())
                {
                    SizeF size = g.MeasureString(_item.Text, Font);
                    Padding padding = StyleManager.GetPadding("CloudItem", "TextPadding");
                    int width = (int)size.Width + padding.Horizontal;
                    int height = (int)size.Height + padding.Vertical;
                    _preferredSize = new Size(width, height);
                }
            }

            return _preferredSize;
        }

        public virtual void Highlight(bool highlight)
        {
            if (highlight)
            {
                StyleName = ReadOnly ? CloudItemReadOnlyHighlightedStyle : CloudItemHighlightedStyle;
            }
            else
            {
                // Un-highlighting restores the style from the stored activation state rather than
                // from a passed value.
                Update(_activated);
            }
        }

        private void Update(bool activate)
        {
            if (ReadOnly)
            {
                StyleName = CloudItemReadOnlyStyle;
                return;
            }
            StyleName = activate ? CloudItemOnStyle : CloudItemOffStyle;
        }

        public virtual void Activate(bool activate)
        {
            _activated = activate;
            Update(activate);
        }

        protected override void OnClick(EventArgs e)
        {
            // Returning early skips the base click handling entirely.
            if (ReadOnly)
            {
                return;
            }

            base.OnClick(e);
        }

        protected ApplicationContext Context { get { return MercedAddIn.Context; } }

        public string CloudItemId { get { return _item.CloudItemId; } }

        public ItemType Type { get { return _item.Type; } }
    }
}
