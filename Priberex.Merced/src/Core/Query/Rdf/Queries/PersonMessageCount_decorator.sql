-- mb_count: the messages of the person.
select k.*,
  (select count(distinct m.value) from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p join [http://schema.merced.priberex.com/Email/2009/Property/MessageOfParticipant] m on m.node = p.node where p.value = k.num) as mb_count
from [kernel] k
