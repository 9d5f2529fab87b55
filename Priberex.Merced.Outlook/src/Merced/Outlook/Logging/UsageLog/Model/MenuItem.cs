/*
 * Writes a usage-log menu item as a MenuItem element holding its Name. The type can only be
 * written, because ReadXml throws NotSupportedException.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
	#region MenuItem
	/// <summary>
	/// Usage log menu item
	/// </summary>
	public class MenuItem : IXmlSerializable
	{
		#region IXmlSerializable Members
		/// <summary>
		/// Returning null is the usual IXmlSerializable answer when no schema is supplied.
		/// </summary>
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
			writer.WriteStartElement("MenuItem");
			XmlSerializationUtilities.WriteIfNotNull("Name", Name, writer);
			writer.WriteEndElement();
		}
		#endregion // IXmlSerializable Members

        #region Implementation

		public string Name { get; set; }
		#endregion // Implementation
	}
	#endregion // MenuItem
}
