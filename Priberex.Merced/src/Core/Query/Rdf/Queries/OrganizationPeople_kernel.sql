-- The people whose addresses are in a DNS domain of organization @id.
select distinct pa.person as num
from (select a.node as person, a.value as address from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson] a union select p.value, p.node from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] p union select p.value, a.value from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a on a.node = p.node) pa
join [http://schema.merced.priberex.com/Core/2009/Property/DnsDomainOfEmailAddress] d on d.node = pa.address
where d.value in (select node from [http://schema.merced.priberex.com/Core/2009/Property/OrganizationOfDnsDomain] where value = (select num from node where id = @id) union select node from [http://schema.merced.priberex.com/Core/2009/Property/SameAs] where value = (select num from node where id = @id))
