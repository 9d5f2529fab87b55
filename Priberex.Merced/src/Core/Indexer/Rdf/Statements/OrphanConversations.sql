-- Conversations (nodes of type {0}) that no message belongs to any more.
select n.id
from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t
join node n on n.num = t.node
where t.value = {0} and t.node not in (select value from [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage])
