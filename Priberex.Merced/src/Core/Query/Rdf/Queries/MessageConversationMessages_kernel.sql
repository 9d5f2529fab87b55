-- The other messages of the conversation of message @id.
select node as num from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage]
where value = (select value from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where node = (select num from node where id = @id)) and node <> (select num from node where id = @id)
