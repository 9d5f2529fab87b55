-- The people taking part in conversation @id.
select distinct p.value as num from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant] c
join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = c.node where c.value = (select num from node where id = @id)
