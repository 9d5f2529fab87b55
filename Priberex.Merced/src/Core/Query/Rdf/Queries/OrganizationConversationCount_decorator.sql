-- conv_count: the conversations of the organization.
select k.*,
  (select count(distinct value) from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant] where node in (select a.node from [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a join [http://schema.merced.priberex.com/Core/2009/Property/DnsDomainOfEmailAddress] d on d.node = a.value where d.value in (select node from [http://schema.merced.priberex.com/Core/2009/Property/OrganizationOfDnsDomain] where value = k.num union select node from [http://schema.merced.priberex.com/Core/2009/Property/SameAs] where value = k.num))) as conv_count
from [kernel] k
