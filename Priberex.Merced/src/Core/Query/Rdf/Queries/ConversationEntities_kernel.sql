-- The entities occurring in conversation @id.
select distinct value as num from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] where node = (select num from node where id = @id)
