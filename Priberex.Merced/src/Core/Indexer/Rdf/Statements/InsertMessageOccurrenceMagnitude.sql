-- The magnitude of the weights (among the messages) of the entities that occur in each message.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceMagnitude] (node, value)
select o.node, sqrt(sum(w.value * w.value))
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] o
join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] w on w.node = o.value
group by o.node
