/*
 * Records a change of sort order as a usage-log activity, written as a SortingChangedActivity XML
 * element that holds the panel and a SortedBy value.
 */
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;
using System.Xml;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class SortingChangedActivity : Activity
    {
        public Panel Panel { get; set; }
        public string SortedBy { get; set; }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("SortingChangedActivity");
            // Panel and SortedBy go through WriteIfNotNull, so either may be left unset.
            Panel.WriteIfNotNull(writer);
            "SortedBy".WriteIfNotNull(SortedBy, writer);
            writer.WriteEndElement();
        }
    }
}
