/*
 * Lists items narrowed by exchange direction (received, sent or both) on top of the filters that
 * ListItemsPanel already supplies. Direction and EnableFiltering hold the shared state, and each
 * setter refreshes the debug menu items through UpdateControls before calling UpdateListContent.
 * Direction reaches the list in two ways: GetCurrentFilters adds a query filter on the
 * ExchangedFlags bits, and PassFilter checks each item's flags directly. While filtering is
 * enabled, GetHeaderPrefix appends a direction suffix to the header. The direction menu is built
 * only once, in the constructor, and only when a context exists with the debug UI option switched
 * on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels {
    public class DirectionalListItemsPanel : ListItemsPanel {
        private IContainer components;
        private ToolStripSeparator menuSeparator;
        private ToolStripMenuItem menuButtonMixedDirection;
        private ToolStripMenuItem menuButtonInboundDirection;
        private ToolStripMenuItem menuButtonOutboundDirection;

        /// <summary>
        /// Set once the three direction menu items exist. UpdateMenuButtons does nothing until
        /// then, because the items stay null when the menu is not built.
        /// </summary>
        private bool _menuButtonsInitialized;
        private bool _enableFiltering;

        /// <summary>
        /// Mixed is the bitwise union of the other two values: 1 | 2 = 3.
        /// </summary>
        public enum ItemDirection {
            Inbound = 1,
            Outbound = 2,
            Mixed = Inbound | Outbound
        }
        private ItemDirection _itemDirection = ItemDirection.Mixed;

        private const string ShowAllItems = "Show all items (sent and received)";
        private const string ShowInboundItems = "Show received items";
        private const string ShowOutboundItems = "Show sent items";
        private const string AllItemsSuffix = "";
        private const string InbountItemsSuffix = " - Received";
        private const string OutboundItemsSuffix = " - Sent";

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                UnsubscribeFromEvents();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectionalListItemsPanel));
            this.contentPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSearch
            // 
            this.buttonSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            // 
            // DirectionalListItemsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DirectionalListItemsPanel";
            this.contentPane.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public DirectionalListItemsPanel() {
            InitializeComponent();
            InitializeMenuButtons();
            SubscribeToEvents();
        }

        private void InitializeMenuButtons() {
            // This runs only from the constructor, so the menu appears only if Context is already
            // available at that point with EnableDebugUi on. Otherwise no direction items are
            // created.
            var showMenu = Context != null && Context.OptionsManager.EnableDebugUi;
            if (showMenu) {
                // The separator is added only when earlier menu buttons exist, which is why
                // UpdateMenuButtons null-checks it.
                if (MenuButtonCount > 0) {
                    menuSeparator = CreateMenuSeparator();
                    AddMenuButton(menuSeparator);
                }

                menuButtonMixedDirection = CreateMenuButton(ShowAllItems);
                menuButtonMixedDirection.Click += GenericUtilities.EventHandler<object, EventArgs>(OnShowMixed).Invoke;
                AddMenuButton(menuButtonMixedDirection);
                menuButtonInboundDirection = CreateMenuButton(ShowInboundItems);
                menuButtonInboundDirection.Click += GenericUtilities.EventHandler<object, EventArgs>(OnShowInbound).Invoke;
                AddMenuButton(menuButtonInboundDirection);
                menuButtonOutboundDirection = CreateMenuButton(ShowOutboundItems);
                menuButtonOutboundDirection.Click += GenericUtilities.EventHandler<object, EventArgs>(OnShowOutbound).Invoke;
                AddMenuButton(menuButtonOutboundDirection);

                // This must be set before UpdateMenuButtons so the new items get their initial
                // visibility and check marks.
                _menuButtonsInitialized = true;
                UpdateMenuButtons();
            }
        }

        private void SubscribeToEvents() {
            if (Context != null) {
            }
        }

        private void UnsubscribeFromEvents() {
            if (Context != null) {
            }
        }

        protected override IEnumerable<IFilter> GetCurrentFilters() {
            var filters = base.GetCurrentFilters();

            var directionFilters = new List<IFilter>();
            if (Direction != ItemDirection.Mixed) {
                // The query asks for the To bits (or the From bits),
                // matching the exact patterns PassFilter accepts.
                var flags = Direction == ItemDirection.Inbound
                    ? ExchangedFlags.To
                    : ExchangedFlags.From;
                // For example, Direction Inbound yields a filter on ExchangedFlags.To, and
                // Outbound yields one on ExchangedFlags.From.
                directionFilters.Add(Context.QueryService.CreateExchangedFlagsFilter(flags));
            }

            // The direction filter, if any, comes first. When the base returns null, only the
            // direction list is returned, and that list is empty for Mixed.
            return filters == null ? (IEnumerable<IFilter>)directionFilters : directionFilters.Concat(filters);
        }

        protected override bool PassFilter(Item item) {
            // Items without a node are rejected whatever the direction.
            if ((item == null) || (item.Node == null)) {
                return false;
            }
            var p = item.Node.Get<IFlagsProperty<ExchangedFlags>>();
            // Items carrying no exchanged-flags property are never hidden by direction.
            if (p == null) {
                return true;
            }

            // An item counts as inbound only when its flags are exactly To, and as
            // outbound only when exactly From. ExchangedFlags.Mutual counts as both, so it
            // shows in every direction.
            var isInbound = (p.Flags == (ExchangedFlags.To)) || (p.Flags == ExchangedFlags.Mutual);
            var isOutbound = (p.Flags == (ExchangedFlags.From)) || (p.Flags ==  ExchangedFlags.Mutual);
            // Flags that equal none of To, From or Mutual pass in every direction. For example,
            // flags equal to To with Direction Outbound give isInbound true and isOutbound false,
            // so every clause is false and the item is rejected.
            return (!isInbound && !isOutbound) || (Direction == ItemDirection.Mixed)
                || (isInbound && (Direction == ItemDirection.Inbound))
                || (isOutbound && (Direction == ItemDirection.Outbound));
        }

        protected override string GetHeaderPrefix() {
            var result = base.GetHeaderPrefix();
            // The suffix is applied only while filtering is enabled. Mixed replaces a null prefix
            // with AllItemsSuffix and leaves a non-null one unchanged. For Inbound or Outbound, a
            // null base prefix concatenates to the suffix alone, for example " - Sent".
            if (EnableFiltering) {
                switch (Direction) {
                    case ItemDirection.Mixed:
                        result = result ?? AllItemsSuffix;
                        break;
                    case ItemDirection.Inbound:
                        result += InbountItemsSuffix;
                        break;
                    case ItemDirection.Outbound:
                        result += OutboundItemsSuffix;
                        break;
                }
            }
            return result;
        }

        #region Properties
        public bool EnableFiltering {
            get {
                return _enableFiltering;
            }
            set {
                // Both setters refresh unconditionally, even when the value is unchanged. The
                // click handlers compare first to avoid a redundant refresh.
                _enableFiltering = value;
                UpdateControls();
                UpdateListContent();
            }
        }
        public ItemDirection Direction {
            get {
                return _itemDirection;
            }
            set {
                // Any ItemDirection value is stored as given, with the same refresh sequence as
                // EnableFiltering.
                _itemDirection = value;
                UpdateControls();
                UpdateListContent();
            }
        }
        #endregion


        private void UpdateMenuButtons() {
            if (_menuButtonsInitialized) {
                // The separator and all three items follow EnableFiltering. Turning filtering off
                // hides the whole direction menu while Direction keeps its value.
                if (menuSeparator != null) {
                    menuSeparator.Visible = EnableFiltering;
                }
                menuButtonMixedDirection.Visible = EnableFiltering;
                menuButtonInboundDirection.Visible = EnableFiltering;
                menuButtonOutboundDirection.Visible = EnableFiltering;
                // Checked and CheckState are kept in step, and for each of the three named
                // directions exactly one item ends up checked. Check marks are left untouched
                // while filtering is off, since the items are hidden then.
                if (EnableFiltering) {
                    menuButtonMixedDirection.Checked = Direction == ItemDirection.Mixed;
                    menuButtonMixedDirection.CheckState = menuButtonMixedDirection.Checked ? CheckState.Checked : CheckState.Unchecked;
                    menuButtonInboundDirection.Checked = Direction == ItemDirection.Inbound;
                    menuButtonInboundDirection.CheckState = menuButtonInboundDirection.Checked ? CheckState.Checked : CheckState.Unchecked;
                    menuButtonOutboundDirection.Checked = Direction == ItemDirection.Outbound;
                    menuButtonOutboundDirection.CheckState = menuButtonOutboundDirection.Checked ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        private void UpdateControls() {
            UpdateMenuButtons();
        }

        #region Event handlers
        private void OnControlLoaded(object sender, EventArgs e) {
            this.BackColor = Color.White;
            ClearControl();
        }

        private void OnShowMixed(object sender, EventArgs e) {
            // The field is compared so the setter is skipped when the direction is already Mixed,
            // which means a repeated click causes no list refresh. The inbound and outbound
            // handlers follow the same pattern.
            if (_itemDirection != ItemDirection.Mixed) {
                Direction = ItemDirection.Mixed;
            }
        }

        private void OnShowInbound(object sender, EventArgs e) {
            if (_itemDirection != ItemDirection.Inbound) {
                Direction = ItemDirection.Inbound;
            }
        }

        private void OnShowOutbound(object sender, EventArgs e) {
            if (_itemDirection != ItemDirection.Outbound) {
                Direction = ItemDirection.Outbound;
            }
        }
        #endregion
    }
}
