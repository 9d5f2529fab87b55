/*
 * Shows the items of a Cloud as child controls in a flow layout panel that wraps them into lines,
 * keyed by CloudItemId so an item gets at most one control. Initialize attaches to the cloud's
 * added, activated and deactivated events and rebuilds the controls. Those events then add
 * controls or toggle their active state, while clicks are handed to the CloudController. The
 * height methods measure the wrapped lines, limited by MaxLines and rounded to whole lines, for
 * the DataPanel sizing. Disposal detaches the cloud events and drops the stored handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

using Control = System.Windows.Forms.Control;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud {
    public partial class CloudControl : DataPanel, ICloudView {
        /// <summary>
        /// Margin on every side of each item control; MaxWidth subtracts it twice so an item fits
        /// within the panel width.
        /// </summary>
        private static readonly int ItemMargins = 3;
        private static readonly int MinLineHeight = 32;

        /// <summary>
        /// One control per CloudItemId: AddControl skips ids already present, and the activation
        /// handlers ignore ids that have no entry.
        /// </summary>
        private readonly Dictionary<string, CloudItemControl> _controls = new Dictionary<string, CloudItemControl>();

        private bool _readOnly;

        /// <summary>
        /// Handlers are built once and kept, so the same delegate instances attached to the cloud,
        /// to the image controls and to Disposed can later be removed with -=.
        /// </summary>
        private EventHandler _disposedHandler;
        private ItemAddedHandler _itemAddedHandler;
        private ItemActivatedHandler _itemActivatedHandler;
        private ItemDeactivatedHandler _itemDeactivatedHandler;
        private CloudItemImageControl.ImageRetrievedHandler _imageRetrievedHandler;

        public CloudControl()
        {
            InitializeComponent();
            // Must run before Disposed is subscribed below. Until then _disposedHandler is null,
            // and adding a null handler would leave OnDisposed unsubscribed.
            InitializeEventHandlers();

            // Replaces the designer padding with the border widths from DataPanel, which the
            // height calculations also add.
            Padding = new Padding {
                Top = TopBorders,
                Bottom = BottomBorders,
                Left = LeftBorders,
                Right = RightBorders
            };

            Disposed += _disposedHandler;
        }

        private void InitializeEventHandlers() {
            _disposedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnDisposed));
            _itemAddedHandler = new ItemAddedHandler(GenericUtilities.EventHandler<ICloudItem>(OnItemAdded));
            _itemActivatedHandler = new ItemActivatedHandler(GenericUtilities.EventHandler<ICloudItem>(OnItemActivated));
            _itemDeactivatedHandler = new ItemDeactivatedHandler(GenericUtilities.EventHandler<ICloudItem>(OnItemDeactivated));
            _imageRetrievedHandler = new CloudItemImageControl.ImageRetrievedHandler(GenericUtilities.EventHandler<CloudItemImageControl>(OnCloudControlImageRetrieved));
        }

        public override void ApplyStyle() {
            base.ApplyStyle();
            flowLayoutPanel.BackColor = StyleManager.GetColor(StyleName, "BackColor", flowLayoutPanel.BackColor);
        }

        /// <summary>
        /// Disposes every item control before clearing the map and the panel, because clearing a
        /// WinForms controls collection removes controls without disposing them.
        /// </summary>
        public override void ClearControl() {
            base.ClearControl();

            foreach (CloudItemControl control in _controls.Values) {
                control.Dispose();
            }
            _controls.Clear();
            flowLayoutPanel.Controls.Clear();
        }

        public override int CalculateMinimumHeight() {
            return LineHeight + TopBorders + BottomBorders;
        }

        /// <summary>
        /// Sums the heights of the wrapped lines, up to MaxLines of them. A new line starts
        /// whenever a control's Y differs from the current row's. Each finished line adds its
        /// tallest control plus the first control's vertical margin. Example: MaxLines 2, margins
        /// of 3, rows holding heights 20 and 24, then 26, then 22: row one adds 24+6, row two adds
        /// 26+6 after the loop, and the third row breaks the loop, giving 62. The sum is capped at
        /// the panel height, and borders are added only to a non-zero result.
        /// </summary>
        public override int CalculateMaximumHeight() {
            int result = 0;

            if (flowLayoutPanel.HasChildren && MaxLines != 0) {
                Control first = flowLayoutPanel.Controls[0];

                int lines = 1;
                int rows = first.Location.Y;
                int height = first.Height;
                var margin = first.Margin;

                foreach (Control control in flowLayoutPanel.Controls) {
                    if (control.Location.Y != rows) {
                        ++lines;

                        if (lines > MaxLines) {
                            break;
                        }

                        result += height + margin.Vertical;
                        rows = control.Location.Y;
                        height = control.Size.Height;
                    }

                    if (control.Size.Height > height) {
                        height = control.Size.Height;
                    }
                }

                result += height + margin.Vertical;
            }

            int actual = Math.Min(flowLayoutPanel.Height, result);
            if (actual != 0) {
                actual += TopBorders + BottomBorders;
            }

            return actual;
        }

        /// <summary>
        /// When the content is taller than suggested, the space inside the borders is rounded down
        /// to whole lines by integer division. Example: suggestion 100, borders totalling 6 and
        /// LineHeight 38 give (94/38)*38 = 76, plus 6, which makes 82.
        /// </summary>
        public override int CalculateHeight(int suggestedHeight) {
            int maximumHeight = CalculateMaximumHeight();

            if (maximumHeight > suggestedHeight) {
                maximumHeight = ((suggestedHeight - TopBorders - BottomBorders)/LineHeight)*LineHeight;
                maximumHeight += TopBorders + BottomBorders;
            }
            return maximumHeight;
        }

        /// <summary>
        /// Throws on null. Detaching from the previous cloud first stops its events from still
        /// reaching this control; Display then rebuilds all controls from the new cloud's items.
        /// </summary>
        public void Initialize(Cloud cloud) {
            if (cloud == null) {
                throw new ArgumentNullException("cloud");
            }

            if (Cloud != null) {
                UnsubscribeFromCloudEvents();
            }

            Cloud = cloud;

            SubscribeToCloudEvents();
            Display(Cloud.Items);
        }

        private void SubscribeToCloudEvents() {
            Cloud.ItemAdded += _itemAddedHandler;
            Cloud.ItemActivated += _itemActivatedHandler;
            Cloud.ItemDeactivated += _itemDeactivatedHandler;
        }

        /// <summary>
        /// Removes itself from Disposed, so it runs once, then detaches from the cloud if one was
        /// set and drops the stored handlers.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e) {
            Disposed -= _disposedHandler;

            if (Cloud != null) {
                UnsubscribeFromCloudEvents();
            }
            UninitializeEventHandlers();
        }

        private void UninitializeEventHandlers() {
            _disposedHandler = null;
            _itemAddedHandler = null;
            _itemActivatedHandler = null;
            _itemDeactivatedHandler = null;
            _imageRetrievedHandler = null;
        }

        private void OnItemAdded(ICloudItem item) {
            AddControl(item);
        }

        private void OnItemActivated(ICloudItem item) {
            if (_controls.ContainsKey(item.CloudItemId)) {
                _controls[item.CloudItemId].Activate(true);
            }
        }

        private void OnItemDeactivated(ICloudItem item) {
            if (_controls.ContainsKey(item.CloudItemId)) {
                _controls[item.CloudItemId].Activate(false);
            }
        }

        /// <summary>
        /// Raises CloudItemSizedChanged, when it has listeners, each time an image control reports
        /// that its image was retrieved.
        /// </summary>
        private void OnCloudControlImageRetrieved(CloudItemImageControl item) {
            if (CloudItemSizedChanged != null) {
                CloudItemSizedChanged();
            }
        }

        private void UnsubscribeFromCloudEvents() {
            Cloud.ItemAdded -= _itemAddedHandler;
            Cloud.ItemActivated -= _itemActivatedHandler;
            Cloud.ItemDeactivated -= _itemDeactivatedHandler;

            foreach (ICloudItem item in Cloud.Items) {
                CloudItemImageControl control = item as CloudItemImageControl;
                if (control != null) {
                    control.ImageRetrieved -= _imageRetrievedHandler;
                }
            }
        }

        /// <summary>
        /// Rebuilds from scratch by disposing and removing the existing controls first; AddControl
        /// collapses duplicate ids in the sequence.
        /// </summary>
        private void Display(IEnumerable<ICloudItem> items) {
            foreach (CloudItemControl control in _controls.Values) {
                control.Dispose();
            }
            _controls.Clear();
            flowLayoutPanel.Controls.Clear();

            foreach (ICloudItem item in items) {
                AddControl(item);
            }
        }

        private void AddControl(ICloudItem item) {
            if (!_controls.ContainsKey(item.CloudItemId)) {
                CloudItemControl control = null;

                // The control class follows the item's Type; ItemType.Unknown and any value not
                // listed get an UnknownItemControl.
                switch (item.Type) {
                    case ItemType.Organization:
                        control = new OrganizationItemControl(item);
                        break;

                    case ItemType.Person:
                        control = new PersonItemControl(item);
                        break;

                    case ItemType.Topic:
                        control = new TopicItemControl(item);
                        break;

                    case ItemType.Unknown:
                    default:
                        control = new UnknownItemControl(item);
                        break;
                }

                CloudItemImageControl imageControl = control as CloudItemImageControl;
                if (imageControl != null) {
                    imageControl.ImageRetrieved += _imageRetrievedHandler;
                }

                control.Click += OnItemClick;
                control.AutoSize = true;
                control.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                control.Margin = new Padding(ItemMargins);
                // ReadOnly is copied only when a control is created, so changing it later leaves
                // the controls already shown unchanged.
                control.ReadOnly = ReadOnly;

                if (Context.OptionsManager.EnableDebugUi) {
                    control.ToolTip = GetDebugToolTip(item);
                }

                _controls.Add(item.CloudItemId, control);

                // Briefly parenting the control to this panel lets it take inherited settings such
                // as the font before its auto-sized width is compared with MaxWidth. Afterwards it
                // is parented only to the flow layout panel.
                Controls.Add(control);
                Controls.Remove(control);

                // An item wider than the panel gets a fixed width. Outside the debug UI its text
                // is ellipsized and the full text moves to the tooltip; in the debug UI the debug
                // tooltip is kept.
                if (control.Width > MaxWidth) {
                    control.AutoSize = false;
                    control.Width = MaxWidth;

                    if (!Context.OptionsManager.EnableDebugUi) {
                        control.AutoEllipsis = true;
                        control.ToolTip = item.Text;
                    }
                }

                flowLayoutPanel.Controls.Add(control);
            }
        }

        /// <summary>
        /// Formats as "text : type : weight". The weight is -1 when there is no model item or no
        /// entity weight property, and the type is ItemType.Unknown when there is no model item.
        /// </summary>
        private string GetDebugToolTip(ICloudItem item) {
            return String.Format("{0} : {1} : {2}", item.Text, GetItemType(item), GetWeight(item));
        }

        /// <summary>
        /// The item is a CloudItem around a model item or, as the search pad gives them, the model
        /// item itself.
        /// </summary>
        private static Model.Item GetModelItem(ICloudItem item) {
            return item is CloudItem ? ((CloudItem)item).Item : item as Model.Item;
        }

        private object GetItemType(ICloudItem item) {
            Model.Item modelItem = GetModelItem(item);

            if (modelItem == null) {
                return ItemType.Unknown;
            }
            return modelItem.Node.Kind;
        }

        private object GetWeight(ICloudItem item) {
            double weight = -1;
            Model.Item modelItem = GetModelItem(item);
            if (modelItem != null && modelItem.Node.Has<IEntityWeightProperty>()) {
                var entityWeighProp = modelItem.Node.Get<IEntityWeightProperty>();
                weight = entityWeighProp.EmailMessageEntityWeight;
            }
            return weight;
        }

        private int MaxWidth {
            get { return flowLayoutPanel.Width - ItemMargins*2; }
        }

        /// <summary>
        /// A click goes to the controller rather than activating the control directly. The sender
        /// is cast to ICloudItem, which gives null for a sender that doesn't implement it.
        /// </summary>
        private void OnItemClick(object sender, EventArgs e) {
            GenericUtilities.EventHandler<object, EventArgs>(OnItemClickImpl)(sender, e);
        }

        private void OnItemClickImpl(object sender, EventArgs e) {
            CloudController.OnItemActivated(sender as ICloudItem);
        }

        /// <summary>
        /// Highlights the controls whose id appears in items and clears the highlight on every
        /// other control; ids that have no control are ignored.
        /// </summary>
        public void Highlight(IEnumerable<ICloudItem> items) {
            var hs = new HashSet<string>();

            foreach (ICloudItem item in items) {
                hs.Add(item.CloudItemId);
            }

            foreach (CloudItemControl control in _controls.Values) {
                bool highlight = hs.Contains(control.CloudItemId);
                control.Highlight(highlight);
            }
        }

        public void Suggest(IEnumerable<ICloudItem> items) {

        }

        public bool ReadOnly {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// While MaxLines is 0, its value until set, CalculateMaximumHeight returns 0.
        /// </summary>
        public int MaxLines { get; set; }

        public ICloudController CloudController { get; set; }

        public delegate void CloudItemSizeChangedHandler();

        public event CloudItemSizeChangedHandler CloudItemSizedChanged;

        private Cloud Cloud { get; set; }

        /// <summary>
        /// Height of the tallest control plus its vertical margin, never below MinLineHeight.
        /// Example: controls 20 and 28 high with margins of 3 give 34; an empty panel gives 32.
        /// </summary>
        public int LineHeight {
            get {
                int lineHeight = MinLineHeight;

                foreach (CloudItemControl control in flowLayoutPanel.Controls) {
                    if (control.Height + control.Margin.Vertical > lineHeight) {
                        lineHeight = control.Height + control.Margin.Vertical;
                    }
                }

                return lineHeight;
            }
        }
    }
}
