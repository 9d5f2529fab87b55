-- Nodes with no feedback below @filter_feedback_threshold, given on them or with them as object.
select ke.* from [kernel] ke where coalesce((select min(f.value) from [http://schema.merced.priberex.com/Core/2009/Property/Feedback] f
  where f.node = ke.num or f.node in (select node from [http://schema.merced.priberex.com/Core/2009/Property/ObjectResourceOfFeedback] where value = ke.num)), @filter_feedback_threshold) >= @filter_feedback_threshold
