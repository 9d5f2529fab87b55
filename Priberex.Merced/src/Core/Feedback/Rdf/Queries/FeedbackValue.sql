-- The feedback given on node @id.
select value from [http://schema.merced.priberex.com/Core/2009/Property/Feedback] where node = (select num from node where id = @id)
