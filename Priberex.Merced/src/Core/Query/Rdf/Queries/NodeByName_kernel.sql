-- The nodes named @val.
select node as num from [http://schema.merced.priberex.com/Core/2009/Property/Name] where value = @val
