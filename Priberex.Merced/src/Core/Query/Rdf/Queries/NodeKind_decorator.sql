-- kind: the type of the node.
select k.*,
  (select c.id from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t join node c on c.num = t.value where t.node = k.num order by t.value limit 1) as kind
from [kernel] k
