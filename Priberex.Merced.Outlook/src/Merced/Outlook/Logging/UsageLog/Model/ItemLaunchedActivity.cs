/*
 * Describes a usage-log entry recording that an item was launched. WriteXml wraps the Entity's
 * serialized form in an ItemLaunchedActivity element.
 */
using System.Xml;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class ItemLaunchedActivity : Activity
    {
        #region Properties

        public Entity Entity { get; set; }

        #endregion

        #region Xml

        public override void WriteXml(XmlWriter writer)
        {
            // Writing open element
            writer.WriteStartElement("ItemLaunchedActivity");

            // Entity output goes through the shared helper, so whatever it writes nests between
            // the start and end elements.
            XmlSerializationUtilities.WriteIfNotNull(Entity, writer);

            // Writing close element
            writer.WriteEndElement();
        }
        #endregion
    }
}
