namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Base of the panels that show the details of one item (person, attachment, link,
    /// appointment, conversation, document, organisation, RSS item, named item, topic).
    /// </summary>
    public class InfoPanel : DataPanel
    {
    }
}
