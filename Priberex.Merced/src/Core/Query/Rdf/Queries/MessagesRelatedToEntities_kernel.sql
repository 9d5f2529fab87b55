-- The messages the entities {0} (parameters @eid0, @eid1...) occur in, ranked by how many occur.
select node as num, count(*) * 1.0 as rank from [http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage]
where value in (select num from node where id in ({0}))
group by node
