-- content_text: the text of the matching document content_docid.
select k.*,
  (select value from [http://schema.merced.priberex.com/Core/2009/Property/Text] where node = k.content_docid) as content_text
from [kernel] k
