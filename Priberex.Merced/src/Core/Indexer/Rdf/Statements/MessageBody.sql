-- The body document of the message @id.
select n.id
from [http://schema.merced.priberex.com/Email/2009/Property/BodyDocumentOfMessage] b
join node n on n.num = b.value
where b.node = (select num from node where id = @id)
