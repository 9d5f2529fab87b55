-- The exchanged nodes of the types {0} (a union of selects of type numbers).
select distinct t.node as num from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t where t.value in ({0}) and t.node in (
select value as num from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfParticipant]
union select value from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedConversationOfParticipant]
union select value from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedAtomicOfParticipant]
union select p.value from [http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant] p where p.node in (select node from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfParticipant])
union select a.value from [http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant] a where a.node in (select node from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfParticipant])
union select m.node from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] m where m.value in (select value from [http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfParticipant]))
