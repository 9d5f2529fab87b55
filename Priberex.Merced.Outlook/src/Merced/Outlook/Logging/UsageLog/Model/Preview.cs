/*
 * Writes a preview's name and its initiating and current entities as a Preview element, handing
 * each to the WriteIfNotNull helper. It can only be written: reading throws NotSupportedException.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class Preview : IXmlSerializable
    {
        public string Name { get; set; }
        public Entity InitiatingEntity { get; set; }
        public Entity CurrentEntity { get; set; }

        public XmlSchema GetSchema()
        {
            // IXmlSerializable callers accept null here when the type supplies no schema.
            return null;
        }
        public void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }
        public void WriteXml(XmlWriter writer)
        {
            // Child elements are written in call order: name, then initiating entity, then current
            // entity.
            writer.WriteStartElement("Preview");

            XmlSerializationUtilities.WriteIfNotNull("Name", Name, writer);
            XmlSerializationUtilities.WriteIfNotNull(InitiatingEntity, writer);
            XmlSerializationUtilities.WriteIfNotNull(CurrentEntity, writer);

            writer.WriteEndElement();
        }
    }
}
