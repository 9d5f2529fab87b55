-- entity_sources: the sources of the entity, separated by spaces.
select k.*,
  (select group_concat(cast(n.id as text), ' ') from [http://schema.merced.priberex.com/Core/2009/Property/EntitySource] s join node n on n.num = s.value where s.node = k.num) as entity_sources
from [kernel] k
