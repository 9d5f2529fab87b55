/*
 * Represents a usage-log entity for XML output: one constructor copies a node's id and kind into
 * string properties, and WriteXml emits an Entity element with Id, Type and Name, each passed
 * through WriteIfNotNull. ReadXml throws, so XmlSerializer can write this type but never read it
 * back.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class Entity : IXmlSerializable
    {
        public Entity()
            : this(null)
        {
        }

        /// <summary>
        /// A null node leaves Id and Type null, and neither constructor sets Name.
        /// </summary>
        public Entity(INode node)
        {
            if (node != null)
            {
                Id = node.Id.ToString();
                Type = node.Kind.ToString();
            }
        }

        public string Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }

        #region IXmlSerializable implementation

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new System.NotSupportedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Entity");

            XmlSerializationUtilities.WriteIfNotNull("Id", Id, writer);
            XmlSerializationUtilities.WriteIfNotNull("Type", Type, writer);
            XmlSerializationUtilities.WriteIfNotNull("Name", Name, writer);

            writer.WriteEndElement();
        }

        #endregion
    }
}
