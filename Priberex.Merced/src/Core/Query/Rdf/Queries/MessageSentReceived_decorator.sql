-- sr_date_received, sr_sender_*: the date and the sender of the message.
select k.*,
  (select value from [http://schema.merced.priberex.com/Email/2009/Property/DateTimeOfMessage] where node = k.num) as sr_date_received,
  (select id from node where num = (select p.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant] s join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = s.node where s.value = k.num limit 1)) as sr_sender_id,
  case when (select p.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant] s join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = s.node where s.value = k.num limit 1) is null then null else @'http://schema.merced.priberex.com/Core/2009/Class/Person' end as sr_sender_kind,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = (select p.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant] s join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = s.node where s.value = k.num limit 1)) as sr_sender_name
from [kernel] k
