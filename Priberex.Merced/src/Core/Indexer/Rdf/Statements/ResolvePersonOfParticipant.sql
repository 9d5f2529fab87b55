-- A participant known by its address only (type {0}) takes the primary person of that address, once one is
-- known, and becomes resolved (type {1}).
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] (node, value)
select t.node, r.value
from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t
join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] k on k.node = t.node
join [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] r on r.node = k.value
where t.value = {0};
insert or ignore into [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] (node, value)
select t.node, {1}
from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t
join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] k on k.node = t.node
join [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] r on r.node = k.value
where t.value = {0}
