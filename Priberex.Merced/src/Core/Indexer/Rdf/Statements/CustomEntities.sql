-- Entities the user added (entity source Custom): the class, the entity, its name and its number, for the dynamic network of TextRdfEmitter2.
select distinct c.id, e.id, nm.value, e.num
from [http://schema.merced.priberex.com/Core/2009/Property/EntitySource] s
join node e on e.num = s.node
join [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t on t.node = s.node
join node c on c.num = t.value
join [http://schema.merced.priberex.com/Core/2009/Property/Name] nm on nm.node = s.node
where s.value in (select num from node where id in (@'http://schema.merced.priberex.com/Core/2009/Enumeration/EntitySource/Custom'))
