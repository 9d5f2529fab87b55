-- The people whose name matched (name segment).
select ke.docid as num, ke.docid as content_docid, ke.rank as rank from [kernel] ke
where ke.docid in (select node from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] where value = (select num from node where id = @'http://schema.merced.priberex.com/Core/2009/Class/Person'))
