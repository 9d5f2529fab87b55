-- The occurrence magnitude and average of message @id.
select coalesce((select value from [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceMagnitude] where node = n.num), 0.0), coalesce((select value from [http://schema.merced.priberex.com/Email/2009/Property/OccurrenceAverage] where node = n.num), 0.0)
from node n where n.id = @id
