-- The messages sharing entities with message @id; rare entities weigh more in the rank.
select o.node as num, sum(1.0 - coalesce(w.value, 0.0)) as rank
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] s
join [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] o on o.value = s.value and o.node <> s.node
left join [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] w on w.node = s.value
where s.node = (select num from node where id = @id)
group by o.node
