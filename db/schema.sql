-- The tables that the Lot Count Report reads.
CREATE TABLE IF NOT EXISTS lot (
    id            integer PRIMARY KEY,
    name          varchar(60) NOT NULL,
    rate_group_id integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS lotaccum (
    lot_id    integer NOT NULL REFERENCES lot (id),
    rep_time  timestamp NOT NULL,
    lot_count integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS card_type (
    id   integer PRIMARY KEY,
    name varchar(60) NOT NULL
);

CREATE TABLE IF NOT EXISTS card_pool (
    id   integer PRIMARY KEY,
    name varchar(60) NOT NULL
);

CREATE TABLE IF NOT EXISTS card (
    number       bigint PRIMARY KEY,
    type_id      integer REFERENCES card_type (id),
    group_id     integer REFERENCES card_pool (id),
    descr        varchar(100),
    start_dt     timestamp,
    exp_iry      timestamp,
    debit_left   bigint,
    last_name    varchar(60),
    first_name   varchar(60),
    str_eet      varchar(100),
    ci_ty        varchar(60),
    post_code    varchar(20),
    phone_res    varchar(30),
    phone_bus    varchar(30),
    license_1    varchar(30),
    license_2    varchar(30),
    company_name varchar(100),
    misc_1       varchar(100),
    misc_2       varchar(100),
    misc_3       varchar(100),
    misc_4       varchar(100)
);
