-- exchanged_flags: the flags of the message of the attachment.
select k.*,
  (case when exists (select 1 from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfSenderParticipant] where value = (select value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] where node = k.num)) then 240 else 0 end | case when exists (select 1 from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfRecipientParticipant] where value = (select value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] where node = k.num)) then 15 else 0 end) as exchanged_flags
from [kernel] k
