namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Enumeration that represents the possible role types of a person in 
    /// the context of a message.
    /// </summary>
    public enum PersonRoleType
    {
        /// <summary>
        /// Unknown is the default value when no role is determined.
        /// </summary>
        Unknown = 0,
        RecepientCc,
        RecepientTo,
        Sender
    }
}
