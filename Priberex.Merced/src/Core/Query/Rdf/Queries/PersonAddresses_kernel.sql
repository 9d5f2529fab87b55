-- The e-mail addresses of person @id: its primary address, addresses naming it primary, and the addresses it used as a participant.
select a.value as num from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson] a where a.node = (select num from node where id = @id)
union select p.node from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] p where p.value = (select num from node where id = @id)
union select a.value from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a on a.node = p.node where p.value = (select num from node where id = @id)
