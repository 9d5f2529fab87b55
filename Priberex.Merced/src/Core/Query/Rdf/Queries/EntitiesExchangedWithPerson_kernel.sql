-- The entities exchanged with person @id.
select distinct value as num from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedAtomicOfParticipant] where node in (select node from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] where value = (select num from node where id = @id))
