/*
 * Declares the cloud item contract: an identifier, display text and an ItemType, which is unknown,
 * organization, person or topic.
 */
namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public enum ItemType
    {
        Unknown, Organization, Person,
        Topic
    }
    
    public interface ICloudItem
    {
        string CloudItemId { get; }
        string Text { get; }
        ItemType Type { get; }
    }
}
