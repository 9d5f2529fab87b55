-- The attachments of the messages of conversation @id.
select a.node as num from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] a
join [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] c on c.node = a.value where c.value = (select num from node where id = @id)
