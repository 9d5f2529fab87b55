/*
 * Models a panel as a usage-log entry that can only be written: WriteXml emits a Panel element
 * whose Name child appears only when Name is not null, and ReadXml always throws.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class Panel : IXmlSerializable
    {
        #region IXmlSerializable Members
        public string Name { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        #region Serialization

        /// <summary>
        /// The Name child goes through the string overload of WriteIfNotNull, so a null Name yields
        /// an empty Panel element, while an empty-string Name is still written.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Panel");
            XmlSerializationUtilities.WriteIfNotNull("Name", Name, writer);
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
