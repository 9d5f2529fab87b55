-- mb_count: the messages of the conversation.
select k.*,
  (select count(*) from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] where value = k.num) as mb_count
from [kernel] k
