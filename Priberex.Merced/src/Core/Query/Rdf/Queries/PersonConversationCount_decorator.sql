-- conv_count: the conversations of the person.
select k.*,
  (select count(distinct c.value) from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p join [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant] c on c.node = p.node where p.value = k.num) as conv_count
from [kernel] k
