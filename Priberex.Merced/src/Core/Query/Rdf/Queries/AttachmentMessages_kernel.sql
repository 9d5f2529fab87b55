-- The messages that carry attachment @id or another attachment of the same file.
select value as num from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] where node = (select num from node where id = @id)
union select m.value from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] m join [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] f on f.node = m.node
where f.value in (select value from [http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment] where node = (select num from node where id = @id))
