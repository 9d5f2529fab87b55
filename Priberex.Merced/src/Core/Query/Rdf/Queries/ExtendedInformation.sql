-- The type, the same-as identity and the name of node @id.
select (select c.id from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t join node c on c.num = t.value where t.node = e.num order by t.value limit 1), (select id from node where num = s.value), (select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = e.num)
from node e join [http://schema.merced.priberex.com/Core/2009/Property/SameAs] s on s.node = e.num where e.id = @id limit 1
