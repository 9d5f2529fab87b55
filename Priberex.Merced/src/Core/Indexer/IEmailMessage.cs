/*
 * An email message as indexing input. It carries its own Identity and its conversation's Identity,
 * a direction flags value (possibly both Received and Sent), the subject, body and time, the
 * sender, To, Cc and Bcc contacts, and attachments.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Indexer
{
  // BEGIN TAG - IEmailMessage
  public interface IEmailMessage : ISource
  {
    Identity Id { get; }
    Identity ConversationId { get; }
    EmailMessageDirection Direction { get; }
    string ConversationSubject { get; }
    string Subject { get; }
    string Body { get; }
    DateTime DateTime { get; }
    IEmailContact Sender { get; }
    IEnumerable<IEmailContact> ToList { get; }
    IEnumerable<IEmailContact> CcList { get; }
    IEnumerable<IEmailContact> BccList { get; }
    IEnumerable<IEmailAttachment> Attachments { get; }
  }
  // END TAG - IEmailMessage
}
