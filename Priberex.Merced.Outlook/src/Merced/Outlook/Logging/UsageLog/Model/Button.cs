/*
 * Serializes one button for the usage log as a Button element whose Name child is written through
 * WriteIfNotNull. Reading back is not supported and throws.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class Button : IXmlSerializable
    {
        public string Name { get; set; }

        public XmlSchema GetSchema()
        {
            // No schema is provided, which IXmlSerializable allows.
            return null;
        }

        public void ReadXml( XmlReader reader )
        {
            throw new NotSupportedException( "Reading a button is not supported." );
        }

        public void WriteXml( XmlWriter writer )
        {
            writer.WriteStartElement( "Button" );
            XmlSerializationUtilities.WriteIfNotNull( "Name", this.Name, writer );
            writer.WriteEndElement();
        }
    }
}
