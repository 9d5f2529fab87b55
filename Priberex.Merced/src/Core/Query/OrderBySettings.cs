/*
 * Ordering keys that IQueryService calls accept as a sequence. The values are numbered implicitly
 * from zero in declaration order, so inserting a member shifts every later number.
 */
using System;

namespace Priberex.Merced.Core.Query
{
    public enum OrderBySettings
    {
        DateTime,
        Rank,
        ExchangedFlags,
        Name,
        SenderName,
        OrganizationName,
        FirstMessageExchangedFlags,
        NodeKind,
        EmailMessageEntityWeight,
        EmailConversationEntityWeight
    }
}
