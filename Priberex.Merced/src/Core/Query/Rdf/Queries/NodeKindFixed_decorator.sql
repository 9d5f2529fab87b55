-- kind: the type {0} for every row.
select k.*,
  @'{0}' as kind
from [kernel] k
