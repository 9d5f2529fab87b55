using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Views;

using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Properties;
using System.ComponentModel;
using Assets = Priberex.Merced.Outlook.Ui.Assets.Assets;
using Office = Microsoft.Office.Interop.Outlook;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// List panel for appointment nodes, showing sender and date columns on a two-line row.
    /// </summary>
    public class AppointmentsPanel : ListItemsPanel
    {
        private const string HEADER_PREFIX = "Upcoming Appointments";

        #region Private members
        private IContainer components;
        private ItemPropertyDisplay _senderProperty;
        private ItemPropertyDisplay _dateProperty;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AppointmentsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LinksPanel";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentsPanel" /> class.
        /// </summary>
        public AppointmentsPanel()
        {
            //
            // Initialize Panel properties
            //
            EnableItemIcons = true;
            EnableMenu = true;
            Icon = Assets.Assets.ListAppointments;
            HeaderPrefix = HEADER_PREFIX;
            // Only nodes of the appointment kind are meant for this list.
            NodeKind = NodeKind.EmailAppointment;
            RowSize = ItemSize.DoubleLine;


            // Define the identity property used when performing drag and drop selections
            IdentityProperties = new string[] { ItemPropertyUtilities.EntryIDPropertyName };

            // Define the columns that will be used to display properties in this panel.
            // The order in which we are adding items determine their display order
            // Names, Width, Style name etc will be saved and restored when the user is changing the layout of the columns     

            _senderProperty = new ItemPropertyDisplay(ItemPropertyUtilities.SenderPropertyName);
            _senderProperty.TextAlign = HorizontalAlignment.Left;
            _senderProperty.Width = 120;
            // Both columns use the "SubItemColor" style colour, falling back to the display
            // default when the style does not define it.
            _senderProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor",
                    ItemPropertyDisplay.DefaultTextColor);

            _dateProperty = new ItemPropertyDisplay(ItemPropertyUtilities.DateTimePropertyName);
            _dateProperty.TextAlign = HorizontalAlignment.Right;
            _dateProperty.Width = 120;
            _dateProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor",
                    ItemPropertyDisplay.DefaultTextColor);

            // Add Properties to the panel
            AddProperty(_senderProperty);
            // Properties must be added before they are registered as sortable or as a perspective,
            // and the order added sets the column order: sender first, then date.
            AddProperty(_dateProperty);
            
            // Each time we add a property we can specify if the user can sort by it
            AddSortableProperty(_senderProperty);
            AddSortableProperty(_dateProperty);

            // The date column is also registered as a perspective.
            AddPerspective(_dateProperty);

            // This panel is configured with a double lined layout where the first and second lines are aligned horizontally
            ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;
        }

        #region Public properties
        public ItemPropertyDisplay SenderProperty
        {
            get
            {
                return _senderProperty;
            }
        }

        public ItemPropertyDisplay DateProperty
        {
            get
            {
                return _dateProperty;
            }
        }
        #endregion
    }
}
