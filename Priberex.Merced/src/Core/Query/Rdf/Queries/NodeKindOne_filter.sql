-- Nodes of type number @num.
select ke.* from [kernel] ke where ke.num in (select node from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] where value = @num)
