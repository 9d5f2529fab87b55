-- mb_eml_*: the last message of the conversation.
select d.*,
  (select id from node where num = d.q_last_message) as mb_eml_id,
  case when d.q_last_message is null then null else @'http://schema.merced.priberex.com/Email/2009/Class/Message' end as mb_eml_kind,
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfMessage] s join [http://schema.merced.priberex.com/Core/2009/Property/Text] t on t.node = s.value where s.node = d.q_last_message) as mb_eml_subject,
  (select value from [http://schema.merced.priberex.com/Email/2009/Property/DateTimeOfMessage] where node = d.q_last_message) as mb_eml_sr_date_received,
  (select id from node where num = (select p.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant] s join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = s.node where s.value = d.q_last_message limit 1)) as mb_eml_sr_sender_id,
  case when (select p.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant] s join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = s.node where s.value = d.q_last_message limit 1) is null then null else @'http://schema.merced.priberex.com/Core/2009/Class/Person' end as mb_eml_sr_sender_kind,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = (select p.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant] s join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = s.node where s.value = d.q_last_message limit 1)) as mb_eml_sr_sender_name
from (select k.*, (select value from [http://schema.merced.priberex.com/Email/2009/Property/TailMessageOfConversation] where node = k.num) as q_last_message from [kernel] k) d
