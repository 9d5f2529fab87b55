/*
 * Writes this activity as an empty InspectorAddedActivity element with no attributes or content;
 * reading one back always throws NotSupportedException.
 */
using System;
using System.Xml;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class InspectorAddedActivity : Activity
    {
        public override void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("InspectorAddedActivity");
            writer.WriteEndElement();
        }
    }
}
