-- conv_*: the conversation of the message.
select k.*,
  (select id from node where num = (select value from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where node = k.num)) as conv_id,
  case when (select value from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where node = k.num) is null then null else @'http://schema.merced.priberex.com/Email/2009/Class/Conversation' end as conv_kind,
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfConversation] s join [http://schema.merced.priberex.com/Core/2009/Property/Text] t on t.node = s.value where s.node = (select value from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where node = k.num)) as conv_subject
from [kernel] k
