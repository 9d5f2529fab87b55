-- att_sizebytes, att_source_email_*: the file size and the message of the attachment, with the message attributes {0}.
select d.*,
  (select s.value from [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] f join [http://schema.merced.priberex.com/Core/2009/Property/FileSize] s on s.node = f.value where f.node = d.num) as att_sizebytes,
  (select id from node where num = d.q_source_message) as att_source_email_id,
  case when d.q_source_message is null then null else @'http://schema.merced.priberex.com/Email/2009/Class/Message' end as att_source_email_kind,
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfMessage] s join [http://schema.merced.priberex.com/Core/2009/Property/Text] t on t.node = s.value where s.node = d.q_source_message) as att_source_email_subject{0}
from (select k.*, (select value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] where node = k.num) as q_source_message from [kernel] k) d
