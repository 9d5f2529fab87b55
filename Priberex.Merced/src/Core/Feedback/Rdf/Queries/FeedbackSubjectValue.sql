-- The feedback on object @object_id with subject @subject_id.
select f.value from [http://schema.merced.priberex.com/Core/2009/Property/Feedback] f join [http://schema.merced.priberex.com/Core/2009/Property/ObjectResourceOfFeedback] o on o.node = f.node join [http://schema.merced.priberex.com/Core/2009/Property/SubjectResourceOfFeedback] s on s.node = f.node
where o.value = (select num from node where id = @object_id) and s.value = (select num from node where id = @subject_id)
