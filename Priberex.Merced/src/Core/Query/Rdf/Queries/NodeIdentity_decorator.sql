-- id: the identity of the node.
select k.*,
  (select id from node where num = k.num) as id
from [kernel] k
