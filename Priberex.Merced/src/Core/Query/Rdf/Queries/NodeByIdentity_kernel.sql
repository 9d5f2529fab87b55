-- The node with identity @id.
select num from node where id = @id
