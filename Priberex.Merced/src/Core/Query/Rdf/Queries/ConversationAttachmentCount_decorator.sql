-- ab_count: the attachments of the conversation.
select k.*,
  (select count(*) from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] a join [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] c on c.node = a.value where c.value = k.num) as ab_count
from [kernel] k
