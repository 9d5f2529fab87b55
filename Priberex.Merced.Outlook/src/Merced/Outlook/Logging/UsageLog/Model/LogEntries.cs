/*
 * Keeps LogEntry items in memory and writes them as XML through the IXmlSerializable hooks. Add,
 * Clear and Count act on one private list. WriteXml emits each item in insertion order through
 * XmlSerializationUtilities.WriteIfNotNull. ReadXml restores nothing.
 */
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class LogEntries : IXmlSerializable
    {
        private List<LogEntry> _items;

        public LogEntries()
        {
            _items = new List<LogEntry>();
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(LogEntry item)
        {
            _items.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Skip moves the reader past this whole element, so deserializing yields an empty
            // collection.
            reader.Skip();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (LogEntry item in _items)
            {
                XmlSerializationUtilities.WriteIfNotNull(item, writer);
            }
        }
    }
}
