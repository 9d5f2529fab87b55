/*
 * Extension helpers that write optional usage-log values as XML. Each helper writes nothing when
 * the element name is null or empty, and most also skip null values, so callers can pass unset
 * fields without checking them first.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Utilities
{
    public static class XmlSerializationUtilities
    {
        public static void WriteIfNotNull(this IXmlSerializable serializable, XmlWriter writer)
        {
            if (serializable != null)
            {
                serializable.WriteXml(writer);
            }
        }

        /// <summary>
        /// Only null is filtered out: an empty value is still written, giving an empty element.
        /// </summary>
        public static void WriteIfNotNull(this string elementName, string value, XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(elementName) && value != null)
            {
                writer.WriteStartElement(elementName);
                writer.WriteValue(value);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Non-string values are written through ToString, so their text form depends on that
        /// type's own ToString.
        /// </summary>
        public static void WriteIfNotNull(this string elementName, object value, XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(elementName) && value != null)
            {
                writer.WriteStartElement(elementName);
                writer.WriteValue(value.ToString());
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Unlike the other helpers there is no null check on value, so a null value fails at
        /// GetType; the written text is the enum member's name.
        /// </summary>
        public static void Write(string elementName, Enum value, XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(elementName))
            {
                writer.WriteStartElement(elementName);
                writer.WriteValue(Enum.GetName(value.GetType(), value));
                writer.WriteEndElement();
            }
        }
    }
}
