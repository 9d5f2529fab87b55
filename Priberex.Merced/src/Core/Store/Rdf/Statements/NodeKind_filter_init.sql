-- The number and identity of every class the schema declares (nodes of type rdfs:Class).
select n.num, n.id
from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t
join node n on n.num = t.node
where t.value = (select num from node where id = @'http://www.w3.org/2000/01/rdf-schema#Class')
