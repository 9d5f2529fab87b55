-- feedback: the feedback given on the node as object with node @id as subject.
select k.*,
  (select f.value from [http://schema.merced.priberex.com/Core/2009/Property/Feedback] f join [http://schema.merced.priberex.com/Core/2009/Property/ObjectResourceOfFeedback] o on o.node = f.node join [http://schema.merced.priberex.com/Core/2009/Property/SubjectResourceOfFeedback] s on s.node = f.node
    where o.value = k.num and s.value = (select num from node where id = @id)) as feedback
from [kernel] k
