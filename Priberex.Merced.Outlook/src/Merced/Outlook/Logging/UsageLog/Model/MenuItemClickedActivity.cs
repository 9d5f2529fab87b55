/*
 * Records a menu item click as a usage-log activity and writes it as one MenuItemClickedActivity
 * XML element, with the Panel and then the MenuItem each passed to the shared WriteIfNotNull
 * helper inside it.
 */
using Priberex.Merced.Outlook.Logging.UsageLog.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Model
{
    public class MenuItemClickedActivity : Activity
    {
        #region Properties
        public Panel Panel{ get; set; }
        
        public MenuItem MenuItem { get; set; }
        #endregion

        #region Override Methods

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("MenuItemClickedActivity");

            XmlSerializationUtilities.WriteIfNotNull(this.Panel, writer);
            XmlSerializationUtilities.WriteIfNotNull(this.MenuItem, writer);

            // Closing the element here keeps the writer's nesting balanced for whatever is written
            // after this activity.
            writer.WriteEndElement();
        }
        #endregion
    }
}
