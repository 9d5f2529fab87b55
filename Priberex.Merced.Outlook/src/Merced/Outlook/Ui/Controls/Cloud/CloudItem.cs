using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    /// <summary>
    /// Inner class to hold identity and data for a single cloud entry
    /// </summary>
    public class CloudItem : ICloudItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudItem"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public CloudItem(ICloudItem item)
            : this(item.CloudItemId, item.Text, item.Type)
        {
            // Item is null when the source is an ICloudItem that is not a Model.Item; the copied
            // id, text and type are still set.
            Item = item as Model.Item;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="text">The text.</param>
        /// <param name="type">The type.</param>
        private CloudItem(string id, string text, ItemType type)
        {
            // Values are copied once; later changes on the source item are not reflected here.
            CloudItemId = id;
            Text = text;
            Type = type;
        }

        /// <summary>
        /// Gets the cloud item id.
        /// </summary>
        public string CloudItemId
        {
            get; private set;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text
        {
            get; private set;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public ItemType Type
        {
            get; private set;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public Model.Item Item
        {
            get; private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is activated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is activated; otherwise, <c>false</c>.
        /// </value>
        public bool IsActivated
        {
            // Only mutable member, so activation state can change while identity and text stay
            // fixed.
            get;
            set;
        }
    }
}
