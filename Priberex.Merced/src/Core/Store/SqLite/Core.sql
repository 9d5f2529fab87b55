-- Schema of a new index store (SqLiteStore).
-- node: every node, key and class, numbered; id is the node's Identity bytes.
create table node (num integer primary key, id blob not null unique);
-- key: the declared keys; the values of key n are in table key{n} (node, value).
create table key (num integer primary key references node (num), type text not null);
-- empty: stands for a key alias that is not declared yet, so a query over it finds nothing.
create table empty (node integer, value);
