-- exchanged_flags: To (0xF0) for a received conversation, From (0x0F) for a sent one.
select k.*,
  (case when exists (select 1 from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedConversationOfSenderParticipant] where value = k.num) then 240 else 0 end | case when exists (select 1 from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedConversationOfRecipientParticipant] where value = k.num) then 15 else 0 end) as exchanged_flags
from [kernel] k
