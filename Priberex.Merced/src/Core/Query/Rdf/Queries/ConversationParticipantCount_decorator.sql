-- part_count: the people of the conversation.
select k.*,
  (select count(distinct p.value) from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant] c join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = c.node where c.value = k.num) as part_count
from [kernel] k
