/*
 * Sets up a list panel for URL nodes that shows item icons and a menu, uses the Links header
 * prefix and the list-links icon, and registers two ItemProperty perspectives, role and then date.
 * The constructor keeps both instances so the two read-only properties can return them.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Panels {
    public class LinksPanel : DirectionalListItemsPanel {

        private const string HEADER_PREFIX = "Links";

        private System.ComponentModel.IContainer components;

        private ItemProperty _roleProperty;
        private ItemProperty _dateProperty;

        /// <summary>
        /// The designer container is disposed only on an explicit Dispose, not from a finalizer;
        /// the base class then releases its own resources in either case.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LinksPanel";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// A list of creative-work nodes with icons and a menu. It offers two perspectives: person
        /// role, then date.
        /// </summary>
        public LinksPanel() {
            EnableItemIcons = true;
            EnableMenu = true;
            Icon = Assets.Assets.ListLinks;
            HeaderPrefix = HEADER_PREFIX;
            NodeKind = Priberex.Merced.Core.NodeKind.Url;

            _roleProperty = ItemProperty.FromString(ItemPropertyUtilities.PersonRolePropertyName);
            _dateProperty = ItemProperty.FromString(ItemPropertyUtilities.DateTimePropertyName);
            // Date sorts descending, so later dates come first.
            _dateProperty.Ascending = false;

            AddPerspective(_roleProperty);
            AddPerspective(_dateProperty);
        }

        /// <summary>
        /// Returns the instances created in the constructor.
        /// </summary>
        public ItemProperty DateProperty {
            get { return _dateProperty; }
        }

        /// <summary>
        /// Returns the same object that was passed to AddPerspective, so any change made through
        /// this property affects that object.
        /// </summary>
        public ItemProperty RoleProperty {
            get { return _roleProperty; }
        }

    }
}
