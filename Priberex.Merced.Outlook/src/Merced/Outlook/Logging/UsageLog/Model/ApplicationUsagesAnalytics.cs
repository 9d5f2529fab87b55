/*
 * Two usage-log activities that carry no data; each serializes as a single empty XML element named
 * after its class, so only the element name tells them apart.
 */
using System;
using Priberex.Merced.Outlook.Properties;
namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class ExplorerClosedActivity : Activity
    {
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            throw new NotImplementedException();
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // With no content between start and end, XmlWriter writes the element in its short
            // empty form.
            writer.WriteStartElement("ExplorerClosedActivity");
            writer.WriteEndElement();
        }

    }

    public class ExplorerAddedActivity : Activity
    {
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            throw new NotImplementedException();
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("ExplorerAddedActivity");
            writer.WriteEndElement();
        }

    }

}
