-- The conversations person @id takes part in.
select distinct c.value as num from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p
join [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant] c on c.node = p.node where p.value = (select num from node where id = @id)
