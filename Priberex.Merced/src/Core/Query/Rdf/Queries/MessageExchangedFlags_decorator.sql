-- exchanged_flags: To (0xF0) for a received message, From (0x0F) for a sent one.
select k.*,
  (case when exists (select 1 from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfSenderParticipant] where value = k.num) then 240 else 0 end | case when exists (select 1 from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfRecipientParticipant] where value = k.num) then 15 else 0 end) as exchanged_flags
from [kernel] k
