/*
 * Writes a shutdown event as an empty ShutdownActivity element; reading one back always throws
 * NotSupportedException.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class ShutdownActivity : Activity
    {
        public override void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public override void WriteXml(XmlWriter writer)
        {
            // No attributes or children are written, so the element carries only its name.
            writer.WriteStartElement("ShutdownActivity");
            writer.WriteEndElement();
        }
    }
}
