-- The people taking part in message @id.
select distinct p.value as num from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfParticipant] m
join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = m.node where m.value = (select num from node where id = @id)
