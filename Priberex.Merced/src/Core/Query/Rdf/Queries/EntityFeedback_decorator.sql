-- feedback: the feedback given on the entity.
select k.*,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Feedback] where node = k.num) as feedback
from [kernel] k
