-- The people of e-mail address @id.
select p.value as num from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] p where p.node = (select num from node where id = @id)
union select a.node from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson] a where a.value = (select num from node where id = @id)
union select p.value from [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = a.node where a.value = (select num from node where id = @id)
