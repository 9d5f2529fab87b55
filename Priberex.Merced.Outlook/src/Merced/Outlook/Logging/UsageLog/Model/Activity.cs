using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    /// <summary>
    /// Base of the usage log activities: each writes its own element; reading is not supported.
    /// </summary>
    public abstract class Activity : IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public abstract void WriteXml(XmlWriter writer);
    }
}
