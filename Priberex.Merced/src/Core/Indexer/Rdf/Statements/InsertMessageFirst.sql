-- The first message of each conversation by the dates of its messages.
insert or replace into [http://schema.merced.priberex.com/Email/2009/Property/HeadMessageOfConversation] (node, value)
select conversation, message from (
  select c.value as conversation, c.node as message, min(d.value)
  from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] c
  join [http://schema.merced.priberex.com/Email/2009/Property/DateTimeOfMessage] d on d.node = c.node
  group by c.value)
