-- The conversations entity @id occurs in.
select distinct node as num from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation] where value = (select num from node where id = @id)
