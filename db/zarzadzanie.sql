-- The shop's management logic (014/015 DbAPI) and its printouts (022 Forest.Wydruki.BazaDanych.SqlServer),
-- in PostgreSQL's dialect as the SQL Server stand-in runs it; loaded after forest.sql, whose tables it
-- uses where the code means the same table. Conventions as in forest.sql: table and column names as
-- the code's SQL spells them, folded to lower case; a procedure is the function of that name with
-- its parameters by name (OUT parameters are output parameters, a set-returning function gives a result set).
-- Named queries that forest.sql already holds for the till keep their text (ON CONFLICT DO NOTHING).

-- T-SQL compares a bit column with 0 or 1 (pos_stanowiskoPOS=0 in 022 StanowiskoDAO, ...).
CREATE OR REPLACE FUNCTION bit_rowne(a boolean, b int) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT a = (b <> 0) $$;
CREATE OR REPLACE FUNCTION bit_rozne(a boolean, b int) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT a <> (b <> 0) $$;
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '=' AND oprleft = 'boolean'::regtype AND oprright = 'int'::regtype) THEN
        CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = int, FUNCTION = bit_rowne);
        CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = int, FUNCTION = bit_rozne);
    END IF;
END $$;

-- sp_ZwrocNoweID(@nazwaTabeli, @id OUTPUT): the next id for that table, from the same counters as zwrocnoweid.
CREATE OR REPLACE FUNCTION sp_zwrocnoweid(nazwatabeli text, OUT id int) LANGUAGE sql AS $$
    SELECT zwrocnoweid(nazwatabeli)
$$;

-- Printouts: binary contents (ch__Cache), templates (wdr_Szablony; sz_IdRodzajuSzablonu 1 graphic),
-- data sources (wdr_ZrodlaDanych), a workstation's printouts (wdr__Wydruki) and its default one of
-- each printout type (wdr_WydrukiDomyslne).
CREATE TABLE IF NOT EXISTS ch__cache (ch_id serial PRIMARY KEY, ch_dane bytea);
CREATE TABLE IF NOT EXISTS wdr_szablony (
    sz_id serial PRIMARY KEY,
    sz_nazwa text NOT NULL,
    sz_idrodzajuszablonu int NOT NULL,
    sz_systemowy boolean NOT NULL DEFAULT false,
    sz_cacheid int REFERENCES ch__cache
);
CREATE TABLE IF NOT EXISTS wdr_zrodladanych (
    zd_id serial PRIMARY KEY,
    zd_nazwa text NOT NULL,
    zd_systemowe boolean NOT NULL DEFAULT false,
    zd_cacheid int REFERENCES ch__cache
);
CREATE TABLE IF NOT EXISTS wdr__wydruki (
    wdr_id int PRIMARY KEY,
    wdr_nazwa text NOT NULL,
    wdr_drukarka text NOT NULL DEFAULT '',
    wdr_idstanowiska int NOT NULL REFERENCES pdm_stanowiska ON DELETE CASCADE,
    wdr_idtypuwydruku int NOT NULL,
    wdr_idzrodladanych int NOT NULL REFERENCES wdr_zrodladanych,
    wdr_idszablonu int NOT NULL REFERENCES wdr_szablony,
    wdr_liczbakopii int NOT NULL DEFAULT 1,
    wdr_systemowy boolean NOT NULL DEFAULT false
);
CREATE TABLE IF NOT EXISTS wdr_wydrukidomyslne (
    wdo_idstanowiska int NOT NULL REFERENCES pdm_stanowiska ON DELETE CASCADE,
    wdo_idtypuwydruku int NOT NULL,
    wdo_idwydruku int NOT NULL REFERENCES wdr__wydruki ON DELETE CASCADE,
    PRIMARY KEY (wdo_idstanowiska, wdo_idtypuwydruku)
);

CREATE OR REPLACE FUNCTION sp_dodajszablonwydruku(nazwaszablonu text, typszablonu int, daneszablonu bytea, systemowy boolean, OUT idszablonu int)
LANGUAGE sql AS $$
    WITH c AS (INSERT INTO ch__cache (ch_dane) VALUES (daneszablonu) RETURNING ch_id)
    INSERT INTO wdr_szablony (sz_nazwa, sz_idrodzajuszablonu, sz_systemowy, sz_cacheid)
    SELECT nazwaszablonu, typszablonu, coalesce(systemowy, false), ch_id FROM c
    RETURNING sz_id
$$;
CREATE OR REPLACE FUNCTION sp_zmienszablonwydruku(idszablonu int, nazwaszablonu text, typszablonu int, daneszablonu bytea, systemowy boolean)
RETURNS void LANGUAGE sql AS $$
    UPDATE ch__cache SET ch_dane = daneszablonu FROM wdr_szablony s WHERE s.sz_id = idszablonu AND ch_id = s.sz_cacheid;
    UPDATE wdr_szablony SET sz_nazwa = nazwaszablonu, sz_idrodzajuszablonu = typszablonu, sz_systemowy = coalesce(systemowy, false)
    WHERE sz_id = idszablonu;
$$;
CREATE OR REPLACE FUNCTION sp_usunszablonwydruku(idszablonu int) RETURNS void LANGUAGE sql AS $$
    WITH s AS (DELETE FROM wdr_szablony WHERE sz_id = idszablonu RETURNING sz_cacheid)
    DELETE FROM ch__cache WHERE ch_id IN (SELECT sz_cacheid FROM s);
$$;

CREATE OR REPLACE FUNCTION sp_dodajzrodlodanychwydruku(nazwa text, dane bytea, systemowe boolean, OUT idzrodladanych int) LANGUAGE sql AS $$
    WITH c AS (INSERT INTO ch__cache (ch_dane) VALUES (dane) RETURNING ch_id)
    INSERT INTO wdr_zrodladanych (zd_nazwa, zd_systemowe, zd_cacheid) SELECT nazwa, coalesce(systemowe, false), ch_id FROM c
    RETURNING zd_id
$$;
CREATE OR REPLACE FUNCTION sp_zmienzrodlodanychwydruku(idzrodladanych int, nazwa text, dane bytea, systemowe boolean) RETURNS void LANGUAGE sql AS $$
    UPDATE ch__cache SET ch_dane = dane FROM wdr_zrodladanych z WHERE z.zd_id = idzrodladanych AND ch_id = z.zd_cacheid;
    UPDATE wdr_zrodladanych SET zd_nazwa = nazwa, zd_systemowe = coalesce(systemowe, false) WHERE zd_id = idzrodladanych;
$$;
CREATE OR REPLACE FUNCTION sp_usunzrodlodanychwydruku(idzrodladanych int) RETURNS void LANGUAGE sql AS $$
    WITH z AS (DELETE FROM wdr_zrodladanych WHERE zd_id = idzrodladanych RETURNING zd_cacheid)
    DELETE FROM ch__cache WHERE ch_id IN (SELECT zd_cacheid FROM z);
$$;

-- A workstation's printouts, wdr_Domyslny 1 for the default one of its type.
CREATE OR REPLACE FUNCTION sp_zwrocwydrukistanowiska(idstanowiska int)
RETURNS TABLE (wdr_id int, wdr_nazwa text, wdr_drukarka text, wdr_idstanowiska int, wdr_idtypuwydruku int, wdr_idzrodladanych int,
               wdr_idszablonu int, wdr_liczbakopii int, wdr_systemowy boolean, wdr_domyslny int) LANGUAGE sql AS $$
    SELECT w.wdr_id, w.wdr_nazwa, w.wdr_drukarka, w.wdr_idstanowiska, w.wdr_idtypuwydruku, w.wdr_idzrodladanych, w.wdr_idszablonu,
           w.wdr_liczbakopii, w.wdr_systemowy, CASE WHEN d.wdo_idwydruku IS NULL THEN 0 ELSE 1 END
    FROM wdr__wydruki w
    LEFT JOIN wdr_wydrukidomyslne d ON d.wdo_idwydruku = w.wdr_id
    WHERE w.wdr_idstanowiska = idstanowiska ORDER BY w.wdr_id
$$;
-- Adds the printout under the id from sp_ZwrocNoweID, or changes it; @czyDomyslny makes it the default of its type.
CREATE OR REPLACE FUNCTION sp_dodajlubzamienwydruk(idwydruku int, drukarka text, idstanowiska int, idtypuwydruku int, idzrodladanych int,
    idszablonu int, nazwawydruku text, liczbakopii int, czydomyslny boolean) RETURNS void LANGUAGE sql AS $$
    INSERT INTO wdr__wydruki (wdr_id, wdr_nazwa, wdr_drukarka, wdr_idstanowiska, wdr_idtypuwydruku, wdr_idzrodladanych, wdr_idszablonu, wdr_liczbakopii)
    VALUES (idwydruku, nazwawydruku, coalesce(drukarka, ''), idstanowiska, idtypuwydruku, idzrodladanych, idszablonu, coalesce(liczbakopii, 1))
    ON CONFLICT (wdr_id) DO UPDATE SET wdr_nazwa = EXCLUDED.wdr_nazwa, wdr_drukarka = EXCLUDED.wdr_drukarka,
        wdr_idstanowiska = EXCLUDED.wdr_idstanowiska, wdr_idtypuwydruku = EXCLUDED.wdr_idtypuwydruku,
        wdr_idzrodladanych = EXCLUDED.wdr_idzrodladanych, wdr_idszablonu = EXCLUDED.wdr_idszablonu, wdr_liczbakopii = EXCLUDED.wdr_liczbakopii;
    DELETE FROM wdr_wydrukidomyslne WHERE wdo_idwydruku = idwydruku AND NOT coalesce(czydomyslny, false);
    INSERT INTO wdr_wydrukidomyslne (wdo_idstanowiska, wdo_idtypuwydruku, wdo_idwydruku)
    SELECT idstanowiska, idtypuwydruku, idwydruku WHERE coalesce(czydomyslny, false)
    ON CONFLICT (wdo_idstanowiska, wdo_idtypuwydruku) DO UPDATE SET wdo_idwydruku = EXCLUDED.wdo_idwydruku;
$$;
CREATE OR REPLACE FUNCTION sp_usunwydruk(idwydruku int) RETURNS void LANGUAGE sql AS $$
    DELETE FROM wdr__wydruki WHERE wdr_id = idwydruku;
$$;

-- sp_UstawHasloUzytkownikom(@haslo): every user gets that password (a new database).
CREATE OR REPLACE FUNCTION sp_ustawhaslouzytkownikom(haslo text) RETURNS void LANGUAGE sql AS $$ UPDATE pdm_uzytkownicy SET uzt_haslo = haslo $$;
