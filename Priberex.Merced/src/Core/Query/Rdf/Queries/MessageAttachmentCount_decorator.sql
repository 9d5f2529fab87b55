-- ab_count: the attachments of the message.
select k.*,
  (select count(*) from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] where value = k.num) as ab_count
from [kernel] k
