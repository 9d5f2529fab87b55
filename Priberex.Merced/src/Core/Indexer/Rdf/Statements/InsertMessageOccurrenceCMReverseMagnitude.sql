-- The magnitude of the weights (the reverse: among the conversations) of the entities that occur in each message.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseMagnitude] (node, value)
select o.node, sqrt(sum(w.value * w.value))
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] o
join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations] w on w.node = o.value
group by o.node
