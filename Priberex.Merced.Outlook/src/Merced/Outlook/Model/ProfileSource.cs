namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Represents the several sources (e.g. social
    /// networking sites) that can be used to obtain
    /// a profile image of a contact.
    /// </summary>
    public enum ProfileSource
    {
        /// <summary>
        /// Unknown is the default; the other values name where an image was looked up.
        /// </summary>
        Unknown = 0,
        FacebookByEmail,
        LinkedInByName,
        FacebookByName
    }
}
