-- The nodes whose name matched (name segment).
select ke.docid as num, ke.docid as content_docid, ke.rank as rank from [kernel] ke
