-- em_msg_weight, em_conv_weight: the weights of the entity among messages and conversations.
select k.*,
  (select value from [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages] where node = k.num) as em_msg_weight,
  (select value from [http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations] where node = k.num) as em_conv_weight
from [kernel] k
