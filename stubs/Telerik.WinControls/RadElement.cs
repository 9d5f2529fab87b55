// Stand-in for Telerik.WinControls RadElement, VisualElement, RadItem and RadProperty: an element is
// the part of a Windows Forms control that animations move; its Bounds are the control's bounds.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    /// <summary>A property of an element that an animation can set.</summary>
    public class RadProperty
    {
        internal RadProperty(Action<RadElement, object> setValue)
        {
            SetValue = setValue;
        }

        internal Action<RadElement, object> SetValue { get; private set; }
    }

    public class RadElement
    {
        internal RadElement(Control control)
        {
            Control = control;
        }

        internal Control Control { get; private set; }

        public Rectangle Bounds
        {
            get { return Control.Bounds; }
            set { Control.Bounds = value; }
        }
    }

    public class VisualElement : RadElement
    {
        public static readonly RadProperty BoundsProperty = new RadProperty((element, value) => element.Bounds = (Rectangle)value);

        internal VisualElement(Control control)
            : base(control)
        {
        }
    }

    public class RadItem : VisualElement, IDisposable
    {
        internal RadItem(Control control)
            : base(control)
        {
        }

        public void Dispose()
        {
            Control.Dispose();
        }
    }
}
