using System;

namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Enumeration that represents the various relation kinds between a person 
    /// and the active mail message.
    /// </summary>
    [Flags]
    public enum RelationKind : uint
    {
        /// <summary>
        /// Indirect relation not based on {Sender, Recepient} distance in a graph of {People, MailMessages}
        /// as suggested by Microsoft. A 'None' RelationKind indicates that
        /// the person who owns the relation kind is probable to be written about, but not to 
        /// be interacted with in an email chain.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Indicates that the person is the sender or that the mail message contains a reference to this 
        /// person in the footer.
        /// </summary>
        Metadata = 1, 
        
        /// <summary>
        /// Indicates that the person is directly writing to the user. (1st<=x<=3)
        /// </summary>
        Direct = 2,
        
        /// <summary>
        /// Indicates that the person in an endpoint of a path starting from a sender that has at least one 
        /// recipient. (x>=3) 
        /// </summary>
        Related = 4
    }
}
