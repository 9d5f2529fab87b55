using System.Xml;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    /// <summary>
    /// Activity logged when the user clicks a button on a panel
    /// </summary>
    public class ButtonClickedActivity : Activity
    {
        /// <summary>
        /// Gets or sets the panel.
        /// </summary>
        /// <value>
        /// The panel.
        /// </value>
        public Panel Panel { get; set; }

        /// <summary>
        /// Gets or sets the button.
        /// </summary>
        /// <value>
        /// The button.
        /// </value>
        public Button Button { get; set; }

        #region Xml Serializable

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // Panel and Button are written only when set, so either child element may be absent
            // from the output.
            writer.WriteStartElement("ButtonClickedActivity");
            Panel.WriteIfNotNull(writer);
            Button.WriteIfNotNull(writer);
            writer.WriteEndElement();
        }

        #endregion
    }
}
