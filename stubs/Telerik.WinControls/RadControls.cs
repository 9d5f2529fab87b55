// Stand-in for Telerik.WinControls.UI RadPanel (with its PanelElement border settings), RadHostItem and RadRotator on plain Windows Forms:
// RadPanel is a Panel, RadHostItem hosts a control as an item, RadRotator shows one item at a time
// and slides the next one in.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadPanel : Panel
    {
        private RadElement _rootElement;

        /// <summary>The element of the whole panel.</summary>
        public RadElement RootElement
        {
            get { return _rootElement ?? (_rootElement = new VisualElement(this)); }
        }

        private RadPanelElement _panelElement;

        /// <summary>The panel's border settings; this stand-in draws no border of its own.</summary>
        public RadPanelElement PanelElement
        {
            get { return _panelElement ?? (_panelElement = new RadPanelElement(this)); }
        }
    }

    public class RadPanelElement : VisualElement
    {
        internal RadPanelElement(Control control)
            : base(control)
        {
            PanelBorder = new BorderPrimitive();
        }

        public Padding BorderThickness { get; set; }

        public BorderPrimitive PanelBorder { get; private set; }
    }

    public class BorderPrimitive
    {
        public float Width { get; set; }
    }

    public class RadHostItem : RadItem
    {
        public RadHostItem(Control hostedControl)
            : base(hostedControl)
        {
        }
    }

    /// <summary>The items of a rotator; an added item's control is placed in the rotator, hidden.</summary>
    public class RadItemCollection : Collection<RadItem>
    {
        private readonly RadRotator _owner;

        internal RadItemCollection(RadRotator owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, RadItem item)
        {
            base.InsertItem(index, item);
            item.Control.Visible = false;
            item.Bounds = _owner.ClientRectangle;
            item.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _owner.Controls.Add(item.Control);
        }

        protected override void RemoveItem(int index)
        {
            _owner.Controls.Remove(this[index].Control);
            _owner.ItemRemoved(index);
            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// Shows one item at a time. Next slides the following item in from LocationAnimation times the
    /// rotator's size (1,0 from the right, -1,0 from the left, 0,0 at once) over AnimationFrames
    /// frames while the shown one slides out, then hides the old one. Running advances every
    /// two seconds.
    /// </summary>
    public class RadRotator : Control, ISupportInitialize
    {
        private const int FrameInterval = 20;
        private readonly Timer _rotation = new Timer { Interval = 2000 };
        private readonly Timer _frames = new Timer { Interval = FrameInterval };
        private int _current = -1;
        private int _frame;
        private Action<double> _step;

        public RadRotator()
        {
            Items = new RadItemCollection(this);
            _rotation.Tick += (sender, e) => Next();
            _frames.Tick += OnFrame;
        }

        public RadItemCollection Items { get; private set; }

        public int AnimationFrames { get; set; }

        public SizeF LocationAnimation { get; set; }

        public bool Running
        {
            get { return _rotation.Enabled; }
            set { _rotation.Enabled = value; }
        }

        public void Next()
        {
            Settle();
            if (Items.Count == 0)
            {
                return;
            }

            RadItem previous = _current >= 0 ? Items[_current] : null;
            _current = (_current + 1) % Items.Count;
            RadItem next = Items[_current];
            next.Control.Visible = true;
            next.Control.BringToFront();
            _step = t =>
            {
                // The rotator's size at this frame: it may be resized while the slide runs.
                Rectangle shown = ClientRectangle;
                Size offset = new Size((int)(LocationAnimation.Width * shown.Width), (int)(LocationAnimation.Height * shown.Height));
                next.Bounds = AnimatedPropertySetting.Step(new Rectangle(shown.Location + offset, shown.Size), shown, t);
                if (previous != null && previous != next)
                {
                    previous.Bounds = AnimatedPropertySetting.Step(shown, new Rectangle(shown.Location - offset, shown.Size), t);
                    previous.Control.Visible = t < 1;
                }
            };

            if (LocationAnimation.IsEmpty || AnimationFrames <= 1)
            {
                Settle();
                return;
            }

            _frame = 0;
            _step(0);
            _frames.Start();
        }

        /// <summary>Stops rotating and ends a slide still running at its last frame.</summary>
        public void Stop()
        {
            Running = false;
            Settle();
        }

        private void OnFrame(object sender, EventArgs e)
        {
            if (++_frame >= AnimationFrames)
            {
                Settle();
            }
            else
            {
                _step((double)_frame / AnimationFrames);
            }
        }

        private void Settle()
        {
            _frames.Stop();
            if (_step != null)
            {
                Action<double> step = _step;
                _step = null;
                step(1);
            }
        }

        internal void ItemRemoved(int index)
        {
            if (index <= _current)
            {
                _current--;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _rotation.Dispose();
                _frames.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
