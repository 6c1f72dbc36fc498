-- Seed data of the application server stand-in (stubs/AppServer), run at start into a new SQLite database.
-- app_users: who may log in (password in plain text; the client sends its MD5, Hashing.GetHash).
-- app_procedures: each stored procedure a command may name, kept as SQLite SQL. Input parameters bind by name
-- (:p_kind); the output parameters take the result sets in order: a cursor all the rows of one, any other
-- output the first value of one.
CREATE TABLE app_users (login TEXT PRIMARY KEY, password TEXT NOT NULL, user_id INTEGER NOT NULL, description TEXT NOT NULL);
INSERT INTO app_users VALUES
  ('ivanov', 'ivanov123', 101, 'Иванов И. И., отдел тарифов'),
  ('petrova', 'petrova456', 102, 'Петрова А. С., бухгалтерия');

CREATE TABLE docs (id INTEGER PRIMARY KEY, kind TEXT NOT NULL, title TEXT NOT NULL, amount NUMERIC NOT NULL, created TEXT NOT NULL);
INSERT INTO docs (kind, title, amount, created) VALUES
  ('act', 'Акт сверки за январь', 1250.50, '2024-01-31'),
  ('act', 'Акт сверки за февраль', 980.00, '2024-02-29'),
  ('invoice', 'Счёт № 17', 15000.00, '2024-02-10'),
  ('invoice', 'Счёт № 18', 7200.25, '2024-03-05'),
  ('invoice', 'Счёт № 19', 310.00, '2024-03-20'),
  ('report', 'Отчёт о потреблении за I квартал', 0, '2024-04-01');

CREATE TABLE app_procedures (name TEXT PRIMARY KEY, sql TEXT NOT NULL);
INSERT INTO app_procedures VALUES
  ('PKG.GET_DOCS', 'SELECT id, kind, title, amount, created FROM docs WHERE kind = :p_kind ORDER BY id'),
  ('PKG.ADD_DOC', 'INSERT INTO docs (kind, title, amount, created) VALUES (:p_kind, :p_title, :p_amount, date(''now''));
                   SELECT last_insert_rowid()'),
  ('PKG.COUNT_DOCS', 'SELECT count(*) FROM docs WHERE kind = :p_kind');
