-- preview_text: the short text of the body.
select k.*,
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/BodyDocumentOfMessage] b join [http://schema.merced.priberex.com/Core/2009/Property/ShortText] t on t.node = b.value where b.node = k.num) as preview_text
from [kernel] k
