-- The magnitude of the weights (the reverse: among the messages) of the entities that occur in each conversation.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseMagnitude] (node, value)
select o.node, sqrt(sum(w.value * w.value))
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] o
join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] w on w.node = o.value
group by o.node
