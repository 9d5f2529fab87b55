/*
 * Writes a SystemInfo element for the usage log. It holds the client id given at construction,
 * plus a timestamp and runtime, operating-system and Office details looked up at write time. The
 * type is write-only: ReadXml throws NotSupportedException, so these values can't be read back
 * through it.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
	#region SystemInfo
	/// <summary>
	/// Usage log system info
	/// </summary>
	public sealed class SystemInfo : IXmlSerializable
	{
		/// <summary>
        /// Unique id of connector
		/// </summary>
        public string ClientId { get; private set; }

        /// <summary>
        /// The id is stored as given, and a null id is accepted here and passed to WriteIfNotNull
        /// when writing.
        /// </summary>
        public SystemInfo(string clientId)
        {
            ClientId = clientId;
        }

		#region IXmlSerializable Members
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
			writer.WriteStartElement("SystemInfo");
            XmlSerializationUtilities.WriteIfNotNull("ClientId", ClientId, writer);
            // The timestamp is taken at each WriteXml call, not at construction. It uses the
            // round-trip "o" format of local time, which carries the offset from UTC.
            XmlSerializationUtilities.WriteIfNotNull("Timestamp", DateTime.Now.ToString("o"), writer);
            // Each remaining child is a value fetched by key from StatisticsManager. The element
            // names differ from the lookup keys in casing and spacing, so a rename must change the
            // element name and the key separately.
            XmlSerializationUtilities.WriteIfNotNull("clrVersion", Outlook.Utilities.StatisticsManager.GetSingleProperty("CLR Version"), writer);
            XmlSerializationUtilities.WriteIfNotNull("executingAssembly", Outlook.Utilities.StatisticsManager.GetSingleProperty("Executing Assembly"), writer);
            XmlSerializationUtilities.WriteIfNotNull("executingAssemblyCreationDateTime", Outlook.Utilities.StatisticsManager.GetSingleProperty("Executing Assembly Creation DateTime"), writer);
            XmlSerializationUtilities.WriteIfNotNull("osFullName", Outlook.Utilities.StatisticsManager.GetSingleProperty("OS Full Name"), writer);
            XmlSerializationUtilities.WriteIfNotNull("osPlatform", Outlook.Utilities.StatisticsManager.GetSingleProperty("OS Platform"), writer);
            XmlSerializationUtilities.WriteIfNotNull("osVersion", Outlook.Utilities.StatisticsManager.GetSingleProperty("OS Version"), writer);
            XmlSerializationUtilities.WriteIfNotNull("msWordVersion", Outlook.Utilities.StatisticsManager.GetSingleProperty("MS Word Version"), writer);
            XmlSerializationUtilities.WriteIfNotNull("msPowerPointVersion", Outlook.Utilities.StatisticsManager.GetSingleProperty("MS PowerPoint Version"), writer);
            XmlSerializationUtilities.WriteIfNotNull("outlookVersion", Outlook.Utilities.StatisticsManager.GetSingleProperty("OutlookVersion"), writer);
            XmlSerializationUtilities.WriteIfNotNull("dataEngine", Outlook.Utilities.StatisticsManager.GetSingleProperty("Data Engine"), writer);
			writer.WriteEndElement();
		}
		#endregion
	}
	#endregion // SystemInfo
}
