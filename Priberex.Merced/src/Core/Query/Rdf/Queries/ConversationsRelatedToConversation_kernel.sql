-- The conversations sharing entities with conversation @id.
select o.node as num, sum(1.0 - coalesce(w.value, 0.0)) as rank
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] s
join [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] o on o.value = s.value and o.node <> s.node
left join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations] w on w.node = s.value
where s.node = (select num from node where id = @id)
group by o.node
