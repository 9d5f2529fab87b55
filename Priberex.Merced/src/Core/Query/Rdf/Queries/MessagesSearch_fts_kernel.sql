-- The messages whose subject or body matched; content_docid is the matching document, the body when it matched.
select num, coalesce(max(body_docid), max(content_docid)) as content_docid, sum(rank) as rank from (
select m.node as num, ke.docid as body_docid, ke.docid as content_docid, ke.rank as rank from [kernel] ke join [http://schema.merced.priberex.com/Email/2009/Property/BodyDocumentOfMessage] m on m.value = ke.docid
union all select m.node, null, ke.docid, ke.rank from [kernel] ke join [http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfMessage] m on m.value = ke.docid)
group by num
