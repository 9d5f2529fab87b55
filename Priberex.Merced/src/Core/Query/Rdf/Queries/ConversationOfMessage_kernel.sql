-- The conversation of message @id.
select value as num from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where node = (select num from node where id = @id)
