/*
 * Describes a usage-log entry for a sidebar resize. WriteXml emits the width before and after the
 * resize as two child values inside a SideBarResizedActivity element.
 */
using System.Xml;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class SideBarResizedActivity : Activity
    {
        public int OldWidth { get; set; }
        public int NewWidth { get; set; }

        public override void WriteXml(XmlWriter writer)
        {
            // Writing open element
            writer.WriteStartElement("SideBarResizedActivity");

            // Widths are ints turned into strings, so the helper never gets a null here. For
            // example, a resize from 250 to 320 passes "250" and then "320", OldWidth first.
            XmlSerializationUtilities.WriteIfNotNull("OldWidth", OldWidth.ToString(), writer);
            XmlSerializationUtilities.WriteIfNotNull("NewWidth", NewWidth.ToString(), writer);

            // Writing close element
            writer.WriteEndElement();
        }
    }
}
