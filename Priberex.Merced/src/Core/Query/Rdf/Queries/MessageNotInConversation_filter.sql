-- Messages outside conversation @conv_id.
select ke.* from [kernel] ke where ke.num not in (select node from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where value = (select num from node where id = @conv_id))
