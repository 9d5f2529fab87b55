-- The mean of the weights (among the conversations) of the entities that occur in each conversation.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceAverage] (node, value)
select o.node, avg(w.value)
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] o
join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations] w on w.node = o.value
group by o.node
