/*
 * Records one usage-log activity with the UTC moment the entry was created, and writes both out as
 * XML. Reading an entry back is not supported.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    /// <summary>
    /// One activity of the usage log with the time (UTC) it was recorded at.
    /// </summary>
    public class LogEntry : IXmlSerializable
    {
        public LogEntry(Activity activity)
        {
            Activity = activity;
            // The timestamp is taken once, when the entry is constructed, so it marks creation
            // time rather than the time the entry is written.
            Timestamp = DateTime.UtcNow;
        }

        public Activity Activity { get; private set; }
        public DateTime Timestamp { get; private set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("LogEntry");
            // The round-trip "o" format keeps full tick precision, and because the value is UTC it
            // ends with a Z marker.
            writer.WriteAttributeString("Timestamp", Timestamp.ToString("o"));
            // The activity writes its own XML inside the LogEntry element, so it must not be null
            // at this point.
            Activity.WriteXml(writer);
            writer.WriteEndElement();
        }
    }
}
