-- The organizations of the DNS domains of the addresses of person @id.
select distinct o.value as num
from (select a.node as person, a.value as address from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson] a union select p.value, p.node from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] p union select p.value, a.value from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a on a.node = p.node) pa
join [http://schema.merced.priberex.com/Core/2009/Property/DnsDomainOfEmailAddress] d on d.node = pa.address
join (select node, value from [http://schema.merced.priberex.com/Core/2009/Property/OrganizationOfDnsDomain] union select node, value from [http://schema.merced.priberex.com/Core/2009/Property/SameAs]) o on o.node = d.value
where pa.person = (select num from node where id = @id)
