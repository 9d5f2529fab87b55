-- subject: the subject of the message.
select k.*,
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfMessage] s join [http://schema.merced.priberex.com/Core/2009/Property/Text] t on t.node = s.value where s.node = k.num) as subject
from [kernel] k
