/*
 * Serializes an inspector-closed usage event as an empty InspectorClosedActivity XML element;
 * reading one back is not supported and throws NotSupportedException.
 */
using System;
using System.Xml;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class InspectorClosedActivity : Activity
    {
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("InspectorClosedActivity");
            writer.WriteEndElement();
        }
    }
}
