// Stand-in for Microsoft.Office.Core command bars: the menu bar of a window, its controls (buttons
// and popups) and their properties, kept as plain objects that the host draws; OnUpdate tells the
// host that something changed, Execute clicks a control.
using System;
using System.Collections;
using System.Collections.Generic;
using stdole;

namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlButton = 1,
        msoControlPopup = 10
    }

    public enum MsoButtonStyle
    {
        msoButtonAutomatic = 0,
        msoButtonIconAndCaption = 3
    }

    public enum MsoButtonState
    {
        msobstUp = 0,
        msobstDown = -1
    }

    public delegate void _CommandBarsEvents_OnUpdateEventHandler();

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>
    /// The command bars of one window; OnUpdate is raised after any control on them was added or
    /// changed.
    /// </summary>
    public class CommandBars
    {
        public CommandBars()
        {
            ActiveMenuBar = new CommandBar(this, "Menu Bar");
        }

        public event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;

        public CommandBar ActiveMenuBar { get; private set; }

        internal void RaiseOnUpdate()
        {
            OnUpdate?.Invoke();
        }
    }

    public class CommandBar
    {
        internal CommandBar(CommandBars owner, string name)
        {
            Name = name;
            Controls = new CommandBarControls(owner);
        }

        public string Name { get; private set; }

        public CommandBarControls Controls { get; private set; }
    }

    /// <summary>
    /// Controls in display order; indexes are 1-based as in Office.
    /// </summary>
    public class CommandBarControls : IEnumerable
    {
        private readonly CommandBars _owner;
        private readonly List<CommandBarControl> _controls = new List<CommandBarControl>();

        internal CommandBarControls(CommandBars owner)
        {
            _owner = owner;
        }

        public int Count => _controls.Count;

        public CommandBarControl this[object Index] => _controls[Convert.ToInt32(Index) - 1];

        /// <summary>
        /// Adds a button or a popup before the control at index Before (1-based), or at the end
        /// when Before is missing.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control;
            switch ((MsoControlType)Type)
            {
                case MsoControlType.msoControlButton:
                    control = new CommandBarButton(_owner);
                    break;
                case MsoControlType.msoControlPopup:
                    control = new CommandBarPopup(_owner);
                    break;
                default:
                    throw new ArgumentException("Control type not supported: " + Type, nameof(Type));
            }

            int index = Before is int before && before >= 1 && before <= _controls.Count ? before - 1 : _controls.Count;
            _controls.Insert(index, control);
            _owner.RaiseOnUpdate();
            return control;
        }

        public IEnumerator GetEnumerator() => _controls.GetEnumerator();
    }

    public abstract class CommandBarControl
    {
        private string _caption = string.Empty;
        private bool _beginGroup;
        private bool _visible = true;
        private bool _enabled = true;

        internal CommandBarControl(CommandBars owner)
        {
            Owner = owner;
        }

        internal CommandBars Owner { get; }

        public string Caption { get => _caption; set { _caption = value; Owner.RaiseOnUpdate(); } }

        public string Tag { get; set; }

        public bool BeginGroup { get => _beginGroup; set { _beginGroup = value; Owner.RaiseOnUpdate(); } }

        public bool Visible { get => _visible; set { _visible = value; Owner.RaiseOnUpdate(); } }

        public bool Enabled { get => _enabled; set { _enabled = value; Owner.RaiseOnUpdate(); } }

        /// <summary>
        /// Runs the control as a click on it does.
        /// </summary>
        public virtual void Execute()
        {
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        private MsoButtonState _state;

        internal CommandBarButton(CommandBars owner) : base(owner)
        {
        }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public MsoButtonStyle Style { get; set; }

        public MsoButtonState State { get => _state; set { _state = value; Owner.RaiseOnUpdate(); } }

        public IPictureDisp Picture { get; set; }

        public IPictureDisp Mask { get; set; }

        public override void Execute()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        internal CommandBarPopup(CommandBars owner) : base(owner)
        {
            Controls = new CommandBarControls(owner);
        }

        public CommandBarControls Controls { get; private set; }
    }
}
