/*
 * Node kinds as single bits of a 64-bit flags enum, so one value can combine several kinds. Range
 * masks group the kinds and are tested with (kind & mask) != 0. For example, Person | EmailMessage
 * is 0x1000001 and matches both Entity and Content.
 */
using System;

namespace Priberex.Merced.Core
{
  [Flags]
  public enum NodeKind : long
  {
    None = 0L,
    Person = 1L << 0,
    Organization = 1L << 1,
    Topic = 1L << 2,
    Url = 1L << 4,
    EmailAddress = 1L << 5,
    PhoneNumber = 1L << 6,
    OrganizationDnsDomain = 1L << 7,
    StreetAddress = 1L << 8,
    Location = 1L << 9,
    DateTime = 1L << 10,
    Abbreviation = 1L << 12,
    CapitalizedSequence = 1L << 13,
    ThreadDelimiter = 1L << 16,
    Signature = 1L << 17,
    MeetingRequest = 1L << 18,
    Sentence = 1L << 20,
    Paragraph = 1L << 21,
    EmailMessage = 1L << 24,
    EmailAttachment = 1L << 25,
    EmailConversation = 1L << 26,
    EmailAppointment = 1L << 28,
    NewsMessage = 1L << 29,
    Document = 1L << 32,
    Instance = 1L << 33,
    File = 1L << 34,

    Participant = 1L << 36,
    ParticipantWithPersonOnly = 1L << 37,
    ParticipantWithAddressOnly = 1L << 38,
    ParticipantResolved = 1L << 39,

    // Kinds the query service names (free bits: entities in the atomic range, items in the
    // content range, the rest above the participants).
    UnclassifiedEntity = 1L << 3,
    Project = 1L << 11,
    State = 1L << 14,
    Source = 1L << 15,
    Appointment = 1L << 27,
    Meeting = 1L << 30,
    Contact = 1L << 31,
    AddressBook = 1L << 35,
    Annotation = 1L << 40,
    Audio = 1L << 41,
    Dataset = 1L << 42,
    Image = 1L << 43,
    Task = 1L << 44,
    TextFile = 1L << 45,
    Video = 1L << 46,
    CollaborationEntity = 1L << 47,

    /// <summary>
    /// Bits 0 to 15, Person through Source. CompositeEntity covers bits 16 to 19 and BlockEntity
    /// bits 20 to 23, so Entity equals 0xFFFFFF.
    /// </summary>
    AtomicEntity = 0xFFFFL,

    CompositeEntity = 0xF0000L,

    BlockEntity = 0xF00000L,

    Entity = AtomicEntity | CompositeEntity | BlockEntity,

    /// <summary>
    /// Bits 24 to 31, EmailMessage through Contact. Kinds at bit 32 and above fall into no group
    /// mask, only into Any.
    /// </summary>
    Content = 0xFF000000L,

    /// <summary>
    /// long.MaxValue sets bits 0 to 62, so it includes every defined kind.
    /// </summary>
    Any = long.MaxValue,
  }
}
