-- Stand-in for the CRM's ticket table, in PostgreSQL on this machine.
CREATE TABLE IF NOT EXISTS tickets (id serial PRIMARY KEY, sender text, subject text, body text, mail_date timestamp);
