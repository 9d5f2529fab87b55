-- The short text of node @id, of its body, or of its file content.
select coalesce((select value from [http://schema.merced.priberex.com/Core/2009/Property/ShortText] where node = n.num),
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/BodyDocumentOfMessage] b join [http://schema.merced.priberex.com/Core/2009/Property/ShortText] t on t.node = b.value where b.node = n.num),
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] f join [http://schema.merced.priberex.com/Core/2009/Property/ContentDocumentOfFile] c on c.node = f.value join [http://schema.merced.priberex.com/Core/2009/Property/ShortText] t on t.node = c.value where f.node = n.num))
from node n where n.id = @id
