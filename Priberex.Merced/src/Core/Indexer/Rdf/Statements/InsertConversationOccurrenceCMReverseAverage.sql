-- The mean of the weights (the reverse: among the messages) of the entities that occur in each conversation.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseAverage] (node, value)
select o.node, avg(w.value)
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] o
join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] w on w.node = o.value
group by o.node
