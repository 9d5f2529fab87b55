-- The attachments whose file name or content matched.
select num, max(content_docid) as content_docid, sum(rank) as rank from (
select f.node as num, ke.docid as content_docid, ke.rank as rank from [kernel] ke join [http://schema.merced.priberex.com/Core/2009/Property/ContentDocumentOfFile] d on d.value = ke.docid join [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] f on f.value = d.node
union all select f.node, ke.docid, ke.rank from [kernel] ke join [http://schema.merced.priberex.com/Core/2009/Property/NameDocumentOfFile] d on d.value = ke.docid join [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] f on f.value = d.node)
group by num
