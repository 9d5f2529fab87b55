-- Participants of messages that have both a person and an address (type {0}) make the address a
-- person appears with most often its primary address, and the person an address appears with
-- most often its primary person.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson] (node, value)
select person, address from (
  select person, address, max(n) from (
    select p.value as person, a.value as address, count(*) as n
    from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t
    join [http://schema.merced.priberex.com/Email/2009/Property/MessageOfParticipant] m on m.node = t.node
    join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = t.node
    join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a on a.node = t.node
    where t.value = {0}
    group by p.value, a.value)
  group by person)
;
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress] (node, value)
select address, person from (
  select address, person, max(n) from (
    select p.value as person, a.value as address, count(*) as n
    from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t
    join [http://schema.merced.priberex.com/Email/2009/Property/MessageOfParticipant] m on m.node = t.node
    join [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p on p.node = t.node
    join [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a on a.node = t.node
    where t.value = {0}
    group by p.value, a.value)
  group by address)
