-- Orders [kernel]; the order parts come from the *_orderer resources.
select ke.*{0} from [kernel] ke{1} order by {2}
