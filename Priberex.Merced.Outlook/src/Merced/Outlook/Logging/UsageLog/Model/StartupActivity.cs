/*
 * Writes the usage log's startup entry as an empty StartupActivity element with no attributes or
 * children. Reading throws NotSupportedException.
 */
using System;
using Priberex.Merced.Utilities;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class StartupActivity : Activity
    {
        public override void ReadXml( System.Xml.XmlReader reader )
        {
            throw new NotSupportedException( "Reading a startup activity is not supported." );
        }

        public override void WriteXml( XmlWriter writer )
        {
            writer.WriteStartElement( "StartupActivity" );

            writer.WriteEndElement();
        }
    }
}
