-- Tables and views that TUTORIALWIN's SQL reads and writes (PostgreSQL; safe to load again).
-- Names are unquoted, so PostgreSQL folds them to lower case as it does in the generated SQL.
SET client_min_messages = warning;
-- One table holds the rows: key AAgA, file name AAbA, content AAcA (binary, design length 1024).
CREATE TABLE IF NOT EXISTS AA1T (
    AAgA CHAR(10) NOT NULL PRIMARY KEY,
    AAbA CHAR(25),
    AAcA BYTEA
);
-- AA2V is read; AA6V is read and written (a single-table view is updatable as it is).
CREATE OR REPLACE VIEW AA2V AS SELECT AAgA, AAbA, AAcA FROM AA1T;
CREATE OR REPLACE VIEW AA6V AS SELECT AAgA, AAbA, AAcA FROM AA1T;
