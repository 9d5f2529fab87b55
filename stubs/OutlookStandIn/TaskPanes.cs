// Part of the program that plays Outlook: the custom task pane factory handed to the add-in
// (ICTPFactory) and its panes, docked on the right of the explorer or inspector window. A pane's
// control is created from its ProgId; a pane starts hidden; closing it raises VisibleStateChange.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    /// <summary>
    /// A window that shows task panes: the explorer window and the inspector windows.
    /// </summary>
    public interface ITaskPaneWindow
    {
        Control TaskPaneArea { get; }
    }

    public class TaskPaneFactory : ICTPFactory
    {
        private readonly ApplicationClass _application;

        public TaskPaneFactory(ApplicationClass application)
        {
            _application = application;
        }

        /// <summary>
        /// The window drawn for each explorer and inspector.
        /// </summary>
        public Dictionary<object, ITaskPaneWindow> Windows { get; } = new Dictionary<object, ITaskPaneWindow>();

        public CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow)
        {
            var window = Windows[CTPParentWindow ?? _application.ActiveExplorer()];
            var control = (Control)ComClassFinder.Create(CTPAxID, Path.GetDirectoryName(typeof(TaskPaneFactory).Assembly.Location));
            return new TaskPane(CTPTitle, CTPParentWindow ?? _application.ActiveExplorer(), control, window.TaskPaneArea);
        }
    }

    public class TaskPane : Panel, CustomTaskPane
    {
        private readonly Control _area;
        private readonly Splitter _splitter = new Splitter { Dock = DockStyle.Right };
        private bool _visible;

        public TaskPane(string title, object window, Control control, Control area)
        {
            Title = title;
            Window = window;
            ContentControl = control;
            _area = area;
            Dock = DockStyle.Right;
            Width = 320;

            var header = new Panel { Dock = DockStyle.Top, Height = 22, BackColor = SystemColors.ActiveCaption };
            var close = new Button { Text = "×", Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat };
            close.Click += (sender, e) => Visible = false;
            header.Controls.Add(new Label { Text = title, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            header.Controls.Add(close);
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            Controls.Add(header);
            base.Visible = _splitter.Visible = false;
            // Docking goes from the last control added inward, so the pane lies at the edge and
            // its splitter beside it.
            area.Controls.Add(_splitter);
            area.Controls.Add(this);
        }

        public event _CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;

        public string Title { get; private set; }

        public object Window { get; private set; }

        public object ContentControl { get; private set; }

        public new bool Visible
        {
            get => _visible;
            set
            {
                if (value == _visible)
                    return;
                _visible = base.Visible = _splitter.Visible = value;
                VisibleStateChange?.Invoke(this);
            }
        }

        public void Delete()
        {
            _area.Controls.Remove(_splitter);
            _area.Controls.Remove(this);
            _splitter.Dispose();
            Dispose();
        }
    }
}
