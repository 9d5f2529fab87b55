-- The weight of each entity among the conversations: the share of all conversations it occurs in.
delete from [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations];
insert into [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations] (node, value)
select o.value, cast(count(*) as double) / (select count(distinct value) from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage])
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] o
group by o.value
