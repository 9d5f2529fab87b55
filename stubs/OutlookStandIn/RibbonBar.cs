// Part of the program that plays Outlook: draws the add-in's ribbon controls from its customUI XML
// (tabs, groups, buttons, toggle buttons) and calls the callbacks the XML names on the add-in
// object by name, as Office does through IDispatch. It is the IRibbonUI handed to onLoad.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace OutlookStandIn
{
    public class RibbonBar : ToolStrip, IRibbonUI
    {
        private readonly AddInHost _host;
        private readonly Dictionary<string, KeyValuePair<XElement, ToolStripItem>> _controls = new Dictionary<string, KeyValuePair<XElement, ToolStripItem>>();
        private bool _loaded;

        public RibbonBar(AddInHost host, string customUi)
        {
            _host = host;
            GripStyle = ToolStripGripStyle.Hidden;
            if (string.IsNullOrEmpty(customUi))
                return;

            var root = XElement.Parse(customUi);
            // All tabs and their groups sit side by side on this one strip, whereas Office shows
            // one tab at a time.
            foreach (var tab in root.Descendants().Where(e => e.Name.LocalName == "tab"))
            {
                Items.Add(new ToolStripLabel(TabLabel(tab)) { Font = new Font(Font, FontStyle.Bold) });
                foreach (var group in tab.Elements().Where(e => e.Name.LocalName == "group"))
                {
                    Items.Add(new ToolStripSeparator());
                    Items.Add(new ToolStripLabel((string)group.Attribute("label") ?? string.Empty) { ForeColor = SystemColors.GrayText });
                    // Only button and toggleButton are drawn. Any other control the XML declares
                    // (menu, splitButton, checkBox, gallery and so on) is skipped, together with
                    // its callbacks, unlike in Office.
                    foreach (var control in group.Elements().Where(e => e.Name.LocalName == "button" || e.Name.LocalName == "toggleButton"))
                        AddControl(control);
                }
                Items.Add(new ToolStripSeparator());
            }

            string onLoad = (string)root.Attribute("onLoad");
            if (onLoad != null)
                Callback(onLoad, (IRibbonUI)this);
            // As in Office, controls invalidated during onLoad are asked once the ribbon shows.
            _loaded = true;
            foreach (var control in _controls.Values)
                Refresh(control.Key, control.Value);
        }

        public int ControlCount => _controls.Count;

        public void InvalidateControl(string ControlID)
        {
            KeyValuePair<XElement, ToolStripItem> control;
            if (_loaded && _controls.TryGetValue(ControlID, out control))
                Refresh(control.Key, control.Value);
        }

        private static string TabLabel(XElement tab)
        {
            string idMso = (string)tab.Attribute("idMso");
            return (string)tab.Attribute("label") ?? (idMso == "TabMail" ? "Home" : idMso ?? (string)tab.Attribute("id"));
        }

        private void AddControl(XElement element)
        {
            string id = (string)element.Attribute("id");
            bool isToggle = element.Name.LocalName == "toggleButton";
            var item = new ToolStripButton { ToolTipText = (string)element.Attribute("screentip") };
            var control = new RibbonControl(id);
            item.Click += (sender, e) =>
            {
                string onAction = (string)element.Attribute("onAction");
                if (isToggle)
                {
                    item.Checked = !item.Checked;
                    if (onAction != null)
                        Callback(onAction, control, item.Checked);
                }
                else if (onAction != null)
                {
                    Callback(onAction, control);
                }
            };
            _controls[id] = new KeyValuePair<XElement, ToolStripItem>(element, item);
            Items.Add(item);
        }

        /// <summary>
        /// Asks the add-in again for what the control's get… callbacks give.
        /// </summary>
        private void Refresh(XElement element, ToolStripItem item)
        {
            var control = new RibbonControl((string)element.Attribute("id"));
            // A control with neither label nor getLabel shows its id here, where Office would show
            // no text.
            item.Text = (string)Get(element, "label", control) ?? control.Id;
            item.Visible = Get(element, "visible", control) as bool? ?? true;
            item.Enabled = Get(element, "enabled", control) as bool? ?? true;
            if (element.Name.LocalName == "toggleButton")
                ((ToolStripButton)item).Checked = Get(element, "pressed", control) as bool? ?? false;
            // Only an image returned by a getImage callback is shown. A plain image attribute
            // gives a string, which becomes null here, and imageMso is never read, unlike in
            // Office.
            item.Image = Get(element, "image", control) as Image;
        }

        /// <summary>
        /// The value of attribute name, or of the callback its get… attribute names.
        /// </summary>
        private object Get(XElement element, string name, RibbonControl control)
        {
            string callback = (string)element.Attribute("get" + char.ToUpperInvariant(name[0]) + name.Substring(1));
            if (callback != null)
                return Callback(callback, control);
            string value = (string)element.Attribute(name);
            bool flag;
            return value != null && bool.TryParse(value, out flag) ? flag : (object)value;
        }

        private object Callback(string name, params object[] arguments)
        {
            object result = null;
            var method = _host.AddIn.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
                _host.Report(name, new MissingMethodException(_host.AddIn.GetType().FullName, name));
            else
                _host.Call(name, () => result = method.Invoke(_host.AddIn, arguments));
            return result;
        }

        private class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id)
            {
                Id = id;
            }

            public string Id { get; private set; }
        }
    }
}
