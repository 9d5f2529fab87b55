-- The entities occurring in message @id.
select distinct value as num from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage] where node = (select num from node where id = @id)
