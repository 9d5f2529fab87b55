-- contact_email_*, contact_org_*, contact_phone_* (the person's phone number): the address the person used in message or conversation @id, and its organization.
select d.*,
  (select id from node where num = d.q_contact_address) as contact_email_id,
  case when d.q_contact_address is null then null else @'http://schema.merced.priberex.com/Core/2009/Class/EmailAddress' end as contact_email_kind,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = d.q_contact_address) as contact_email_name,
  (select id from node where num = d.q_contact_org) as contact_org_id,
  case when d.q_contact_org is null then null else @'http://schema.merced.priberex.com/Core/2009/Class/Organization' end as contact_org_kind,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Name] where node = d.q_contact_org) as contact_org_name,
  (select n.id from [http://schema.merced.priberex.com/Email/2009/Property/PhoneNumberOfPerson] p join node n on n.num = p.value where p.node = d.num) as contact_phone_id,
  (select @'http://schema.merced.priberex.com/Core/2009/Class/PhoneNumber' from [http://schema.merced.priberex.com/Email/2009/Property/PhoneNumberOfPerson] where node = d.num) as contact_phone_kind,
  (select m.value from [http://schema.merced.priberex.com/Email/2009/Property/PhoneNumberOfPerson] p join [http://schema.merced.priberex.com/Core/2009/Property/Name] m on m.node = p.value where p.node = d.num) as contact_phone_name
from (select e.*, (select o.value from [http://schema.merced.priberex.com/Core/2009/Property/DnsDomainOfEmailAddress] dd join [http://schema.merced.priberex.com/Core/2009/Property/OrganizationOfDnsDomain] o on o.node = dd.value where dd.node = e.q_contact_address limit 1) as q_contact_org
  from (select k.*, coalesce((select a.value from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a on a.node = p.node
    where p.value = k.num and (p.node in (select node from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfParticipant] where value = (select num from node where id = @id)) or p.node in (select node from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant] where value = (select num from node where id = @id))) limit 1),
    coalesce((select value from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson] where node = k.num), (select node from [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] where value = k.num limit 1))) as q_contact_address from [kernel] k) e) d
