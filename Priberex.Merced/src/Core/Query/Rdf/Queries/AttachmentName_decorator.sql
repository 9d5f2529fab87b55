-- name: the file name of the attachment.
select k.*,
  (select t.value from [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] f join [http://schema.merced.priberex.com/Core/2009/Property/NameDocumentOfFile] d on d.node = f.value join [http://schema.merced.priberex.com/Core/2009/Property/Text] t on t.node = d.value where f.node = k.num) as name
from [kernel] k
