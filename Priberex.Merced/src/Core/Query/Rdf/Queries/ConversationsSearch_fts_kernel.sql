-- The conversations with a matching subject or message; content_docid is a matching body when there is one.
select num, coalesce(max(body_docid), max(content_docid)) as content_docid, sum(rank) as rank from (
select c.value as num, ke.docid as body_docid, ke.docid as content_docid, ke.rank as rank from [kernel] ke join [http://schema.merced.priberex.com/Email/2009/Property/BodyDocumentOfMessage] m on m.value = ke.docid join [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] c on c.node = m.node
union all select c.value, null, ke.docid, ke.rank from [kernel] ke join [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfMessage] m on m.value = ke.docid join [http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage] c on c.node = m.node
union all select s.node, null, ke.docid, ke.rank from [kernel] ke join [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfConversation] s on s.value = ke.docid)
group by num
