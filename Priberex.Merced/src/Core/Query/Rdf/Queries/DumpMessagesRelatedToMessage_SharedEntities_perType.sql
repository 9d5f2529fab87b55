-- The entities of type @id2 in both messages @id0 and @id1.
select (select id from node where num = a.value), coalesce((select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = a.value), ''), coalesce((select value from [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] where node = a.value), 0.0), coalesce((select cast(c.id as text) from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t join node c on c.num = t.value where t.node = a.value limit 1), '')
from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] a join [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] b on b.value = a.value
where a.node = (select num from node where id = @id0) and b.node = (select num from node where id = @id1)
  and a.value in (select node from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] where value = (select num from node where id = @id2))
