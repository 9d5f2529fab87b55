/*
 * Writes an activity for a hidden item preview as an ItemPreviewHiddenActivity element holding its
 * Preview and how long it was shown. It can only be written: reading throws NotSupportedException.
 */
using System;
using System.Xml;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class ItemPreviewHiddenActivity : Activity
    {
        public Preview Preview { get; set; }
        public long ShownTimeSpanTicks { get; set; }

        public override void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }
        
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ItemPreviewHiddenActivity");

            XmlSerializationUtilities.WriteIfNotNull(Preview, writer);
            // ToString on a long never returns null, so the tick count, for example "0" for zero,
            // always reaches the helper.
            XmlSerializationUtilities.WriteIfNotNull("ShownTimeSpanTicks", ShownTimeSpanTicks.ToString(), writer);

            writer.WriteEndElement();
        }
    }
}
