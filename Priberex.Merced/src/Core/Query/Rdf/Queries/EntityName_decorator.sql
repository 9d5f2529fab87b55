-- name: the name of the entity.
select k.*,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = k.num) as name
from [kernel] k
