-- The attachments of message @id.
select node as num from [http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment] where value = (select num from node where id = @id)
