-- The weight of each entity among the messages: the share of all messages it occurs in.
delete from [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages];
insert into [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] (node, value)
select o.value, cast(count(*) as double) / (select count(*) from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage])
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] o
group by o.value
