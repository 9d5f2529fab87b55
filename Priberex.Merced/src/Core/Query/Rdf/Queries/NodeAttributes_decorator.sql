-- attribute_key{1}, attribute_value{1}: the value of attribute key {0}.
select k.*,
  '{0}' as attribute_key{1},
  (select cast(n.id as text) from [{0}] a join node n on n.num = a.value where a.node = k.num) as attribute_value{1}
from [kernel] k
