-- The mean of the weights (the reverse: among the conversations) of the entities that occur in each message.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseAverage] (node, value)
select o.node, avg(w.value)
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] o
join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations] w on w.node = o.value
group by o.node
