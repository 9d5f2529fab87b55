-- The messages of conversation @id.
select node as num from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where value = (select num from node where id = @id)
