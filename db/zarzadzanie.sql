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

-- CHARINDEX(szukany, tekst[, od]): the 1-based position (searched from od), 0 if absent.
CREATE OR REPLACE FUNCTION charindex(szukany text, tekst text) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT strpos(tekst, szukany) $$;
CREATE OR REPLACE FUNCTION charindex(szukany text, tekst text, od int) RETURNS int LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN strpos(substr(tekst, greatest(od, 1)), szukany) = 0 THEN 0 ELSE strpos(substr(tekst, greatest(od, 1)), szukany) + greatest(od, 1) - 1 END
$$;
-- SERVERPROPERTY('ProductVersion'), which creating a database (015 ZalozPlikBazy) reads: the server's own version.
CREATE OR REPLACE FUNCTION serverproperty(nazwa text) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT CASE lower(nazwa) WHEN 'productversion' THEN current_setting('server_version') END
$$;
-- master.sys.master_files, which the restore (014 PobierzSciezkeMDF) reads for the server's data folder:
-- the master database (id 1) has its data file (id 1, master.mdf as SQL Server names it) in PostgreSQL's
-- data directory (readable with pg_read_all_settings, which stubs/SqlServer/przygotuj-baze.sh grants).
CREATE OR REPLACE VIEW sys.master_files AS
SELECT 1 AS database_id, 1 AS file_id, 'master'::text AS name, current_setting('data_directory') || '/master.mdf' AS physical_name;

-- sp_ZwrocNoweID(@nazwaTabeli, @id OUTPUT): the next id for that table, from the same counters as zwrocnoweid.
CREATE OR REPLACE FUNCTION sp_zwrocnoweid(nazwatabeli text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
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

CREATE OR REPLACE FUNCTION sp_dodajszablonwydruku(nazwaszablonu text DEFAULT NULL, typszablonu int DEFAULT NULL, daneszablonu bytea DEFAULT NULL,
    systemowy boolean DEFAULT NULL, OUT idszablonu int)
LANGUAGE sql AS $$
    WITH c AS (INSERT INTO ch__cache (ch_dane) VALUES (daneszablonu) RETURNING ch_id)
    INSERT INTO wdr_szablony (sz_nazwa, sz_idrodzajuszablonu, sz_systemowy, sz_cacheid)
    SELECT nazwaszablonu, typszablonu, coalesce(systemowy, false), ch_id FROM c
    RETURNING sz_id
$$;
CREATE OR REPLACE FUNCTION sp_zmienszablonwydruku(idszablonu int DEFAULT NULL, nazwaszablonu text DEFAULT NULL, typszablonu int DEFAULT NULL,
    daneszablonu bytea DEFAULT NULL, systemowy boolean DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE ch__cache SET ch_dane = daneszablonu FROM wdr_szablony s WHERE s.sz_id = idszablonu AND ch_id = s.sz_cacheid;
    UPDATE wdr_szablony SET sz_nazwa = nazwaszablonu, sz_idrodzajuszablonu = typszablonu, sz_systemowy = coalesce(systemowy, false)
    WHERE sz_id = idszablonu;
$$;
CREATE OR REPLACE FUNCTION sp_usunszablonwydruku(idszablonu int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    WITH s AS (DELETE FROM wdr_szablony WHERE sz_id = idszablonu RETURNING sz_cacheid)
    DELETE FROM ch__cache WHERE ch_id IN (SELECT sz_cacheid FROM s);
$$;

CREATE OR REPLACE FUNCTION sp_dodajzrodlodanychwydruku(nazwa text DEFAULT NULL, dane bytea DEFAULT NULL, systemowe boolean DEFAULT NULL,
    OUT idzrodladanych int) LANGUAGE sql AS $$
    WITH c AS (INSERT INTO ch__cache (ch_dane) VALUES (dane) RETURNING ch_id)
    INSERT INTO wdr_zrodladanych (zd_nazwa, zd_systemowe, zd_cacheid) SELECT nazwa, coalesce(systemowe, false), ch_id FROM c
    RETURNING zd_id
$$;
CREATE OR REPLACE FUNCTION sp_zmienzrodlodanychwydruku(idzrodladanych int DEFAULT NULL, nazwa text DEFAULT NULL, dane bytea DEFAULT NULL,
    systemowe boolean DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE ch__cache SET ch_dane = dane FROM wdr_zrodladanych z WHERE z.zd_id = idzrodladanych AND ch_id = z.zd_cacheid;
    UPDATE wdr_zrodladanych SET zd_nazwa = nazwa, zd_systemowe = coalesce(systemowe, false) WHERE zd_id = idzrodladanych;
$$;
CREATE OR REPLACE FUNCTION sp_usunzrodlodanychwydruku(idzrodladanych int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    WITH z AS (DELETE FROM wdr_zrodladanych WHERE zd_id = idzrodladanych RETURNING zd_cacheid)
    DELETE FROM ch__cache WHERE ch_id IN (SELECT zd_cacheid FROM z);
$$;

-- A workstation's printouts, wdr_Domyslny 1 for the default one of its type.
CREATE OR REPLACE FUNCTION sp_zwrocwydrukistanowiska(idstanowiska int DEFAULT NULL)
RETURNS TABLE (wdr_id int, wdr_nazwa text, wdr_drukarka text, wdr_idstanowiska int, wdr_idtypuwydruku int, wdr_idzrodladanych int,
               wdr_idszablonu int, wdr_liczbakopii int, wdr_systemowy boolean, wdr_domyslny int) LANGUAGE sql AS $$
    SELECT w.wdr_id, w.wdr_nazwa, w.wdr_drukarka, w.wdr_idstanowiska, w.wdr_idtypuwydruku, w.wdr_idzrodladanych, w.wdr_idszablonu,
           w.wdr_liczbakopii, w.wdr_systemowy, CASE WHEN d.wdo_idwydruku IS NULL THEN 0 ELSE 1 END
    FROM wdr__wydruki w
    LEFT JOIN wdr_wydrukidomyslne d ON d.wdo_idwydruku = w.wdr_id
    WHERE w.wdr_idstanowiska = idstanowiska ORDER BY w.wdr_id
$$;
-- Adds the printout under the id from sp_ZwrocNoweID, or changes it; @czyDomyslny makes it the default of its type.
CREATE OR REPLACE FUNCTION sp_dodajlubzamienwydruk(idwydruku int DEFAULT NULL, drukarka text DEFAULT NULL, idstanowiska int DEFAULT NULL,
    idtypuwydruku int DEFAULT NULL, idzrodladanych int DEFAULT NULL, idszablonu int DEFAULT NULL, nazwawydruku text DEFAULT NULL,
    liczbakopii int DEFAULT NULL, czydomyslny boolean DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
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
CREATE OR REPLACE FUNCTION sp_usunwydruk(idwydruku int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM wdr__wydruki WHERE wdr_id = idwydruku;
$$;
-- sp_ZmienWydrukiGraficzneNa2013: each workstation's newest system printout of each type becomes its default.
CREATE OR REPLACE FUNCTION sp_zmienwydrukigraficznena2013() RETURNS void LANGUAGE sql AS $$
    INSERT INTO wdr_wydrukidomyslne (wdo_idstanowiska, wdo_idtypuwydruku, wdo_idwydruku)
    SELECT DISTINCT ON (wdr_idstanowiska, wdr_idtypuwydruku) wdr_idstanowiska, wdr_idtypuwydruku, wdr_id FROM wdr__wydruki
    WHERE wdr_systemowy ORDER BY wdr_idstanowiska, wdr_idtypuwydruku, wdr_id DESC
    ON CONFLICT (wdo_idstanowiska, wdo_idtypuwydruku) DO UPDATE SET wdo_idwydruku = EXCLUDED.wdo_idwydruku;
$$;

-- The default graphic printout of each kind that the code prints (ManagerWydrukow.Drukuj takes the
-- workstation's default of the kind): a system template per kind that prints the kind's name and the
-- original/copy mark, over an empty data source, held by the pattern workstation (pos_Wzorzec), whose
-- default printouts a new workstation gets copies of (wstawstanowisko, wydrukiwzorca).
CREATE OR REPLACE FUNCTION wydrukiwzorca(posid int) RETURNS void LANGUAGE sql AS $$
    WITH k AS (INSERT INTO wdr__wydruki (wdr_id, wdr_nazwa, wdr_drukarka, wdr_idstanowiska, wdr_idtypuwydruku, wdr_idzrodladanych, wdr_idszablonu, wdr_liczbakopii, wdr_systemowy)
               SELECT zwrocnoweid('wdr__wydruki'), w.wdr_nazwa, w.wdr_drukarka, posid, w.wdr_idtypuwydruku, w.wdr_idzrodladanych, w.wdr_idszablonu, w.wdr_liczbakopii, w.wdr_systemowy
               FROM wdr__wydruki w JOIN wdr_wydrukidomyslne d ON d.wdo_idwydruku = w.wdr_id JOIN pdm_stanowiska p ON p.pos_id = d.wdo_idstanowiska
               WHERE p.pos_wzorzec AND p.pos_id <> posid
               RETURNING wdr_id, wdr_idtypuwydruku)
    INSERT INTO wdr_wydrukidomyslne (wdo_idstanowiska, wdo_idtypuwydruku, wdo_idwydruku) SELECT posid, k.wdr_idtypuwydruku, k.wdr_id FROM k;
$$;
DO $$
BEGIN
    IF EXISTS (SELECT 1 FROM pdm_stanowiska WHERE pos_wzorzec) THEN RETURN; END IF;
    INSERT INTO pdm_stanowiska (pos_nazwa, pos_nazwasieciowa, pos_stanowiskopos, pos_wzorzec) VALUES ('Wzorzec stanowiska', '', false, true);
    PERFORM sp_dodajzrodlodanychwydruku('Brak danych', convert_to('<p:data-set xmlns:p="http://www.insert.com.pl/PrintDataSource"><dane/></p:data-set>', 'UTF8'), true);
    CREATE TEMP TABLE rodzaje_wydrukow (typ int, nazwa text) ON COMMIT DROP;
    INSERT INTO rodzaje_wydrukow VALUES
(1, 'Faktura sprzedaży'), (2, 'Paragon'), (3, 'Paragon imienny'), (4, 'Otwarcie sprzedaży'),
(5, 'Zamknięcie sprzedaży'), (6, 'Pobranie gotówki'), (7, 'Inwentaryzacja'), (8, 'MM'),
(9, 'PZ'), (10, 'Inwentaryzacja wewnętrzna'), (11, 'Zwrot do magazynu'), (12, 'Zwrot do dostawcy'),
(13, 'Przyjęcie zewnętrzne automatyczne'), (14, 'Przyjęcie zewnętrzne VAT'), (15, 'Przesort'), (26, 'Faktura detaliczna'),
(27, 'Faktura uproszczona'), (28, 'Bilans opakowań - raport rozszerzony'), (29, 'Bilans opakowań - raport uproszczony'), (34, 'Dokument informacyjny'),
(52, 'Rezerwacja'), (54, 'Zamówienie');
    PERFORM sp_dodajszablonwydruku(k.nazwa, 1, convert_to('<XtraReport><Parameter Name="oryginalKopia"/><Text>' || k.nazwa || ' [oryginalKopia]</Text></XtraReport>', 'UTF8'), true)
    FROM rodzaje_wydrukow k ORDER BY k.typ;
    INSERT INTO wdr__wydruki (wdr_id, wdr_nazwa, wdr_idstanowiska, wdr_idtypuwydruku, wdr_idzrodladanych, wdr_idszablonu, wdr_systemowy)
    SELECT zwrocnoweid('wdr__wydruki'), s.sz_nazwa, p.pos_id, k.typ, (SELECT max(zd_id) FROM wdr_zrodladanych), s.sz_id, true
    FROM rodzaje_wydrukow k
    JOIN wdr_szablony s ON s.sz_nazwa = k.nazwa AND s.sz_systemowy JOIN pdm_stanowiska p ON p.pos_wzorzec;
    INSERT INTO wdr_wydrukidomyslne (wdo_idstanowiska, wdo_idtypuwydruku, wdo_idwydruku)
    SELECT w.wdr_idstanowiska, w.wdr_idtypuwydruku, w.wdr_id FROM wdr__wydruki w JOIN pdm_stanowiska p ON p.pos_id = w.wdr_idstanowiska AND p.pos_wzorzec;
END $$;

-- sp_UstawHasloUzytkownikom(@haslo): every user gets that password (a new database).
CREATE OR REPLACE FUNCTION sp_ustawhaslouzytkownikom(haslo text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$ UPDATE pdm_uzytkownicy SET uzt_haslo = haslo $$;

-- Users, roles and permissions (015 DbAPI.Uzytkownicy, DbAPI.RoleIFormyPlatnosci). A user's own changes to his role's
-- permissions (wlaczone: added or taken away), the external trade system's permissions of a user.
ALTER TABLE role ADD COLUMN IF NOT EXISTS opis text NOT NULL DEFAULT '';
ALTER TABLE pdm_uzytkownicy ADD COLUMN IF NOT EXISTS uzt_status boolean NOT NULL DEFAULT true;
ALTER TABLE pdm_uzytkownicy ADD COLUMN IF NOT EXISTS uzt_usuniety boolean NOT NULL DEFAULT false;
ALTER TABLE pdm_uzytkownicy ADD COLUMN IF NOT EXISTS uzt_haslozewn text;
CREATE TABLE IF NOT EXISTS uzytkownicy_uprawnienia (
    uzytkownik_id int NOT NULL REFERENCES pdm_uzytkownicy ON DELETE CASCADE,
    uprawnienie_id int NOT NULL REFERENCES uprawnienia,
    wlaczone boolean NOT NULL,
    zlecajacy_id int REFERENCES pdm_uzytkownicy,
    PRIMARY KEY (uzytkownik_id, uprawnienie_id)
);
CREATE TABLE IF NOT EXISTS uzytkownicy_uprawnienia_sh (
    uzytkownik_id int NOT NULL REFERENCES pdm_uzytkownicy ON DELETE CASCADE,
    uprawnienie_id int NOT NULL,
    PRIMARY KEY (uzytkownik_id, uprawnienie_id)
);

-- czypoprawnedanelogowania(@id, @haslo, @wynik OUTPUT): 1 when the active user has that password (its MD5).
CREATE OR REPLACE FUNCTION czypoprawnedanelogowania(id int DEFAULT NULL, haslo text DEFAULT NULL, OUT wynik int) LANGUAGE sql AS $$
    SELECT count(*)::int FROM pdm_uzytkownicy u
    WHERE u.uzt_id = czypoprawnedanelogowania.id AND u.uzt_status AND NOT u.uzt_usuniety AND u.uzt_haslo = czypoprawnedanelogowania.haslo
$$;
CREATE OR REPLACE FUNCTION zmiendaneuzytkownika(uzytkownikid int DEFAULT NULL, status boolean DEFAULT NULL, zdjecie bytea DEFAULT NULL,
    paramlogbilans boolean DEFAULT NULL, paramwylogbilans boolean DEFAULT NULL, nazwasieciowa text DEFAULT NULL, pin text DEFAULT NULL,
    haslo text DEFAULT NULL, login text DEFAULT NULL, rolaid int DEFAULT NULL, kod text DEFAULT NULL, dokdomyslny int DEFAULT NULL,
    domyslnyuproszczony boolean DEFAULT NULL, rabatmax numeric DEFAULT NULL, cenamax numeric DEFAULT NULL, dokmax int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_uzytkownicy SET uzt_status = coalesce(status, uzt_status), uzt_zdjecie = zdjecie,
        uzt_sesjalogbilans = coalesce(paramlogbilans, false), uzt_sesjawylogbilans = coalesce(paramwylogbilans, false),
        uzt_nazwasieciowa = nazwasieciowa, uzt_pin = pin, uzt_haslo = coalesce(haslo, uzt_haslo), uzt_login = coalesce(login, uzt_login),
        uzt_rolaid = rolaid, uzt_kod = kod, uzt_dokdomyslny = dokdomyslny,
        uzt_domyslnydokuproszczony = coalesce(domyslnyuproszczony, false), uzt_rabatmax = coalesce(rabatmax, 0),
        uzt_cenamax = coalesce(cenamax, 0), uzt_dokumentymaks = coalesce(dokmax, 1)
    WHERE uzt_id = uzytkownikid;
    DELETE FROM uzytkownicy_uprawnienia WHERE uzytkownik_id = uzytkownikid;
$$;
-- @wlacz 1: the user gets the permission beyond his role, 0: it is taken away from him.
CREATE OR REPLACE FUNCTION zmienuprawnienieuzytkownika(uzytkownikid int DEFAULT NULL, uprawnienieid int DEFAULT NULL, wlacz boolean DEFAULT NULL,
    zlecajacy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO uzytkownicy_uprawnienia VALUES (uzytkownikid, uprawnienieid, wlacz, zlecajacy)
    ON CONFLICT (uzytkownik_id, uprawnienie_id) DO UPDATE SET wlaczone = EXCLUDED.wlaczone, zlecajacy_id = EXCLUDED.zlecajacy_id;
$$;
-- The permissions of the user's role: Wlaczone 1, or 0 when taken away from him.
CREATE OR REPLACE FUNCTION uprawzroliuzytkownika(uzytkownikid int DEFAULT NULL) RETURNS TABLE (id int, nazwa text, "Wlaczone" int) LANGUAGE sql AS $$
    SELECT p.id, p.nazwa, CASE WHEN x.wlaczone = false THEN 0 ELSE 1 END
    FROM pdm_uzytkownicy u JOIN role_uprawnienia r ON r.rola_id = u.uzt_rolaid JOIN uprawnienia p ON p.id = r.uprawnienie_id
    LEFT JOIN uzytkownicy_uprawnienia x ON x.uzytkownik_id = u.uzt_id AND x.uprawnienie_id = p.id
    WHERE u.uzt_id = uzytkownikid ORDER BY p.id
$$;
CREATE OR REPLACE FUNCTION dodatkoweuprawuzytkownika(uzytkownikid int DEFAULT NULL) RETURNS TABLE (id int, nazwa text) LANGUAGE sql AS $$
    SELECT p.id, p.nazwa FROM uzytkownicy_uprawnienia x JOIN uprawnienia p ON p.id = x.uprawnienie_id
    WHERE x.uzytkownik_id = uzytkownikid AND x.wlaczone
      AND NOT EXISTS (SELECT 1 FROM pdm_uzytkownicy u JOIN role_uprawnienia r ON r.rola_id = u.uzt_rolaid WHERE u.uzt_id = uzytkownikid AND r.uprawnienie_id = p.id)
    ORDER BY p.id
$$;
CREATE OR REPLACE FUNCTION dodajrole(nazwa text DEFAULT NULL, opis text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    INSERT INTO role (nazwa, opis) VALUES (nazwa, coalesce(opis, '')) RETURNING role.id
$$;
CREATE OR REPLACE FUNCTION usunrole(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_uzytkownicy SET uzt_rolaid = NULL WHERE uzt_rolaid = usunrole.id;
    DELETE FROM role_uprawnienia WHERE rola_id = usunrole.id;
    DELETE FROM role r WHERE r.id = usunrole.id;
$$;
CREATE OR REPLACE FUNCTION usunuprawnieniaroli(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM role_uprawnienia WHERE rola_id = usunuprawnieniaroli.id;
$$;
-- @wylacz 0 gives the role the permission, 1 takes it away.
CREATE OR REPLACE FUNCTION zmienuprawnienieroli(idroli int DEFAULT NULL, iduprawnienia int DEFAULT NULL, wylacz boolean DEFAULT NULL,
    opis text DEFAULT NULL, zlecajacy int DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM role_uprawnienia WHERE rola_id = idroli AND uprawnienie_id = iduprawnienia AND coalesce(wylacz, false);
    INSERT INTO role_uprawnienia SELECT idroli, iduprawnienia WHERE NOT coalesce(wylacz, false)
      AND EXISTS (SELECT 1 FROM uprawnienia WHERE id = iduprawnienia) ON CONFLICT DO NOTHING;
$$;
CREATE OR REPLACE FUNCTION sp_ustawhaslouzytkownikom(haslo text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$ UPDATE pdm_uzytkownicy SET uzt_haslo = haslo $$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'czypoprawnedanelogowania', 'czypoprawnedanelogowania', 2),
('Forest', 'iduzytkownika', 'SELECT uzt_Id FROM pdm_Uzytkownicy WHERE uzt_Login = @login', 1),
('Forest', 'daneuzytkownika',
 'SELECT u.uzt_Id AS Id, u.uzt_Login AS Login, u.uzt_Kod AS Kod, u.uzt_Haslo AS Haslo, u.uzt_HasloZewn AS HasloZewn, u.uzt_Identyfikator AS Indentyfikator, u.uzt_Zdjecie AS Zdjecie, u.uzt_Imie AS Imie, u.uzt_Nazwisko AS Nazwisko, u.uzt_Status AS Status, u.uzt_Pin AS Pin, u.uzt_NazwaSieciowa AS NazwaSieciowa, u.uzt_SesjaLogBilans AS SesjaLogBilans, u.uzt_SesjaWylogBilans AS SesjaWylogBilans, u.uzt_RabatMax AS RabatMax, u.uzt_CenaMax AS CenaMax, u.uzt_DokDomyslny AS DokumentDomyslny, u.uzt_DomyslnyDokUproszczony AS DomyslnyUproszczony, r.id AS RolaId, r.nazwa AS RolaNazwa FROM pdm_Uzytkownicy u LEFT JOIN role r ON r.id = u.uzt_RolaId WHERE u.uzt_Id = @pracownikid', 1),
('Forest', 'listawszystkichuzytkownikow',
 'SELECT u.uzt_Id AS Id, u.uzt_Login AS Login, u.uzt_Kod AS Kod, u.uzt_Haslo AS Haslo, u.uzt_HasloZewn AS HasloZewn, u.uzt_Identyfikator AS Indentyfikator, u.uzt_Zdjecie AS Zdjecie, u.uzt_Imie AS Imie, u.uzt_Nazwisko AS Nazwisko, u.uzt_Status AS Status, u.uzt_Pin AS Pin, u.uzt_NazwaSieciowa AS NazwaSieciowa, u.uzt_SesjaLogBilans AS SesjaLogBilans, u.uzt_SesjaWylogBilans AS SesjaWylogBilans, u.uzt_DokumentyMaks AS DokumentyMaks, u.uzt_RabatMax AS RabatMax, u.uzt_CenaMax AS CenaMax, u.uzt_DokDomyslny AS DokumentDomyslny, u.uzt_DomyslnyDokUproszczony AS DomyslnyUproszczony, r.id AS RolaId, r.nazwa AS RolaNazwa, k.ks_Id AS IdKasy, k.ks_Nazwa AS NazwaKasy, k.ks_Symbol AS SymbolKasy, u.uzt_Usuniety AS Usuniety FROM pdm_Uzytkownicy u LEFT JOIN role r ON r.id = u.uzt_RolaId LEFT JOIN pdm_Kasy k ON k.ks_Id = u.uzt_KasaId ORDER BY u.uzt_Id', 1),
('Forest', 'listauzytkownikowbezsesji',
 'SELECT u.uzt_Id AS Id, u.uzt_Login AS Login, u.uzt_Kod AS Kod, u.uzt_Haslo AS Haslo, u.uzt_HasloZewn AS HasloZewn, u.uzt_Identyfikator AS Indentyfikator, u.uzt_Zdjecie AS Zdjecie, u.uzt_Imie AS Imie, u.uzt_Nazwisko AS Nazwisko, u.uzt_Status AS Status, u.uzt_Pin AS Pin, u.uzt_NazwaSieciowa AS NazwaSieciowa, u.uzt_SesjaLogBilans AS SesjaLogBilans, u.uzt_SesjaWylogBilans AS SesjaWylogBilans, u.uzt_DokumentyMaks AS DokumentyMaks, u.uzt_RabatMax AS RabatMax, u.uzt_CenaMax AS CenaMax, u.uzt_DokDomyslny AS DokumentDomyslny, u.uzt_DomyslnyDokUproszczony AS DomyslnyUproszczony, r.id AS RolaId, r.nazwa AS RolaNazwa, k.ks_Id AS IdKasy, k.ks_Nazwa AS NazwaKasy, k.ks_Symbol AS SymbolKasy, u.uzt_Usuniety AS Usuniety FROM pdm_Uzytkownicy u LEFT JOIN role r ON r.id = u.uzt_RolaId LEFT JOIN pdm_Kasy k ON k.ks_Id = u.uzt_KasaId WHERE NOT EXISTS (SELECT 1 FROM sesje s WHERE s.uzytkownik_id = u.uzt_Id AND s.zamkniecie IS NULL) ORDER BY u.uzt_Id', 1),
('Forest', 'zmiendaneuzytkownika', 'zmiendaneuzytkownika', 2),
('Forest', 'zmienuprawnienieuzytkownika', 'zmienuprawnienieuzytkownika', 2),
('Forest', 'uprawzroliuzytkownika', 'uprawzroliuzytkownika', 2),
('Forest', 'dodatkoweuprawuzytkownika', 'dodatkoweuprawuzytkownika', 2),
('Forest', 'uzytkownicyuprawnienia', 'SELECT uzytkownik_id AS UzytkownikId, uprawnienie_id AS UprawnienieId FROM uzytkownicy_uprawnienia_sh ORDER BY uzytkownik_id, uprawnienie_id', 1),
('Forest', 'role', 'SELECT id, nazwa, opis FROM role ORDER BY id', 1),
('Forest', 'uprawnieniaroli', 'SELECT p.id AS UprawnienieId, p.nazwa AS UprawnienieNazwa FROM role_uprawnienia r JOIN uprawnienia p ON p.id = r.uprawnienie_id WHERE r.rola_id = @rolaId ORDER BY p.id', 1),
('Forest', 'dodajrole', 'dodajrole', 2),
('Forest', 'usunrole', 'usunrole', 2),
('Forest', 'usunuprawnieniaroli', 'usunuprawnieniaroli', 2),
('Forest', 'zmienuprawnienieroli', 'zmienuprawnienieroli', 2)
ON CONFLICT DO NOTHING;
-- The roles and their permissions under the names of 015's inline SQL (its simplified-invoice setting, permission 92).
CREATE OR REPLACE VIEW upr_role AS SELECT id AS rol_id, nazwa AS rol_nazwa FROM role;
CREATE OR REPLACE VIEW upr_roleuprawnienia AS
SELECT rola_id AS rup_rolaid, uprawnienie_id AS rup_uprawnienieid, ''::text AS rup_opis, NULL::timestamp AS rup_rekmodyfikacja,
       NULL::int AS rup_rekmodyfikacjakto, NULL::timestamp AS rup_rekutworzenie, NULL::int AS rup_rekutworzeniekto
FROM role_uprawnienia;
CREATE OR REPLACE FUNCTION upr_roleuprawnienia_wstaw() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    PERFORM zmienuprawnienieroli(NEW.rup_rolaid, NEW.rup_uprawnienieid, false);
    RETURN NEW;
END $$;
CREATE OR REPLACE TRIGGER upr_roleuprawnienia_wstaw INSTEAD OF INSERT ON upr_roleuprawnienia FOR EACH ROW EXECUTE FUNCTION upr_roleuprawnienia_wstaw();

-- Settings: the sales parameters (fst_Parametry), the main price list, the connections of the
-- synchroniser and of the external trade system, the shop's company, address and name.
ALTER TABLE parametry_gt ADD COLUMN IF NOT EXISTS haslo_szefa text NOT NULL DEFAULT '';
CREATE TABLE IF NOT EXISTS parametry_synchronizatora (
    id int PRIMARY KEY CHECK (id = 1), ip text, port int NOT NULL DEFAULT 0, uzytkownik text NOT NULL DEFAULT '',
    domena text NOT NULL DEFAULT '', haslo text NOT NULL DEFAULT '', zaawansowane boolean NOT NULL DEFAULT false
);
INSERT INTO parametry_synchronizatora (id) VALUES (1) ON CONFLICT DO NOTHING;

CREATE OR REPLACE FUNCTION zmienparametrysystemu(typlogowania int DEFAULT NULL, typdologowania int DEFAULT NULL, interwaldialogu int DEFAULT NULL,
    zacheta int DEFAULT NULL, zachetapopozycji int DEFAULT NULL, kontrolastanow int DEFAULT NULL, identyfikacjakodukresk int DEFAULT NULL,
    dokumentdomyslny int DEFAULT NULL, domyslnyuproszczony boolean DEFAULT NULL, stanwyswietlany boolean DEFAULT NULL,
    ucinaniezer boolean DEFAULT NULL, kodkreskowyucinajwiodace boolean DEFAULT NULL, beeper boolean DEFAULT NULL,
    cennikowwbuforze int DEFAULT NULL, pracazmianowa int DEFAULT NULL, zwolnieniestanowiskapowylogowaniu boolean DEFAULT NULL,
    zwolnieniestanowiskaposesji boolean DEFAULT NULL, momentszuflada int DEFAULT NULL, momentfiskalizacja int DEFAULT NULL,
    sciezkaedytoraxml text DEFAULT NULL, zapisonline boolean DEFAULT NULL, drukonline boolean DEFAULT NULL, towarypowiazane int DEFAULT NULL,
    dowazenia boolean DEFAULT NULL, cenaotwarta int DEFAULT NULL, mozliwoscwydrukufaktury boolean DEFAULT NULL,
    mozliwoscwydrukuparagonu boolean DEFAULT NULL, mozliwosctekstowegowydrukufaktury boolean DEFAULT NULL,
    mozliwosctekstowegowydrukuparagonu boolean DEFAULT NULL, multidokumenty boolean DEFAULT NULL, obslugapromocji int DEFAULT NULL,
    strategiarabatowania int DEFAULT NULL, stosowaniepromocji int DEFAULT NULL, prm_typarchitektury int DEFAULT NULL,
    pwautomatyczne boolean DEFAULT NULL, okreszwroty int DEFAULT NULL, domyslnyrabatkwotowy boolean DEFAULT NULL,
    drukujfakturyfiskalnie boolean DEFAULT NULL, fakturazopakowaniami int DEFAULT NULL, fiskalizujparagony boolean DEFAULT NULL,
    fiskalizujfaktury int DEFAULT NULL, dodajwszystkofakturadet boolean DEFAULT NULL, zezwalajnazwdlafsdet boolean DEFAULT NULL,
    kontrolanip int DEFAULT NULL, fsdokres int DEFAULT NULL, kontrahencifsu int DEFAULT NULL, wydrukstornooffline boolean DEFAULT NULL,
    zwdopaniefiskalnego int DEFAULT NULL, fsddopaniefiskalnego int DEFAULT NULL, ewidzwwymagana boolean DEFAULT NULL,
    idnabfiskpa boolean DEFAULT NULL, idnabfiskpai boolean DEFAULT NULL, idnabfiskfs boolean DEFAULT NULL, idnabfiskfsu boolean DEFAULT NULL,
    dodatkowekodykreskowy int DEFAULT NULL, obslugaoplatdodatkowych int DEFAULT NULL, zgodanawysylabnieinformacji boolean DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE fst_parametry p SET prm_typlogowania = coalesce(typlogowania, p.prm_typlogowania),
        prm_typdologowania = coalesce(typdologowania, p.prm_typdologowania), prm_interwaldialogu = coalesce(interwaldialogu, p.prm_interwaldialogu),
        prm_zacheta = coalesce(zacheta, p.prm_zacheta), prm_zachetapopozycji = coalesce(zachetapopozycji, p.prm_zachetapopozycji),
        prm_kontrolastanow = coalesce(kontrolastanow, p.prm_kontrolastanow),
        prm_identyfikacjakodukresk = coalesce(identyfikacjakodukresk, p.prm_identyfikacjakodukresk),
        prm_dokdomyslny = coalesce(dokumentdomyslny, p.prm_dokdomyslny),
        prm_domyslnydokuproszczony = coalesce(domyslnyuproszczony, p.prm_domyslnydokuproszczony),
        prm_stanwyswietlany = coalesce(stanwyswietlany, p.prm_stanwyswietlany), prm_ucinaniezer = coalesce(ucinaniezer, p.prm_ucinaniezer),
        prm_kodkreskowyucinajwiodace = coalesce(kodkreskowyucinajwiodace, p.prm_kodkreskowyucinajwiodace),
        prm_beeper = coalesce(beeper, p.prm_beeper), prm_cennikowwbuforze = coalesce(cennikowwbuforze, p.prm_cennikowwbuforze),
        prm_pracazmianowa = coalesce(pracazmianowa, p.prm_pracazmianowa),
        prm_zwolnieniestanowiskapowylogowaniu = coalesce(zwolnieniestanowiskapowylogowaniu, p.prm_zwolnieniestanowiskapowylogowaniu),
        prm_zwolnieniestanowiskaposesji = coalesce(zwolnieniestanowiskaposesji, p.prm_zwolnieniestanowiskaposesji),
        prm_momentszuflada = coalesce(momentszuflada, p.prm_momentszuflada), prm_momentfiskalizacja = coalesce(momentfiskalizacja, p.prm_momentfiskalizacja),
        prm_sciezkaedytoraxml = sciezkaedytoraxml, prm_typzapisudobazy = coalesce(zapisonline, p.prm_typzapisudobazy),
        prm_typwydruku = coalesce(drukonline, p.prm_typwydruku), prm_towarypowiazane = coalesce(towarypowiazane, p.prm_towarypowiazane),
        prm_dowazenia = coalesce(dowazenia, p.prm_dowazenia), prm_cenaotwarta = coalesce(cenaotwarta, p.prm_cenaotwarta),
        prm_mozliwoscwydrukufaktury = coalesce(mozliwoscwydrukufaktury, p.prm_mozliwoscwydrukufaktury),
        prm_mozliwoscwydrukuparagonu = coalesce(mozliwoscwydrukuparagonu, p.prm_mozliwoscwydrukuparagonu),
        prm_mozliwosctekstowegowydrukufaktury = coalesce(mozliwosctekstowegowydrukufaktury, p.prm_mozliwosctekstowegowydrukufaktury),
        prm_mozliwosctekstowegowydrukuparagonu = coalesce(mozliwosctekstowegowydrukuparagonu, p.prm_mozliwosctekstowegowydrukuparagonu),
        prm_multidokumenty = coalesce(multidokumenty, p.prm_multidokumenty), prm_obslugapromocji = coalesce(obslugapromocji, p.prm_obslugapromocji),
        prm_strategiarabatowania = coalesce(strategiarabatowania, p.prm_strategiarabatowania),
        prm_stosowaniepromocji = coalesce(stosowaniepromocji, p.prm_stosowaniepromocji),
        prm_typarchitektury = coalesce(zmienparametrysystemu.prm_typarchitektury, p.prm_typarchitektury),
        prm_pwautomatyczne = coalesce(pwautomatyczne, p.prm_pwautomatyczne), prm_okreszwroty = coalesce(okreszwroty, p.prm_okreszwroty),
        prm_domyslnyrabatkwotowy = coalesce(domyslnyrabatkwotowy, p.prm_domyslnyrabatkwotowy),
        prm_drukujfakturyfiskalnie = coalesce(drukujfakturyfiskalnie, p.prm_drukujfakturyfiskalnie),
        prm_fakturazopakowaniami = coalesce(fakturazopakowaniami, p.prm_fakturazopakowaniami),
        prm_fiskalizujparagony = coalesce(fiskalizujparagony, p.prm_fiskalizujparagony),
        prm_fiskalizujfaktury = coalesce(fiskalizujfaktury, p.prm_fiskalizujfaktury),
        prm_dodajwszystkofakturadet = coalesce(dodajwszystkofakturadet, p.prm_dodajwszystkofakturadet),
        prm_zezwalajnazwdlafsdet = coalesce(zezwalajnazwdlafsdet, p.prm_zezwalajnazwdlafsdet), prm_kontrolanip = coalesce(kontrolanip, p.prm_kontrolanip),
        prm_fakturydetaliczneokres = coalesce(fsdokres, p.prm_fakturydetaliczneokres), prm_kontrahencifsu = coalesce(kontrahencifsu, p.prm_kontrahencifsu),
        prm_wydrukstornooffline = coalesce(wydrukstornooffline, p.prm_wydrukstornooffline),
        prm_zwdopaniefiskalnego = coalesce(zwdopaniefiskalnego, p.prm_zwdopaniefiskalnego),
        prm_fsddopaniefiskalnego = coalesce(fsddopaniefiskalnego, p.prm_fsddopaniefiskalnego),
        prm_ewidzwwymagana = coalesce(ewidzwwymagana, p.prm_ewidzwwymagana),
        prm_idnabywcyfiskalizacjapa = coalesce(idnabfiskpa, p.prm_idnabywcyfiskalizacjapa),
        prm_idnabywcyfiskalizacjapai = coalesce(idnabfiskpai, p.prm_idnabywcyfiskalizacjapai),
        prm_idnabywcyfiskalizacjafs = coalesce(idnabfiskfs, p.prm_idnabywcyfiskalizacjafs),
        prm_idnabywcyfiskalizacjafsu = coalesce(idnabfiskfsu, p.prm_idnabywcyfiskalizacjafsu),
        prm_dodatkowekodykreskowe = coalesce(dodatkowekodykreskowy, p.prm_dodatkowekodykreskowe),
        prm_obslugaoplatdodatkowych = coalesce(obslugaoplatdodatkowych, p.prm_obslugaoplatdodatkowych),
        prm_zgodanawysylanieinformacji = zgodanawysylabnieinformacji
    WHERE p.prm_id = 1;
$$;
CREATE OR REPLACE FUNCTION zmiencennikglowny(cennik int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE fst_parametry SET prm_cennikglowny = cennik WHERE prm_id = 1;
$$;
CREATE OR REPLACE FUNCTION ustawparametrysynchro(ip text DEFAULT NULL, port int DEFAULT NULL, "user" text DEFAULT NULL, domena text DEFAULT NULL,
    haslo text DEFAULT NULL, zaawansowane boolean DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE parametry_synchronizatora SET ip = ustawparametrysynchro.ip, port = coalesce(ustawparametrysynchro.port, 0),
        uzytkownik = coalesce("user", ''), domena = coalesce(ustawparametrysynchro.domena, ''), haslo = coalesce(ustawparametrysynchro.haslo, ''),
        zaawansowane = coalesce(ustawparametrysynchro.zaawansowane, false)
    WHERE id = 1;
$$;
CREATE OR REPLACE FUNCTION ustawparametrygt(serwer text DEFAULT NULL, podmiot text DEFAULT NULL, uzytkownik text DEFAULT NULL, haslo text DEFAULT NULL,
    autentyksql boolean DEFAULT NULL, hasloszefa text DEFAULT NULL, rodzajsystemu int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE parametry_gt g SET serwer = coalesce(ustawparametrygt.serwer, ''), podmiot = coalesce(ustawparametrygt.podmiot, ''),
        uzytkownik = coalesce(ustawparametrygt.uzytkownik, ''), haslo = coalesce(ustawparametrygt.haslo, ''),
        autentykacjasql = coalesce(autentyksql, false), haslo_szefa = coalesce(hasloszefa, ''),
        rodzajsystemu = coalesce(ustawparametrygt.rodzajsystemu, g.rodzajsystemu)
    WHERE g.id = 1;
$$;
CREATE OR REPLACE FUNCTION edytujsklep(id int DEFAULT NULL, nazwa text DEFAULT NULL, opis text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_sklepy SET skl_nazwa = coalesce(nazwa, skl_nazwa), skl_opis = opis WHERE skl_id = edytujsklep.id;
$$;
CREATE OR REPLACE FUNCTION edytujpodmiot(id int DEFAULT NULL, nazwa text DEFAULT NULL, akronim text DEFAULT NULL, symbol text DEFAULT NULL,
    nip text DEFAULT NULL, rachbank text DEFAULT NULL, bank text DEFAULT NULL, opis text DEFAULT NULL, email text DEFAULT NULL,
    detaliczny boolean DEFAULT NULL, regon text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm__podmioty SET pdm_nazwa = coalesce(nazwa, pdm_nazwa), pdm_akronim = coalesce(akronim, pdm_akronim), pdm_symbol = symbol,
        pdm_nip = nip, pdm_rachunekbankowy = rachbank, pdm_bank = bank, pdm_opis = opis, pdm_email = email,
        pdm_detaliczny = coalesce(detaliczny, pdm_detaliczny), pdm_regon = regon
    WHERE pdm_id = edytujpodmiot.id;
$$;
CREATE OR REPLACE FUNCTION edytujadres(id int DEFAULT NULL, telefon text DEFAULT NULL, faks text DEFAULT NULL, ulica text DEFAULT NULL,
    nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, kod text DEFAULT NULL, miejscowosc text DEFAULT NULL, poczta text DEFAULT NULL,
    gmina text DEFAULT NULL, skrytka text DEFAULT NULL, powiat text DEFAULT NULL, wojewodztwo int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE adr__adresy SET adr_telefon = telefon, adr_faks = faks, adr_ulica = ulica, adr_nrdomu = nrdomu, adr_nrlokalu = nrlokalu,
        adr_kod = kod, adr_miejscowosc = miejscowosc, adr_poczta = poczta, adr_gmina = gmina, adr_skrytka = skrytka, adr_powiat = powiat,
        adr_wojewodztwoid = wojewodztwo
    WHERE adr_id = edytujadres.id;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'wersjabazy', 'SELECT value FROM sys.extended_properties WHERE name = ''wersja insert_SubiektSprint''', 1),
-- The version that the SQL Server stand-in announces at login.
('Forest', 'numerwersjiserwerasql', 'SELECT ''13.0.2000''', 1),
('Forest', 'zmienparametrysystemu', 'zmienparametrysystemu', 2),
('Forest', 'zmiencennikglowny', 'zmiencennikglowny', 2),
('Forest', 'ustawparametrysynchro', 'ustawparametrysynchro', 2),
('Forest', 'ustawparametrygt', 'ustawparametrygt', 2),
('Forest', 'parametrysynchronizatora', 'SELECT ip AS IP, port AS Port, uzytkownik AS "User", domena AS Domena, haslo AS Haslo, zaawansowane AS Zaawansowane FROM parametry_synchronizatora WHERE id = 1', 1),
('Forest', 'edytujsklep', 'edytujsklep', 2),
('Forest', 'edytujpodmiot', 'edytujpodmiot', 2),
('Forest', 'edytujadres', 'edytujadres', 2)
ON CONFLICT DO NOTHING;

-- Text printout templates (wzorce_tekstowe of forest.sql): one default of each type.
CREATE OR REPLACE FUNCTION dodajwzorzectekstowy(nazwa text DEFAULT NULL, typ int DEFAULT NULL, tresc text DEFAULT NULL,
    domyslny boolean DEFAULT false, liczbakopii int DEFAULT 1, OUT id int)
LANGUAGE sql AS $$
    UPDATE wzorce_tekstowe SET domyslny = false WHERE wzorce_tekstowe.typ = dodajwzorzectekstowy.typ AND coalesce(dodajwzorzectekstowy.domyslny, false);
    INSERT INTO wzorce_tekstowe (nazwa, typ, tresc, domyslny, liczbakopii)
    VALUES (nazwa, typ, coalesce(tresc, ''), coalesce(domyslny, false), coalesce(liczbakopii, 1)) RETURNING wzorce_tekstowe.id;
$$;
CREATE OR REPLACE FUNCTION poprawwzorzectekstowy(id int DEFAULT NULL, nazwa text DEFAULT NULL, typ int DEFAULT NULL, tresc text DEFAULT NULL,
    domyslny boolean DEFAULT false, liczbakopii int DEFAULT 1)
RETURNS void LANGUAGE sql AS $$
    UPDATE wzorce_tekstowe SET domyslny = false
    WHERE wzorce_tekstowe.typ = poprawwzorzectekstowy.typ AND wzorce_tekstowe.id <> poprawwzorzectekstowy.id AND coalesce(poprawwzorzectekstowy.domyslny, false);
    UPDATE wzorce_tekstowe w SET nazwa = poprawwzorzectekstowy.nazwa, typ = poprawwzorzectekstowy.typ, tresc = coalesce(poprawwzorzectekstowy.tresc, ''),
        domyslny = coalesce(poprawwzorzectekstowy.domyslny, false), liczbakopii = coalesce(poprawwzorzectekstowy.liczbakopii, 1)
    WHERE w.id = poprawwzorzectekstowy.id;
$$;
-- A system template stays.
CREATE OR REPLACE FUNCTION usunwzorzectekstowy(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM wzorce_tekstowe w WHERE w.id = usunwzorzectekstowy.id AND NOT w.systemowy;
$$;
-- sp_ZmienWydrukiTekstoweNa2013: every workstation prints each document with the default text template of its
-- type (TypWzorcaTekstowegoEnum: 0 invoice, 1 receipt, 2 named receipt, 3 return, 4 retail, 5 simplified invoice).
CREATE OR REPLACE FUNCTION sp_zmienwydrukitekstowena2013() RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_stanowiska SET
        pos_wzorzecfaktura = coalesce((SELECT max(id) FROM wzorce_tekstowe WHERE typ = 0 AND domyslny), pos_wzorzecfaktura),
        pos_wzorzecparagon = coalesce((SELECT max(id) FROM wzorce_tekstowe WHERE typ = 1 AND domyslny), pos_wzorzecparagon),
        pos_wzorzecparagonimienny = coalesce((SELECT max(id) FROM wzorce_tekstowe WHERE typ = 2 AND domyslny), pos_wzorzecparagonimienny),
        pos_wzorzeczwrot = coalesce((SELECT max(id) FROM wzorce_tekstowe WHERE typ = 3 AND domyslny), pos_wzorzeczwrot),
        pos_wzorzecfsd = coalesce((SELECT max(id) FROM wzorce_tekstowe WHERE typ = 4 AND domyslny), pos_wzorzecfsd),
        pos_wzorzecfsu = coalesce((SELECT max(id) FROM wzorce_tekstowe WHERE typ = 5 AND domyslny), pos_wzorzecfsu);
$$;

-- Workstations (pdm_Stanowiska of forest.sql): the management logic deletes them with their quantities
-- and sets the touch-screen settings of all tills at once (adding and changing them: below, with the devices).
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_efektywizualne boolean NOT NULL DEFAULT false;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_wyswtowaryzerowe boolean NOT NULL DEFAULT true;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_przenostekstfiltra int NOT NULL DEFAULT 0;
CREATE OR REPLACE FUNCTION usunstanowisko(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM ilosci_predefiniowane WHERE stanowisko_id = usunstanowisko.id;
    DELETE FROM pdm_stanowiska WHERE pos_id = usunstanowisko.id;
$$;
CREATE OR REPLACE FUNCTION zmienustawieniaglobalnedotyku(efektywizualne boolean DEFAULT NULL, ekrankliencki boolean DEFAULT NULL,
    ekrandotykowy boolean DEFAULT NULL, ekranpodstawowy int DEFAULT NULL, kursorukryty boolean DEFAULT NULL, zakladkailosc boolean DEFAULT NULL,
    zakladkakod boolean DEFAULT NULL, zakladkarabat boolean DEFAULT NULL, odwroconeprzewijanie boolean DEFAULT NULL,
    wracajdolistydotykowej int DEFAULT NULL, widokdomyslny int DEFAULT NULL, pelenekran boolean DEFAULT NULL, szerokosc int DEFAULT NULL,
    wysokosc int DEFAULT NULL, wyswtowaryzerowe boolean DEFAULT NULL, przenostekstfiltra int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_stanowiska s SET pos_efektywizualne = coalesce(efektywizualne, s.pos_efektywizualne),
        pos_ekrankliencki = coalesce(ekrankliencki, s.pos_ekrankliencki), pos_ekrandotykowy = coalesce(ekrandotykowy, s.pos_ekrandotykowy),
        pos_ekranpodstawowy = coalesce(ekranpodstawowy, s.pos_ekranpodstawowy), pos_kursorukryty = coalesce(kursorukryty, s.pos_kursorukryty),
        pos_zakladkailoscwidoczna = coalesce(zakladkailosc, s.pos_zakladkailoscwidoczna),
        pos_zakladkakodwidoczna = coalesce(zakladkakod, s.pos_zakladkakodwidoczna),
        pos_zakladkarabatwidoczna = coalesce(zakladkarabat, s.pos_zakladkarabatwidoczna),
        pos_odwroconeprzewijanie = coalesce(odwroconeprzewijanie, s.pos_odwroconeprzewijanie),
        pos_wracajdolistydotykowej = coalesce(wracajdolistydotykowej, s.pos_wracajdolistydotykowej),
        pos_widokdomyslny = coalesce(widokdomyslny, s.pos_widokdomyslny), pos_pelenekran = coalesce(pelenekran, s.pos_pelenekran),
        pos_szerokosc = coalesce(szerokosc, s.pos_szerokosc), pos_wysokosc = coalesce(wysokosc, s.pos_wysokosc),
        pos_wyswtowaryzerowe = coalesce(wyswtowaryzerowe, s.pos_wyswtowaryzerowe),
        pos_przenostekstfiltra = coalesce(przenostekstfiltra, s.pos_przenostekstfiltra)
    WHERE s.pos_stanowiskopos;
$$;

-- Dictionaries: units, currencies, features of goods and customers, document categories, price
-- lists and the external system's price levels, departments of goods on the till's screen.
CREATE TABLE IF NOT EXISTS jednostki_miary (symbol text PRIMARY KEY, nazwa text NOT NULL, kwantyfikacja int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS waluty (symbol text PRIMARY KEY, nazwa text NOT NULL, kurs numeric(18, 4));
CREATE TABLE IF NOT EXISTS cechy_towarow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS cechy_towaru (towar_id int NOT NULL REFERENCES twr__towary ON DELETE CASCADE, cecha_id int NOT NULL REFERENCES cechy_towarow, PRIMARY KEY (towar_id, cecha_id));
CREATE TABLE IF NOT EXISTS cechy_podmiotow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS cechy_podmiotu (podmiot_id int NOT NULL REFERENCES pdm__podmioty ON DELETE CASCADE, cecha_id int NOT NULL REFERENCES cechy_podmiotow, PRIMARY KEY (podmiot_id, cecha_id));

CREATE OR REPLACE FUNCTION zmiendanejednostki(symbol text DEFAULT NULL, nazwa text DEFAULT NULL, kwantyfikacja int DEFAULT 0) RETURNS void LANGUAGE sql AS $$
    INSERT INTO jednostki_miary VALUES (symbol, coalesce(nazwa, symbol), coalesce(kwantyfikacja, 0))
    ON CONFLICT (symbol) DO UPDATE SET nazwa = EXCLUDED.nazwa, kwantyfikacja = EXCLUDED.kwantyfikacja;
$$;
CREATE OR REPLACE FUNCTION zmiendanewaluty(symbol text DEFAULT NULL, nazwa text DEFAULT NULL, kurs numeric DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO waluty VALUES (symbol, coalesce(nazwa, symbol), kurs)
    ON CONFLICT (symbol) DO UPDATE SET nazwa = EXCLUDED.nazwa, kurs = EXCLUDED.kurs;
$$;
CREATE OR REPLACE FUNCTION nowydzial(nazwa text DEFAULT NULL, priorytet int DEFAULT 0, zdjecie bytea DEFAULT NULL, kolor int DEFAULT -1, OUT id int) LANGUAGE sql AS $$
    INSERT INTO dzialy (nazwa, priorytet, zdjecie, kolor) VALUES (nazwa, coalesce(priorytet, 0), zdjecie, coalesce(kolor, -1)) RETURNING dzialy.id
$$;
CREATE OR REPLACE FUNCTION zmiendzial(id int DEFAULT NULL, nazwa text DEFAULT NULL, priorytet int DEFAULT 0, zdjecie bytea DEFAULT NULL,
    kolor int DEFAULT -1) RETURNS void LANGUAGE sql AS $$
    UPDATE dzialy d SET nazwa = zmiendzial.nazwa, priorytet = coalesce(zmiendzial.priorytet, 0), zdjecie = zmiendzial.zdjecie,
        kolor = coalesce(zmiendzial.kolor, -1) WHERE d.id = zmiendzial.id;
$$;
-- The department goes with its categories.
CREATE OR REPLACE FUNCTION usundzial(dzialid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM kategorie_towary WHERE kategoria_id IN (SELECT id FROM kategorie WHERE dzial_id = dzialid);
    DELETE FROM kategorie WHERE dzial_id = dzialid;
    DELETE FROM dzialy WHERE id = dzialid;
$$;
CREATE OR REPLACE FUNCTION dodajkategoriedodzialu(dzialid int DEFAULT NULL, kategoriaid int DEFAULT NULL, napasku boolean DEFAULT true,
    priorytet int DEFAULT 0) RETURNS void LANGUAGE sql AS $$
    UPDATE kategorie SET dzial_id = dzialid, widocznanapasku = coalesce(napasku, true), priorytet = coalesce(dodajkategoriedodzialu.priorytet, 0)
    WHERE id = kategoriaid;
$$;
CREATE OR REPLACE FUNCTION zerujkategoriedomyslne(kategoria int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE kategorie SET domyslne = 0 WHERE id <> kategoria;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'dodajwzorzectekstowy', 'dodajwzorzectekstowy', 2),
('Forest', 'poprawwzorzectekstowy', 'poprawwzorzectekstowy', 2),
('Forest', 'usunwzorzectekstowy', 'usunwzorzectekstowy', 2),
('Forest', 'usunstanowisko', 'usunstanowisko', 2),
('Forest', 'usunpredefiniowaneilosci', 'DELETE FROM ilosci_predefiniowane WHERE stanowisko_id = @idStanowiska', 1),
('Forest', 'dodajpredefiniowanailosc', 'INSERT INTO ilosci_predefiniowane (stanowisko_id, wartosc) VALUES (@idStanowiska, @wartosc)', 1),
('Forest', 'zmienustawieniaglobalnedotyku', 'zmienustawieniaglobalnedotyku', 2),
('Forest', 'jednostkimiary', 'SELECT symbol, nazwa, kwantyfikacja FROM jednostki_miary ORDER BY symbol', 1),
('Forest', 'zmiendanejednostki', 'zmiendanejednostki', 2),
('Forest', 'danewalut', 'SELECT symbol, nazwa, kurs AS Kurs FROM waluty ORDER BY symbol', 1),
('Forest', 'zmiendanewaluty', 'zmiendanewaluty', 2),
('Forest', 'grupytowarow', 'SELECT id AS Id, nazwa AS Nazwa FROM grupy_towarow ORDER BY id', 1),
('Forest', 'cechytowarow', 'SELECT id AS Id, nazwa AS Nazwa FROM cechy_towarow ORDER BY id', 1),
('Forest', 'cechytowaru', 'SELECT c.id AS CechaId, c.nazwa AS CechaNazwa FROM cechy_towaru t JOIN cechy_towarow c ON c.id = t.cecha_id WHERE t.towar_id = @id ORDER BY c.id', 1),
('Forest', 'cechywszystkichtowarow', 'SELECT t.towar_id AS TowarId, c.id AS CechaId, c.nazwa AS CechaNazwa FROM cechy_towaru t JOIN cechy_towarow c ON c.id = t.cecha_id ORDER BY t.towar_id, c.id', 1),
('Forest', 'cechypodmiotow', 'SELECT id AS Id, nazwa AS Nazwa FROM cechy_podmiotow ORDER BY id', 1),
('Forest', 'cechypodmiotu', 'SELECT c.id AS CechaId, c.nazwa AS CechaNazwa FROM cechy_podmiotu p JOIN cechy_podmiotow c ON c.id = p.cecha_id WHERE p.podmiot_id = @id ORDER BY c.id', 1),
('Forest', 'kategoriedokumentow', 'SELECT id AS Id, nazwa AS Nazwa FROM kategorie_dokumentow ORDER BY id', 1),
('Forest', 'nazwycennikow', 'SELECT c.id AS ID, c.nazwa AS Nazwa, CASE WHEN c.id = p.prm_CennikGlowny THEN 1 ELSE 0 END AS Glowny, c.waluta AS Waluta FROM cenniki c CROSS JOIN fst_Parametry p WHERE p.prm_Id = 1 ORDER BY c.id', 1),
('Forest', 'poziomycen', 'SELECT coalesce(nazwagt, nazwa) AS NazwaGT, nazwa AS NazwaCennika, waluta AS Waluta FROM cenniki ORDER BY id', 1),
('Forest', 'dzialytowarow', 'SELECT id AS Id, nazwa AS NazwaDzialu, priorytet AS Priorytet, zdjecie AS Zdjecie, kolor AS Kolor FROM dzialy ORDER BY priorytet, id', 1),
('Forest', 'nowydzial', 'nowydzial', 2),
('Forest', 'zmiendzial', 'zmiendzial', 2),
('Forest', 'usundzial', 'usundzial', 2),
('Forest', 'dodajkategoriedodzialu', 'dodajkategoriedodzialu', 2),
('Forest', 'zerujkategoriedomyslne', 'zerujkategoriedomyslne', 2)
ON CONFLICT DO NOTHING;

-- Sessions as the management sees them. Status (Sesja.StatusSesjiSOS): 1 closed, 2 active (a cashier
-- works in it), 3 failed (its connection is gone while a cashier works in it), 4 open (the cashier
-- logged out). A shortfall top-up is cash taken out marked doplatamanko.
ALTER TABLE rozliczenia_kasowe ADD COLUMN IF NOT EXISTS doplatamanko boolean NOT NULL DEFAULT false;
CREATE OR REPLACE FUNCTION status_sesji(sesja int) RETURNS int LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN s.zamkniecie IS NOT NULL THEN 1
                WHEN EXISTS (SELECT 1 FROM sesje_przerwy p WHERE p.sesja_id = s.id AND p.powrot IS NULL) THEN 4
                WHEN s.spid IS NOT NULL AND NOT EXISTS (SELECT 1 FROM pg_stat_activity a WHERE a.pid = s.spid) THEN 3
                ELSE 2 END
    FROM sesje s WHERE s.id = sesja
$$;
CREATE OR REPLACE FUNCTION sprawdzstansesjisos(sesja int DEFAULT NULL, OUT statussos int, OUT komunikat text) LANGUAGE sql AS $$
    SELECT st, CASE st WHEN 1 THEN 'Sesja zakończona' WHEN 2 THEN 'Sesja aktywna' WHEN 3 THEN 'Sesja przerwana awarią'
                       WHEN 4 THEN 'Sesja otwarta, kasjer wylogowany' ELSE 'Nie ma takiej sesji' END
    FROM (SELECT status_sesji(sesja) AS st) x
$$;
CREATE OR REPLACE FUNCTION doplatydomanka(sesja int DEFAULT NULL) RETURNS numeric LANGUAGE sql AS $$
    SELECT sum(p.kwota * p.kurs) FROM rozliczenia_kasowe r JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id
    WHERE r.sesja_id = doplatydomanka.sesja AND r.typ = 3 AND r.doplatamanko
$$;
-- The management's cash collection (@doplataManko: it tops up a shortfall; @uwagi may be left out, so it stands last).
CREATE OR REPLACE FUNCTION pobraniekasowenominaly(sesja int, zlecajacy int, pobraniaxml text, doplatamanko boolean, uwagi text DEFAULT NULL,
    idkasy int DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    SELECT rozliczenie_z_xml(sesja, 3, pobraniaxml, zlecajacy, uwagi, idkasy);
    UPDATE rozliczenia_kasowe SET doplatamanko = coalesce(pobraniekasowenominaly.doplatamanko, false)
    WHERE id = (SELECT max(id) FROM rozliczenia_kasowe WHERE sesja_id = pobraniekasowenominaly.sesja AND typ = 3);
$$;
CREATE OR REPLACE FUNCTION listasesji(uzytkownik int DEFAULT NULL, stan int DEFAULT NULL, dataod timestamp DEFAULT NULL, datado timestamp DEFAULT NULL)
RETURNS TABLE (id int, operatorid int, imie text, nazwisko text, stanowiskoid int, stanowiskonazwa text, stanowiskosieciowa text,
               otwarcie timestamp, zamkniecie timestamp, statussos int, komunikat text, roznica numeric, doplata numeric) LANGUAGE sql AS $$
    SELECT s.id, u.uzt_id, u.uzt_imie, u.uzt_nazwisko, p.pos_id, p.pos_nazwa, p.pos_nazwasieciowa, s.otwarcie, s.zamkniecie,
           x.statussos, x.komunikat, (SELECT sum(b."KwotaGl") FROM bilansroznicowy(s.id) b), doplatydomanka(s.id)
    FROM sesje s JOIN pdm_uzytkownicy u ON u.uzt_id = s.uzytkownik_id
    LEFT JOIN pdm_stanowiska p ON p.pos_id::text = s.stanowisko
    CROSS JOIN LATERAL sprawdzstansesjisos(s.id) x
    WHERE (listasesji.uzytkownik IS NULL OR s.uzytkownik_id = listasesji.uzytkownik)
      AND (listasesji.stan IS NULL OR x.statussos = listasesji.stan)
      AND (dataod IS NULL OR s.otwarcie >= dataod) AND (datado IS NULL OR s.otwarcie <= datado)
    ORDER BY s.otwarcie DESC
$$;
-- sp_ListaSesji: the same, as the telemetry (003) asks for it.
CREATE OR REPLACE FUNCTION sp_listasesji(uzytkownik int DEFAULT NULL, stan int DEFAULT NULL, dataod timestamp DEFAULT NULL, datado timestamp DEFAULT NULL)
RETURNS TABLE (id int, operatorid int, imie text, nazwisko text, stanowiskoid int, stanowiskonazwa text, stanowiskosieciowa text,
               otwarcie timestamp, zamkniecie timestamp, statussos int, komunikat text, roznica numeric, doplata numeric) LANGUAGE sql AS $$
    SELECT * FROM listasesji(uzytkownik, stan, dataod, datado)
$$;
CREATE OR REPLACE FUNCTION zwrocdanesesji(sesja int DEFAULT NULL)
RETURNS TABLE (id int, otwarcie timestamp, zamkniecie timestamp, logowanie timestamp, wylogowanie timestamp, stanowisko int,
               stanowiskonazwa text, stanowiskonazwasieciowa text, kasaid int) LANGUAGE sql AS $$
    SELECT s.id, s.otwarcie, s.zamkniecie,
           coalesce((SELECT max(r.powrot) FROM sesje_przerwy r WHERE r.sesja_id = s.id), s.otwarcie),
           (SELECT max(r.wyjscie) FROM sesje_przerwy r WHERE r.sesja_id = s.id), p.pos_id, p.pos_nazwa, p.pos_nazwasieciowa, p.pos_kasaid
    FROM sesje s LEFT JOIN pdm_stanowiska p ON p.pos_id::text = s.stanowisko
    WHERE s.id = zwrocdanesesji.sesja
$$;
CREATE OR REPLACE FUNCTION bilanszamknieciasos(sesja int DEFAULT NULL)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{koncowy}', '{1}') $$;
CREATE OR REPLACE FUNCTION pobraniakasowesesji(idsesji int DEFAULT NULL)
RETURNS TABLE (forma text, kwota numeric, zlecajacy text, czas timestamp, uwagi text, kurs numeric) LANGUAGE sql AS $$
    SELECT f.nazwa, p.kwota, trim(coalesce(u.uzt_imie, '') || ' ' || coalesce(u.uzt_nazwisko, '')), r.czas, r.uwagi, p.kurs
    FROM rozliczenia_kasowe r JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id
    LEFT JOIN formy_platnosci f ON f.id = p.forma_id LEFT JOIN pdm_uzytkownicy u ON u.uzt_id = r.zlecajacy_id
    WHERE r.sesja_id = idsesji AND r.typ = 3 ORDER BY r.czas, r.id
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'sprawdzstansesjisos', 'sprawdzstansesjisos', 2),
('Forest', 'doplatydomanka', 'doplatydomanka', 2),
('Forest', 'listasesji', 'listasesji', 2),
('Forest', 'zwrocdanesesji', 'zwrocdanesesji', 2),
('Forest', 'bilanszamknieciasos', 'bilanszamknieciasos', 2),
('Forest', 'pobraniakasowesesji', 'pobraniakasowesesji', 2)
ON CONFLICT DO NOTHING;

-- Sales documents as the management reads and marks them (dok__Dokumenty of forest.sql).
CREATE OR REPLACE FUNCTION ustawdokumentuniewazniony(id int DEFAULT NULL, status int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_statusuniewaznienia = status WHERE dok_id = ustawdokumentuniewazniony.id;
$$;
-- dok_Fiskalizacja 1: fiscalised.
CREATE OR REPLACE FUNCTION ustawzafiskalizowany(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_fiskalizacja = 1 WHERE dok_id = ustawzafiskalizowany.id;
$$;
CREATE OR REPLACE FUNCTION ustawdokumentzsynchronizowany(id int DEFAULT NULL, sync int DEFAULT NULL, info text DEFAULT NULL, numer text DEFAULT NULL,
    idzewn int DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_zsynchronizowany = sync, dok_syncinfo = info, dok_nrpelny = coalesce(numer, dok_nrpelny),
        dok_idzewn = coalesce(idzewn, dok_idzewn)
    WHERE dok_id = ustawdokumentzsynchronizowany.id;
$$;
-- The returned costs of a return's lines: <Koszty><Pozycja id="" koszt=""/>...</Koszty>, -1 for none.
CREATE OR REPLACE FUNCTION poprawzwrot(dokumentid int DEFAULT NULL, kosztyxml text DEFAULT NULL, status int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok_pozycje p SET poz_koszt = nullif(replace((xpath('/Pozycja/@koszt', e))[1]::text, ',', '.')::numeric, -1)
    FROM unnest(xpath('/Koszty/Pozycja', regexp_replace(kosztyxml, '^<\?xml[^>]*\?>', '')::xml)) e
    WHERE p.poz_dokumentid = dokumentid AND p.poz_id = (xpath('/Pozycja/@id', e))[1]::text::int;
    UPDATE dok__dokumenty SET dok_zsynchronizowany = status WHERE dok_id = dokumentid;
$$;
-- The retail invoice that a receipt was made into, 0 when none.
CREATE OR REPLACE FUNCTION paragonzworcidpowiazanego(paragonid int DEFAULT NULL, OUT odp int) LANGUAGE sql AS $$
    SELECT coalesce((SELECT min(d.dok_id) FROM dok__dokumenty d WHERE d.dok_paragondlafakturydetalicznej = paragonid), 0)
$$;
-- Payment forms, their coin values, the external system's forms (a credit institution, a due
-- term) and the till's payment sets.
ALTER TABLE formy_platnosci ADD COLUMN IF NOT EXISTS opis text NOT NULL DEFAULT '';
ALTER TABLE zestawy_platnosci ADD COLUMN IF NOT EXISTS priorytet int NOT NULL DEFAULT 0;

CREATE OR REPLACE FUNCTION dodajformeplatnosci(nazwa text DEFAULT NULL, skrot text DEFAULT NULL, typ int DEFAULT NULL, priorytet int DEFAULT 0,
    opis text DEFAULT '', mozliwadlaplatnosci boolean DEFAULT true, walutasymbol text DEFAULT NULL, mozliwadlareszty boolean DEFAULT false,
    bowidoczna boolean DEFAULT true, bzwidoczna boolean DEFAULT true, powiazana int DEFAULT NULL, bon int DEFAULT 0, zdjecie bytea DEFAULT NULL,
    kredytforma int DEFAULT 0, kredytdni int DEFAULT 0, OUT id int) LANGUAGE sql AS $$
    INSERT INTO formy_platnosci (nazwa, skrot, typ, priorytet, opis, mozliwaplatnosc, waluta, nazwawaluty, kurs, mozliwareszta,
        bilansotwarciawidoczna, bilanszamknieciawidoczna, powiazana, bon, zdjecie, kredytforma, kredytdni)
    SELECT dodajformeplatnosci.nazwa, skrot, typ, coalesce(priorytet, 0), coalesce(opis, ''), coalesce(mozliwadlaplatnosci, true),
           coalesce(walutasymbol, prm.prm_walutaglowna), coalesce(w.nazwa, prm.prm_nazwawaluty), coalesce(w.kurs, 1),
           coalesce(mozliwadlareszty, false), coalesce(bowidoczna, true), coalesce(bzwidoczna, true), powiazana, coalesce(bon, 0), zdjecie,
           coalesce(kredytforma, 0), coalesce(kredytdni, 0)
    FROM fst_parametry prm LEFT JOIN waluty w ON w.symbol = walutasymbol WHERE prm.prm_id = 1
    RETURNING formy_platnosci.id
$$;
-- The form's coin values are given again after the change (dodajnominalformyplatnosci).
CREATE OR REPLACE FUNCTION zmiendaneformyplatnosci(id int DEFAULT NULL, nazwa text DEFAULT NULL, skrot text DEFAULT NULL, typ int DEFAULT NULL,
    priorytet int DEFAULT 0, opis text DEFAULT '', mozliwadlaplatnosci boolean DEFAULT true, walutasymbol text DEFAULT NULL,
    mozliwadlareszty boolean DEFAULT false, bowidoczna boolean DEFAULT true, bzwidoczna boolean DEFAULT true, powiazana int DEFAULT NULL,
    bon int DEFAULT 0, zdjecie bytea DEFAULT NULL, kredytforma int DEFAULT 0, kredytdni int DEFAULT 0) RETURNS void LANGUAGE sql AS $$
    UPDATE formy_platnosci f SET nazwa = zmiendaneformyplatnosci.nazwa, skrot = zmiendaneformyplatnosci.skrot, typ = zmiendaneformyplatnosci.typ,
        priorytet = coalesce(zmiendaneformyplatnosci.priorytet, 0), opis = coalesce(zmiendaneformyplatnosci.opis, ''),
        mozliwaplatnosc = coalesce(mozliwadlaplatnosci, true), waluta = coalesce(walutasymbol, f.waluta),
        nazwawaluty = coalesce((SELECT w.nazwa FROM waluty w WHERE w.symbol = walutasymbol), f.nazwawaluty),
        kurs = coalesce((SELECT w.kurs FROM waluty w WHERE w.symbol = walutasymbol), f.kurs),
        mozliwareszta = coalesce(mozliwadlareszty, false), bilansotwarciawidoczna = coalesce(bowidoczna, true),
        bilanszamknieciawidoczna = coalesce(bzwidoczna, true), powiazana = zmiendaneformyplatnosci.powiazana,
        bon = coalesce(zmiendaneformyplatnosci.bon, 0), zdjecie = zmiendaneformyplatnosci.zdjecie,
        kredytforma = coalesce(zmiendaneformyplatnosci.kredytforma, 0), kredytdni = coalesce(zmiendaneformyplatnosci.kredytdni, 0)
    WHERE f.id = zmiendaneformyplatnosci.id;
    DELETE FROM nominaly WHERE forma_id = zmiendaneformyplatnosci.id;
$$;
CREATE OR REPLACE FUNCTION usunformeplatnosci(symbol int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM nominaly WHERE forma_id = symbol;
    DELETE FROM zestawy_platnosci_formy WHERE formaplatnosci = symbol;
    UPDATE zestawy_platnosci SET reszta = NULLIF(reszta, symbol), dopelniana = NULLIF(dopelniana, symbol), wypelniana = NULLIF(wypelniana, symbol);
    DELETE FROM formy_platnosci WHERE id = symbol;
$$;
CREATE OR REPLACE FUNCTION dodajzestaw(nazwa text DEFAULT NULL, skrot text DEFAULT NULL, priorytet int DEFAULT 0, domyslnareszta int DEFAULT NULL,
    domyslnadopelniana int DEFAULT NULL, domyslnawypelniana int DEFAULT NULL, typwalutyreszty int DEFAULT 0, widoczny boolean DEFAULT true, OUT id int) LANGUAGE sql AS $$
    INSERT INTO zestawy_platnosci (nazwa, skrot, priorytet, reszta, dopelniana, wypelniana, walutareszty, widoczny)
    VALUES (nazwa, skrot, coalesce(priorytet, 0), domyslnareszta, domyslnadopelniana, domyslnawypelniana, coalesce(typwalutyreszty, 0),
            coalesce(widoczny, true))
    RETURNING zestawy_platnosci.id
$$;
-- The set's forms are given again after the change (dodajplatnoscdozestawu).
CREATE OR REPLACE FUNCTION zmiendanezestawu(id int DEFAULT NULL, nazwa text DEFAULT NULL, skrot text DEFAULT NULL, priorytet int DEFAULT 0,
    domyslnareszta int DEFAULT NULL, domyslnadopelniana int DEFAULT NULL, domyslnawypelniana int DEFAULT NULL, typwalutyreszty int DEFAULT 0,
    widoczny boolean DEFAULT true)
RETURNS void LANGUAGE sql AS $$
    UPDATE zestawy_platnosci z SET nazwa = zmiendanezestawu.nazwa, skrot = zmiendanezestawu.skrot, priorytet = coalesce(zmiendanezestawu.priorytet, 0),
        reszta = domyslnareszta, dopelniana = domyslnadopelniana, wypelniana = domyslnawypelniana,
        walutareszty = coalesce(typwalutyreszty, 0), widoczny = coalesce(zmiendanezestawu.widoczny, true)
    WHERE z.id = zmiendanezestawu.id;
    DELETE FROM zestawy_platnosci_formy WHERE zestaw = zmiendanezestawu.id;
$$;
CREATE OR REPLACE FUNCTION usunzestaw(symbol int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM zestawy_platnosci_formy WHERE zestaw = symbol;
    DELETE FROM zestawy_platnosci WHERE id = symbol;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'dokument',
 'SELECT d.dok_Id AS Id, d.dok_IdZewn AS IdZewn, d.dok_NrPelny AS NumerPelny, d.dok_NrRoz AS NumerRoz, d.dok_Nr AS Nr, u.uzt_Id AS PracownikId, u.uzt_Imie AS PracownikImie, u.uzt_Nazwisko AS PracownikNazwisko, k.pdm_Id AS PodmiotId, k.pdm_IdZewn AS PodmiotIdZewn, k.pdm_Nazwa AS PodmiotNazwa, k.pdm_Akronim AS PodmiotAkronim, d.dok_Typ AS Typ, d.dok_DataWyst AS DataWystawienia, d.dok_WartoscNetto AS WartoscNetto, d.dok_WartoscBrutto AS WartoscBrutto, d.dok_WartoscCalk AS WartoscCalk, d.dok_Zsynchronizowany AS Zsynchronizowany, d.dok_SyncInfo AS SyncInfo, d.dok_Waluta AS Waluta, d.dok_Fiskalizacja AS Fiskalizacja, d.dok_PoziomCenyPoleGT AS PoziomCenyPoleGT, d.dok_Opis AS Opis, p.dok_Id AS KorygujeId, p.dok_IdZewn AS KorygujeIdZewn, p.dok_NrPelny AS KorygujeNumer, d.dok_KategoriaId AS Kategoria, c.nazwa AS KategoriaNazwa, d.dok_StatusUniewaznienia AS StatusUniewaznienia FROM dok__Dokumenty d LEFT JOIN pdm_Uzytkownicy u ON u.uzt_Id = d.dok_PracownikId LEFT JOIN pdm__Podmioty k ON k.pdm_Id = d.dok_PodmiotId LEFT JOIN dok__Dokumenty p ON p.dok_Id = d.dok_DokumentPowiazanyId LEFT JOIN kategorie_dokumentow c ON c.id = d.dok_KategoriaId WHERE d.dok_Id = @id', 1),
('Forest', 'ustawdokumentuniewazniony', 'ustawdokumentuniewazniony', 2),
('Forest', 'ustawzafiskalizowany', 'ustawzafiskalizowany', 2),
('Forest', 'ustawdokumentzsynchronizowany', 'ustawdokumentzsynchronizowany', 2),
('Forest', 'jestdokumentniezsynchronizowany',
 'SELECT CASE WHEN EXISTS (SELECT 1 FROM dok__Dokumenty WHERE dok_Typ = @typ AND dok_Stan <> 0 AND dok_Zsynchronizowany = 0) THEN 1 ELSE 0 END', 1),
('Forest', 'czydokumentgrupowany',
 'SELECT COUNT(*) FROM dok__Dokumenty WHERE dok_ParagonDlaFakturyDetalicznej = @idDokumentu OR (dok_DokumentPowiazanyId = @idDokumentu AND dok_Typ IN (3, 5, 6))', 1),
('Forest', 'czydokumentzwracany',
 'SELECT COUNT(*) FROM dok_Pozycje k JOIN dok_Pozycje p ON p.poz_Id = k.poz_KorygujeId WHERE p.poz_DokumentId = @dokumentId', 1),
('Forest', 'paragonzworcidpowiazanego', 'paragonzworcidpowiazanego', 2),
('Forest', 'poprawzwrot', 'poprawzwrot', 2),
('Forest', 'zwrocformyplatnosci', 'SELECT * FROM formy_platnosci ORDER BY priorytet', 1),
('Forest', 'dodajformeplatnosci', 'dodajformeplatnosci', 2),
('Forest', 'zmiendaneformyplatnosci', 'zmiendaneformyplatnosci', 2),
('Forest', 'usunformeplatnosci', 'usunformeplatnosci', 2),
('Forest', 'nominalyformyplatnosci', 'SELECT mnoznik AS Mnoznik FROM nominaly WHERE forma_id = @idFormy ORDER BY mnoznik', 1),
('Forest', 'dodajnominalformyplatnosci', 'INSERT INTO nominaly (forma_id, mnoznik) VALUES (@formaplid, @mnoznik) ON CONFLICT DO NOTHING', 1),
('Forest', 'formyplatnoscizewn',
 'SELECT f.id AS Id, f.nazwa AS Nazwa, f.termin AS Termin, f.typ AS Typ, f.instytucja AS Instytucja, p.pdm_Akronim AS InstytucjaAkronim FROM formy_platnosci_zewn f LEFT JOIN pdm__Podmioty p ON p.pdm_Id = f.instytucja ORDER BY f.id', 1),
('Forest', 'zestawyplatnosciwszystkie',
 'SELECT id AS Id, nazwa AS Nazwa, skrot AS Skrot, reszta AS Reszta, dopelniana AS Dopelniana, wypelniana AS Wypelniana, walutareszty AS WalutaReszty, widoczny AS Widoczny, priorytet AS Priorytet FROM zestawy_platnosci ORDER BY priorytet, id', 1),
('Forest', 'formyplatnoscidlazestawu', 'SELECT formaplatnosci AS FormaPlatnosci FROM zestawy_platnosci_formy WHERE zestaw = @idZestawu ORDER BY formaplatnosci', 1),
('Forest', 'dodajzestaw', 'dodajzestaw', 2),
('Forest', 'zmiendanezestawu', 'zmiendanezestawu', 2),
('Forest', 'usunzestaw', 'usunzestaw', 2),
('Forest', 'dodajplatnoscdozestawu', 'INSERT INTO zestawy_platnosci_formy (zestaw, formaplatnosci) VALUES (@zestawId, @formaPlId) ON CONFLICT DO NOTHING', 1)
ON CONFLICT DO NOTHING;

-- Goods (twr__Towary of forest.sql) with what the management shows: active, the stock in the
-- external system, the recycling charge that goes with them, prices that synchronisation may not change.
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_aktywny boolean NOT NULL DEFAULT true;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_stanzewn numeric(18, 4);
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_oplataid int REFERENCES twr__towary;
ALTER TABLE ceny ADD COLUMN IF NOT EXISTS zablokowana boolean NOT NULL DEFAULT false;

-- The goods of a price list (-1: the main one), group and feature (-1: any, -2: none); @mode 1 goods
-- for a re-sort (no services, packaging or sets), 2 no recycling charges; @stan (DbAPI.StanEnum) 1/3 zero/non-zero here,
-- 2/4 zero/non-zero in the external system, 5 different.
CREATE OR REPLACE FUNCTION towaryfiltrowane(cennikid int DEFAULT -1, grupaid int DEFAULT -1, cechaid int DEFAULT -1, mode int DEFAULT 0,
    stan int DEFAULT 0, typ int DEFAULT NULL, aktywny boolean DEFAULT NULL)
RETURNS TABLE ("Id" int, "Kod" text, "Nazwa" text, "NazwaFiskalna" text, "Typ" int, "Symbol" text, "SymbolVAT" text, "VAT" numeric,
    "Jednostka" text, "PoziomKwant" int, "Grupa" text, "GrupaId" int, "Stan" numeric, "StanZewn" numeric, "Opis" text, "PKWIU" text,
    "plu" text, "cenaotwarta" boolean, "dowazenia" boolean, "Aktywny" boolean, "CenaBrutto" numeric, "CenaNetto" numeric, "Rabat" numeric,
    "ZablokowanaCena" boolean, "Opakowanie" int, "OplataRecyklingowa" boolean, "PowiazanaOplata" int, "OplataPodlegajacaVat" boolean)
LANGUAGE sql AS $$
    SELECT t.twr_id, t.twr_kod, t.twr_nazwa, t.twr_nazwafiskalna, t.twr_typ, t.twr_symbol, v.symbol, v.stawka, t.twr_jednostka,
           t.twr_poziomkwant, g.nazwa, t.twr_grupaid, t.twr_stan, t.twr_stanzewn, t.twr_opis, t.twr_pkwiu, t.twr_plu, t.twr_cenaotwarta,
           t.twr_dowazenia, t.twr_aktywny, c.brutto, c.netto, 0::numeric, coalesce(c.zablokowana, false), t.twr_opakowanieid,
           t.twr_oplatarecyklingowa, t.twr_oplataid, t.twr_oplatapodlegajacavat
    FROM twr__towary t
    JOIN stawki_vat v ON v.id = t.twr_vatid
    LEFT JOIN grupy_towarow g ON g.id = t.twr_grupaid
    LEFT JOIN ceny c ON c.towar_id = t.twr_id
         AND c.cennik_id = CASE WHEN coalesce(towaryfiltrowane.cennikid, -1) = -1 THEN (SELECT prm_cennikglowny FROM fst_parametry WHERE prm_id = 1) ELSE towaryfiltrowane.cennikid END
    WHERE (coalesce(grupaid, -1) = -1 OR (grupaid = -2 AND t.twr_grupaid IS NULL) OR t.twr_grupaid = grupaid)
      AND (coalesce(cechaid, -1) = -1
           OR (cechaid = -2 AND NOT EXISTS (SELECT 1 FROM cechy_towaru x WHERE x.towar_id = t.twr_id))
           OR EXISTS (SELECT 1 FROM cechy_towaru x WHERE x.towar_id = t.twr_id AND x.cecha_id = cechaid))
      AND (coalesce(mode, 0) <> 1 OR t.twr_typ = 1) AND (coalesce(mode, 0) <> 2 OR NOT t.twr_oplatarecyklingowa)
      AND CASE coalesce(towaryfiltrowane.stan, 0) WHEN 1 THEN t.twr_stan = 0 WHEN 2 THEN coalesce(t.twr_stanzewn, 0) = 0
              WHEN 3 THEN t.twr_stan <> 0 WHEN 4 THEN coalesce(t.twr_stanzewn, 0) <> 0
              WHEN 5 THEN t.twr_stan <> coalesce(t.twr_stanzewn, 0) ELSE true END
      AND (towaryfiltrowane.typ IS NULL OR t.twr_typ = towaryfiltrowane.typ)
      AND (towaryfiltrowane.aktywny IS NULL OR t.twr_aktywny = towaryfiltrowane.aktywny)
    ORDER BY t.twr_nazwa, t.twr_id
$$;
CREATE OR REPLACE FUNCTION towaryfiltrowaneuproszczone(cennikid int DEFAULT -1, grupaid int DEFAULT -1, cechaid int DEFAULT -1, mode int DEFAULT 0,
    stan int DEFAULT 0, typ int DEFAULT NULL, aktywny boolean DEFAULT NULL) RETURNS TABLE ("Id" int, "Nazwa" text, "Symbol" text) LANGUAGE sql AS $$
    SELECT f."Id", f."Nazwa", f."Symbol" FROM towaryfiltrowane(cennikid, grupaid, cechaid, mode, stan, typ, aktywny) f
$$;
CREATE OR REPLACE FUNCTION zmiencenetowaru(cennikid int, towarid int, cenabrutto numeric, cenanetto numeric, zablokuj boolean DEFAULT false)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO ceny (cennik_id, towar_id, netto, brutto, zablokowana) VALUES (cennikid, towarid, cenanetto, cenabrutto, coalesce(zablokuj, false))
    ON CONFLICT (cennik_id, towar_id) DO UPDATE SET netto = EXCLUDED.netto, brutto = EXCLUDED.brutto, zablokowana = EXCLUDED.zablokowana;
$$;
CREATE OR REPLACE FUNCTION zwrocliczbewszystkichtowarow(OUT liczbatw int) LANGUAGE sql AS $$ SELECT count(*)::int FROM twr__towary $$;

-- Customers (pdm__Podmioty of forest.sql) with what the management shows; their usual salesman is the
-- name that the synchroniser brings (pdm_pracownik, synchronizacja.sql).
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_aktywny boolean NOT NULL DEFAULT true;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_indywidualny boolean NOT NULL DEFAULT false;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_cennikid int REFERENCES cenniki;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_nrdowodu text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_organwyd text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_datawydania timestamp;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_nrkarty text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_centrumkarta int;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_centrumraty int;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_rabat numeric(5, 2) NOT NULL DEFAULT 0;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_zdjecie bytea;
CREATE OR REPLACE FUNCTION zwrocliczbewszystkichpodmiotow(OUT liczbapd int) LANGUAGE sql AS $$ SELECT count(*)::int FROM pdm__podmioty $$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'towaryfiltrowane', 'towaryfiltrowane', 2),
('Forest', 'towaryfiltrowaneuproszczone', 'towaryfiltrowaneuproszczone', 2),
('Forest', 'danetowaru', 'SELECT * FROM towaryfiltrowane() WHERE "Id" = @id', 1),
('Forest', 'idtowaru', 'SELECT twr_Id FROM twr__Towary WHERE twr_Kod = @kod UNION ALL SELECT towar_id FROM kody_kreskowe WHERE kod = @kod LIMIT 1', 1),
('Forest', 'towaryprzefiltrowanekategoria', 'SELECT * FROM towaryfiltrowane() f WHERE @wszystkie OR NOT EXISTS (SELECT 1 FROM kategorie_towary k WHERE k.towar_id = f."Id")', 1),
('Forest', 'towaryprzefiltrowanekategoriauproszczone', 'SELECT f."Id", f."Nazwa", f."Symbol" FROM towaryfiltrowane() f WHERE @wszystkie OR NOT EXISTS (SELECT 1 FROM kategorie_towary k WHERE k.towar_id = f."Id")', 1),
('Forest', 'towaryprzefiltrowanefiltr', 'SELECT * FROM towaryfiltrowane() f WHERE @wszystkie OR NOT EXISTS (SELECT 1 FROM filtry_towarow x WHERE f."Nazwa" ILIKE x.wzorzec)', 1),
('Forest', 'towaryprzefiltrowanefiltruproszczone', 'SELECT f."Id", f."Nazwa", f."Symbol" FROM towaryfiltrowane() f WHERE @wszystkie OR NOT EXISTS (SELECT 1 FROM filtry_towarow x WHERE f."Nazwa" ILIKE x.wzorzec)', 1),
('Forest', 'cenytowaru', 'SELECT c.id AS CennikId, c.nazwa AS CennikNazwa, x.netto AS CenaNetto, x.brutto AS CenaBrutto, x.zablokowana AS ZablokujSynchronizacje FROM ceny x JOIN cenniki c ON c.id = x.cennik_id WHERE x.towar_id = @id ORDER BY c.id', 1),
('Forest', 'zmiencenetowaru', 'SELECT zmiencenetowaru(@cennikId, @towarId, @cenaBrutto, @cenaNetto, @zablokuj)', 1),
('Forest', 'odblokujceny', 'UPDATE ceny SET zablokowana = false WHERE zablokowana', 1),
('Forest', 'stanysos', 'SELECT twr_Id AS Id, twr_Stan AS Stan, coalesce(twr_StanZewn, 0) AS StanZewnetrzny FROM twr__Towary ORDER BY twr_Id', 1),
('Forest', 'zwrocliczbewszystkichtowarow', 'zwrocliczbewszystkichtowarow', 2),
('Forest', 'zwroczdjecietowaru', 'SELECT twr_Zdjecie FROM twr__Towary WHERE twr_Id = @id', 1),
('Forest', 'zwrocliczbewszystkichpodmiotow', 'zwrocliczbewszystkichpodmiotow', 2),
('Forest', 'zdjeciepodmiotu', 'SELECT pdm_Zdjecie FROM pdm__Podmioty WHERE pdm_Id = @id', 1)
ON CONFLICT DO NOTHING;

-- Customers of a group and feature (-1 any, -2 none); the other filters when given.
CREATE OR REPLACE FUNCTION podmiotyfiltrowane(programid int DEFAULT -1, cechaid int DEFAULT -1, indywidualni boolean DEFAULT NULL,
    formauproszczona int DEFAULT NULL, detalicznosc boolean DEFAULT NULL)
RETURNS TABLE ("Id" int, "IdZewn" int, "Symbol" text, "Nazwa" text, "Akronim" text, "NIP" text, "Rachunek" text, "Bank" text,
    "KodKarty" text, "NrKarty" text, "Opis" text, "CzyDetaliczny" boolean, "Indywidualny" boolean, "Aktywny" boolean,
    "CentrumKarta" boolean, "CentrumRaty" boolean, "Email" text, "REGON" text, "PESEL" text, "NrDowodu" text, "DataWydania" timestamp,
    "OrganWyd" text, "GrupaId" int, "GrupaNazwa" text, "PracownikPodst" text, "KredytKupiecki" boolean, "CzyUproszczony" boolean,
    "CennikId" int, "CennikNazwa" text, "Rabat" numeric, "Zdjecie" bytea)
LANGUAGE sql AS $$
    SELECT p.pdm_id, p.pdm_idzewn, p.pdm_symbol, p.pdm_nazwa, p.pdm_akronim, p.pdm_nip, p.pdm_rachunekbankowy, p.pdm_bank, p.pdm_kodkarty,
           p.pdm_nrkarty, p.pdm_opis, p.pdm_detaliczny, p.pdm_indywidualny, p.pdm_aktywny, p.pdm_centrumkarta IS NOT NULL,
           p.pdm_centrumraty IS NOT NULL, p.pdm_email, p.pdm_regon, p.pdm_pesel, p.pdm_nrdowodu, p.pdm_datawydania, p.pdm_organwyd,
           coalesce(p.pdm_grupaid, 0), g.nazwa, coalesce(p.pdm_pracownik, ''), p.pdm_kredytkupiecki,
           p.pdm_uproszczony, coalesce(p.pdm_cennikid, -1), c.nazwa, p.pdm_rabat, p.pdm_zdjecie
    FROM pdm__podmioty p
    LEFT JOIN grupy_podmiotow g ON g.id = p.pdm_grupaid
    LEFT JOIN cenniki c ON c.id = p.pdm_cennikid
    WHERE (coalesce(programid, -1) = -1 OR (programid = -2 AND p.pdm_grupaid IS NULL) OR p.pdm_grupaid = programid)
      AND (coalesce(cechaid, -1) = -1
           OR (cechaid = -2 AND NOT EXISTS (SELECT 1 FROM cechy_podmiotu x WHERE x.podmiot_id = p.pdm_id))
           OR EXISTS (SELECT 1 FROM cechy_podmiotu x WHERE x.podmiot_id = p.pdm_id AND x.cecha_id = cechaid))
      AND (indywidualni IS NULL OR p.pdm_indywidualny = indywidualni)
      AND (formauproszczona IS NULL OR p.pdm_uproszczony = (formauproszczona <> 0))
      AND (detalicznosc IS NULL OR p.pdm_detaliczny = detalicznosc)
    ORDER BY p.pdm_nazwa, p.pdm_id
$$;
CREATE OR REPLACE FUNCTION ustawkodikarte(id int DEFAULT NULL, karta text DEFAULT NULL, kod text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm__podmioty SET pdm_nrkarty = karta, pdm_kodkarty = kod WHERE pdm_id = ustawkodikarte.id;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'podmiotyfiltrowane', 'podmiotyfiltrowane', 2),
('Forest', 'danepodmiotu', 'SELECT * FROM podmiotyfiltrowane() WHERE "Id" = @Id', 1),
('Forest', 'ustawkodikarte', 'ustawkodikarte', 2),
('Forest', 'adrespodmiotu',
 'SELECT a.adr_Id AS Id, a.adr_Telefon AS Telefon, a.adr_Faks AS Faks, a.adr_Gmina AS Gmina, a.adr_Ulica AS Ulica, a.adr_NrDomu AS NrDomu, a.adr_NrLokalu AS NrLokalu, a.adr_Kod AS Kod, a.adr_Miejscowosc AS Miejscowosc, a.adr_Poczta AS Poczta, a.adr_Skrytka AS Skrytka, a.adr_Powiat AS Powiat, coalesce(w.woj_Id, 0) AS WojewodztwoId, w.woj_Nazwa AS Wojewodztwo FROM pdm__Podmioty p JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId LEFT JOIN sl_Wojewodztwa w ON w.woj_Id = a.adr_WojewodztwoId WHERE p.pdm_Id = @id', 1)
ON CONFLICT DO NOTHING;

-- Returnable packaging (goods of twr_Typ 2) on closed sales documents: issued (a positive quantity)
-- or taken back (a negative one, as on a return); @typOperacji 1 issued only, 2 taken back only.
CREATE OR REPLACE FUNCTION opakowania_pozycje(sesjaid int, typdokumentu int, datapocz timestamp, datakon timestamp, typoperacji int)
RETURNS TABLE (iddokumentu int, typdok int, numerdokumentu text, datawystawienia timestamp, idtowaru int, nazwa text,
               ilosc numeric, cenabrutto numeric, wartoscbrutto numeric, wydanie boolean) LANGUAGE sql STABLE AS $$
    SELECT d.dok_id, d.dok_typ, d.dok_nrpelny, d.dok_datawyst, t.twr_id, t.twr_nazwa, abs(p.poz_ilosc), p.poz_cenabrutto,
           abs(p.poz_wartoscbrutto), p.poz_ilosc > 0
    FROM dok_pozycje p JOIN dok__dokumenty d ON d.dok_id = p.poz_dokumentid JOIN twr__towary t ON t.twr_id = p.poz_towarid
    WHERE t.twr_typ = 2 AND d.dok_stan <> 0
      AND (sesjaid IS NULL OR d.dok_sesjaid = sesjaid) AND (opakowania_pozycje.typdokumentu IS NULL OR d.dok_typ = opakowania_pozycje.typdokumentu)
      AND (datapocz IS NULL OR d.dok_datawyst >= datapocz) AND (datakon IS NULL OR d.dok_datawyst <= datakon)
      AND (typoperacji IS NULL OR (typoperacji = 1) = (p.poz_ilosc > 0))
$$;
CREATE OR REPLACE FUNCTION opakowaniazwrotnepozycje(sesjaid int DEFAULT NULL, typdokumentu int DEFAULT NULL, datapocz timestamp DEFAULT NULL,
    datakon timestamp DEFAULT NULL, typoperacji int DEFAULT NULL)
RETURNS TABLE ("IdDokumentu" int, "TypDokumentu" int, "NumerDokumentu" text, "DataWystawienia" timestamp, "IdTowaru" int, "Nazwa" text,
               "Ilosc" numeric, "CenaBrutto" numeric, "WartoscBrutto" numeric, "WydaniePrzyjecie" text) LANGUAGE sql AS $$
    SELECT o.iddokumentu, o.typdok, o.numerdokumentu, o.datawystawienia, o.idtowaru, o.nazwa, o.ilosc, o.cenabrutto, o.wartoscbrutto,
           CASE WHEN o.wydanie THEN 'Wydanie' ELSE 'Przyjęcie' END
    FROM opakowania_pozycje(sesjaid, typdokumentu, datapocz, datakon, typoperacji) o ORDER BY o.datawystawienia, o.iddokumentu
$$;
-- By document type, and a summary row with no type.
CREATE OR REPLACE FUNCTION opakowaniazwrotnenadokumentach(sesjaid int DEFAULT NULL, typdokumentu int DEFAULT NULL, datapocz timestamp DEFAULT NULL,
    datakon timestamp DEFAULT NULL, typoperacji int DEFAULT NULL)
RETURNS TABLE ("TypDokumentu" int, "IloscPrzyjetych" numeric, "IloscWydanych" numeric, "WartoscBruttoPrzyjetych" numeric, "WartoscBruttoWydanych" numeric)
LANGUAGE sql AS $$
    SELECT o.typdok, coalesce(sum(o.ilosc) FILTER (WHERE NOT o.wydanie), 0), coalesce(sum(o.ilosc) FILTER (WHERE o.wydanie), 0),
           coalesce(sum(o.wartoscbrutto) FILTER (WHERE NOT o.wydanie), 0), coalesce(sum(o.wartoscbrutto) FILTER (WHERE o.wydanie), 0)
    FROM opakowania_pozycje(sesjaid, typdokumentu, datapocz, datakon, typoperacji) o
    GROUP BY ROLLUP (o.typdok) ORDER BY o.typdok NULLS LAST
$$;
CREATE OR REPLACE FUNCTION opakowaniazwrotnetowary(sesjaid int DEFAULT NULL, typdokumentu int DEFAULT NULL, datapocz timestamp DEFAULT NULL,
    datakon timestamp DEFAULT NULL, typoperacji int DEFAULT NULL)
RETURNS TABLE ("IdTowaru" int, "NazwaTowaru" text, "IloscPrzyjetych" numeric, "IloscWydanych" numeric, "WartoscBruttoPrzyjetych" numeric,
               "WartoscBruttoWydanych" numeric) LANGUAGE sql AS $$
    SELECT o.idtowaru, o.nazwa, coalesce(sum(o.ilosc) FILTER (WHERE NOT o.wydanie), 0), coalesce(sum(o.ilosc) FILTER (WHERE o.wydanie), 0),
           coalesce(sum(o.wartoscbrutto) FILTER (WHERE NOT o.wydanie), 0), coalesce(sum(o.wartoscbrutto) FILTER (WHERE o.wydanie), 0)
    FROM opakowania_pozycje(sesjaid, typdokumentu, datapocz, datakon, typoperacji) o
    GROUP BY o.idtowaru, o.nazwa ORDER BY o.nazwa
$$;
CREATE OR REPLACE FUNCTION opakowaniazwrotnepodsumowanie(sesjaid int DEFAULT NULL, typdokumentu int DEFAULT NULL, datapocz timestamp DEFAULT NULL,
    datakon timestamp DEFAULT NULL)
RETURNS TABLE ("IloscPrzyjetych" numeric, "IloscWydanych" numeric, "WartoscPrzyjetych" numeric, "WartoscWydanych" numeric) LANGUAGE sql AS $$
    SELECT sum(o.ilosc) FILTER (WHERE NOT o.wydanie), sum(o.ilosc) FILTER (WHERE o.wydanie),
           sum(o.wartoscbrutto) FILTER (WHERE NOT o.wydanie), sum(o.wartoscbrutto) FILTER (WHERE o.wydanie)
    FROM opakowania_pozycje(sesjaid, typdokumentu, datapocz, datakon, NULL) o
$$;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'opakowaniazwrotnepozycje', 'opakowaniazwrotnepozycje', 2),
('Forest', 'opakowaniazwrotnenadokumentach', 'opakowaniazwrotnenadokumentach', 2),
('Forest', 'opakowaniazwrotnetowary', 'opakowaniazwrotnetowary', 2),
('Forest', 'opakowaniazwrotnepodsumowanie', 'opakowaniazwrotnepodsumowanie', 2)
ON CONFLICT DO NOTHING;

-- Devices: fiscal printers and scales of forest.sql (a device is defined first and then given to a
-- workstation, see poprawstanowisko), RS readers kept with the scales (rodzaj 2), displays, text
-- printers and their control codes, cash desks.
ALTER TABLE drukarki_fiskalne ALTER COLUMN stanowisko_id DROP NOT NULL;
ALTER TABLE drukarki_fiskalne ADD COLUMN IF NOT EXISTS domyslna boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS wyswietlacze (id serial PRIMARY KEY, nazwa text NOT NULL, opis text, port text, domyslny boolean NOT NULL DEFAULT false);
CREATE TABLE IF NOT EXISTS kody_sterujace (id serial PRIMARY KEY, nazwa text NOT NULL, reseton text, nlq text, cpi17 text, cpi20 text);
CREATE TABLE IF NOT EXISTS drukarki_tekstowe (
    id serial PRIMARY KEY, nazwa text NOT NULL, drukarka text, stronakodowa text, znakisterujace int REFERENCES kody_sterujace,
    liczbawierszynastronie int NOT NULL DEFAULT 0, drukujnapisoryginalkopia boolean NOT NULL DEFAULT false, cpi int NOT NULL DEFAULT 0,
    nlq boolean NOT NULL DEFAULT false, domyslna boolean NOT NULL DEFAULT false
);

CREATE OR REPLACE FUNCTION nowadrukarkafiskalna(nazwaurzadzenia text DEFAULT NULL, adresserwisu text DEFAULT NULL,
    nazwakonfiguracjifiskalnej text DEFAULT NULL, domyslna boolean DEFAULT false, drukujnrsys boolean DEFAULT false,
    dodatkowalinia1 text DEFAULT NULL, dodatkowalinia2 text DEFAULT NULL, typlinii1 int DEFAULT 0, typlinii2 int DEFAULT 0,
    protokol text DEFAULT NULL, drukujrabaty boolean DEFAULT true, stawkaoplatyrec text DEFAULT '', OUT id int) LANGUAGE sql AS $$
    UPDATE drukarki_fiskalne SET domyslna = false WHERE coalesce(nowadrukarkafiskalna.domyslna, false);
    INSERT INTO drukarki_fiskalne (nazwaurzadzenia, adresserwisu, nazwakonfiguracjifiskalnej, domyslna, numersystemowy, linia1, linia2,
        typlinii1, typlinii2, protokol, drukujrabaty, stawkaoplatyrecyklingowej)
    VALUES (nazwaurzadzenia, adresserwisu, nazwakonfiguracjifiskalnej, coalesce(domyslna, false), coalesce(drukujnrsys, false),
            dodatkowalinia1, dodatkowalinia2, coalesce(typlinii1, 0), coalesce(typlinii2, 0), protokol, coalesce(drukujrabaty, true),
            coalesce(stawkaoplatyrec, ''))
    RETURNING iddrukarki
$$;
CREATE OR REPLACE FUNCTION poprawdrukarkefiskalna(id int DEFAULT NULL, nazwaurzadzenia text DEFAULT NULL, adresserwisu text DEFAULT NULL,
    nazwakonfiguracjifiskalnej text DEFAULT NULL, domyslna boolean DEFAULT false, drukujnrsys boolean DEFAULT false,
    dodatkowalinia1 text DEFAULT NULL, dodatkowalinia2 text DEFAULT NULL, typlinii1 int DEFAULT 0, typlinii2 int DEFAULT 0,
    protokol text DEFAULT NULL, drukujrabaty boolean DEFAULT true, stawkaoplatyrec text DEFAULT '') RETURNS void LANGUAGE sql AS $$
    UPDATE drukarki_fiskalne SET domyslna = false WHERE coalesce(poprawdrukarkefiskalna.domyslna, false) AND iddrukarki <> poprawdrukarkefiskalna.id;
    UPDATE drukarki_fiskalne d SET nazwaurzadzenia = poprawdrukarkefiskalna.nazwaurzadzenia, adresserwisu = poprawdrukarkefiskalna.adresserwisu,
        nazwakonfiguracjifiskalnej = poprawdrukarkefiskalna.nazwakonfiguracjifiskalnej, domyslna = coalesce(poprawdrukarkefiskalna.domyslna, false),
        numersystemowy = coalesce(drukujnrsys, false), linia1 = dodatkowalinia1, linia2 = dodatkowalinia2,
        typlinii1 = coalesce(poprawdrukarkefiskalna.typlinii1, 0), typlinii2 = coalesce(poprawdrukarkefiskalna.typlinii2, 0),
        protokol = poprawdrukarkefiskalna.protokol, drukujrabaty = coalesce(poprawdrukarkefiskalna.drukujrabaty, true),
        stawkaoplatyrecyklingowej = coalesce(stawkaoplatyrec, '')
    WHERE d.iddrukarki = poprawdrukarkefiskalna.id;
$$;
-- Scales (rodzaj 1) and RS readers (rodzaj 2).
CREATE OR REPLACE FUNCTION nowe_urzadzenie_rs(rodzaj int, nazwa text, port text, opis text, domyslna boolean, bitydanych int, bitystopu int,
    parzystosc int, predkosctransmisji int, poczatekdanych int, koniecdanych int, komendawazenia text, wysylaniesekwencyjne boolean)
RETURNS int LANGUAGE sql AS $$
    UPDATE wagi SET domyslna = false WHERE wagi.rodzaj = nowe_urzadzenie_rs.rodzaj AND coalesce(nowe_urzadzenie_rs.domyslna, false);
    INSERT INTO wagi (rodzaj, nazwa, port, opis, domyslna, iloscbitowdanych, iloscbitowstopu, parzystosc, predkosctransmisji, poczatekdanych,
        koniecdanych, komendawazenia, wysylaniesekwencyjne)
    VALUES (rodzaj, coalesce(nazwa, ''), coalesce(port, ''), opis, coalesce(domyslna, false), coalesce(bitydanych, 8), coalesce(bitystopu, 1),
            coalesce(parzystosc, 0), coalesce(predkosctransmisji, 9600), coalesce(poczatekdanych, 0), coalesce(koniecdanych, 0), komendawazenia,
            coalesce(wysylaniesekwencyjne, false))
    RETURNING idwagi
$$;
CREATE OR REPLACE FUNCTION popraw_urzadzenie_rs(id int, nazwa text, port text, opis text, domyslna boolean, bitydanych int, bitystopu int,
    parzystosc int, predkosctransmisji int, poczatekdanych int, koniecdanych int, komendawazenia text, wysylaniesekwencyjne boolean)
RETURNS void LANGUAGE sql AS $$
    UPDATE wagi w SET domyslna = false
    WHERE w.rodzaj = (SELECT x.rodzaj FROM wagi x WHERE x.idwagi = popraw_urzadzenie_rs.id) AND w.idwagi <> popraw_urzadzenie_rs.id
      AND coalesce(popraw_urzadzenie_rs.domyslna, false);
    UPDATE wagi w SET nazwa = coalesce(popraw_urzadzenie_rs.nazwa, ''), port = coalesce(popraw_urzadzenie_rs.port, ''), opis = popraw_urzadzenie_rs.opis,
        domyslna = coalesce(popraw_urzadzenie_rs.domyslna, false), iloscbitowdanych = coalesce(bitydanych, 8), iloscbitowstopu = coalesce(bitystopu, 1),
        parzystosc = coalesce(popraw_urzadzenie_rs.parzystosc, 0), predkosctransmisji = coalesce(popraw_urzadzenie_rs.predkosctransmisji, 9600),
        poczatekdanych = coalesce(popraw_urzadzenie_rs.poczatekdanych, 0), koniecdanych = coalesce(popraw_urzadzenie_rs.koniecdanych, 0),
        komendawazenia = popraw_urzadzenie_rs.komendawazenia, wysylaniesekwencyjne = coalesce(popraw_urzadzenie_rs.wysylaniesekwencyjne, false)
    WHERE w.idwagi = popraw_urzadzenie_rs.id;
$$;
CREATE OR REPLACE FUNCTION nowawaga(nazwa text DEFAULT NULL, port text DEFAULT NULL, opis text DEFAULT NULL, domyslna boolean DEFAULT false,
    bitydanych int DEFAULT 8, bitystopu int DEFAULT 1, parzystosc int DEFAULT 0, predkosctransmisji int DEFAULT 9600, poczatekdanych int DEFAULT 0,
    koniecdanych int DEFAULT 0, komendawazenia text DEFAULT NULL, wysylaniesekwencyjne boolean DEFAULT false, OUT id int) LANGUAGE sql AS $$
    SELECT nowe_urzadzenie_rs(1, nazwa, port, opis, domyslna, bitydanych, bitystopu, parzystosc, predkosctransmisji, poczatekdanych, koniecdanych,
                              komendawazenia, wysylaniesekwencyjne)
$$;
CREATE OR REPLACE FUNCTION nowyczytnikrs(nazwa text DEFAULT NULL, port text DEFAULT NULL, opis text DEFAULT NULL, domyslna boolean DEFAULT false,
    bitydanych int DEFAULT 8, bitystopu int DEFAULT 1, parzystosc int DEFAULT 0, predkosctransmisji int DEFAULT 9600, poczatekdanych int DEFAULT 0,
    koniecdanych int DEFAULT 0, OUT id int) LANGUAGE sql AS $$
    SELECT nowe_urzadzenie_rs(2, nazwa, port, opis, domyslna, bitydanych, bitystopu, parzystosc, predkosctransmisji, poczatekdanych, koniecdanych,
                              NULL, false)
$$;
CREATE OR REPLACE FUNCTION wagapopraw(id int DEFAULT NULL, nazwa text DEFAULT NULL, port text DEFAULT NULL, opis text DEFAULT NULL,
    domyslna boolean DEFAULT false, bitydanych int DEFAULT 8, bitystopu int DEFAULT 1, parzystosc int DEFAULT 0, predkosctransmisji int DEFAULT 9600,
    poczatekdanych int DEFAULT 0, koniecdanych int DEFAULT 0, komendawazenia text DEFAULT NULL, wysylaniesekwencyjne boolean DEFAULT false) RETURNS void LANGUAGE sql AS $$
    SELECT popraw_urzadzenie_rs(id, nazwa, port, opis, domyslna, bitydanych, bitystopu, parzystosc, predkosctransmisji, poczatekdanych,
                                koniecdanych, komendawazenia, wysylaniesekwencyjne)
$$;
CREATE OR REPLACE FUNCTION czytnikrspopraw(id int DEFAULT NULL, nazwa text DEFAULT NULL, port text DEFAULT NULL, opis text DEFAULT NULL,
    domyslna boolean DEFAULT false, bitydanych int DEFAULT 8, bitystopu int DEFAULT 1, parzystosc int DEFAULT 0, predkosctransmisji int DEFAULT 9600,
    poczatekdanych int DEFAULT 0, koniecdanych int DEFAULT 0) RETURNS void LANGUAGE sql AS $$
    SELECT popraw_urzadzenie_rs(id, nazwa, port, opis, domyslna, bitydanych, bitystopu, parzystosc, predkosctransmisji, poczatekdanych,
                                koniecdanych, NULL, false)
$$;
CREATE OR REPLACE FUNCTION nowywyswietlacz(nazwa text DEFAULT NULL, port text DEFAULT NULL, opis text DEFAULT NULL, domyslny boolean DEFAULT false,
    OUT id int)
LANGUAGE sql AS $$
    UPDATE wyswietlacze SET domyslny = false WHERE coalesce(nowywyswietlacz.domyslny, false);
    INSERT INTO wyswietlacze (nazwa, port, opis, domyslny) VALUES (nazwa, port, opis, coalesce(domyslny, false)) RETURNING wyswietlacze.id
$$;
CREATE OR REPLACE FUNCTION wyswietlaczpopraw(id int DEFAULT NULL, nazwa text DEFAULT NULL, port text DEFAULT NULL, opis text DEFAULT NULL,
    domyslny boolean DEFAULT false)
RETURNS void LANGUAGE sql AS $$
    UPDATE wyswietlacze w SET domyslny = false WHERE coalesce(wyswietlaczpopraw.domyslny, false) AND w.id <> wyswietlaczpopraw.id;
    UPDATE wyswietlacze w SET nazwa = wyswietlaczpopraw.nazwa, port = wyswietlaczpopraw.port, opis = wyswietlaczpopraw.opis,
        domyslny = coalesce(wyswietlaczpopraw.domyslny, false) WHERE w.id = wyswietlaczpopraw.id;
$$;
CREATE OR REPLACE FUNCTION nowadrukarkatekstowa(nazwa text DEFAULT NULL, drukarka text DEFAULT NULL, stronakodowa text DEFAULT NULL,
    znakisterujace int DEFAULT NULL, liczbawierszynastronie int DEFAULT 0, drukujnapisoryginalkopia boolean DEFAULT false, cpi int DEFAULT 0,
    nlq int DEFAULT 0, domyslna boolean DEFAULT false, OUT id int) LANGUAGE sql AS $$
    UPDATE drukarki_tekstowe SET domyslna = false WHERE coalesce(nowadrukarkatekstowa.domyslna, false);
    INSERT INTO drukarki_tekstowe (nazwa, drukarka, stronakodowa, znakisterujace, liczbawierszynastronie, drukujnapisoryginalkopia, cpi, nlq, domyslna)
    VALUES (nazwa, drukarka, stronakodowa, znakisterujace, coalesce(liczbawierszynastronie, 0), coalesce(drukujnapisoryginalkopia, false),
            coalesce(cpi, 0), coalesce(nlq, 0) <> 0, coalesce(domyslna, false))
    RETURNING drukarki_tekstowe.id
$$;
CREATE OR REPLACE FUNCTION drukarkatekstowapopraw(id int DEFAULT NULL, nazwa text DEFAULT NULL, drukarka text DEFAULT NULL,
    stronakodowa text DEFAULT NULL, znakisterujace int DEFAULT NULL, liczbawierszynastronie int DEFAULT 0,
    drukujnapisoryginalkopia boolean DEFAULT false, cpi int DEFAULT 0, nlq int DEFAULT 0, domyslna boolean DEFAULT false) RETURNS void LANGUAGE sql AS $$
    UPDATE drukarki_tekstowe d SET domyslna = false WHERE coalesce(drukarkatekstowapopraw.domyslna, false) AND d.id <> drukarkatekstowapopraw.id;
    UPDATE drukarki_tekstowe d SET nazwa = drukarkatekstowapopraw.nazwa, drukarka = drukarkatekstowapopraw.drukarka,
        stronakodowa = drukarkatekstowapopraw.stronakodowa, znakisterujace = drukarkatekstowapopraw.znakisterujace,
        liczbawierszynastronie = coalesce(drukarkatekstowapopraw.liczbawierszynastronie, 0),
        drukujnapisoryginalkopia = coalesce(drukarkatekstowapopraw.drukujnapisoryginalkopia, false), cpi = coalesce(drukarkatekstowapopraw.cpi, 0),
        nlq = coalesce(drukarkatekstowapopraw.nlq, 0) <> 0, domyslna = coalesce(drukarkatekstowapopraw.domyslna, false)
    WHERE d.id = drukarkatekstowapopraw.id;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'drukarkifiskalnelista',
 'SELECT iddrukarki AS IdDrukarkiFisk, nazwaurzadzenia AS NazwaUrzadzenia, coalesce(nazwakonfiguracjifiskalnej, '''') AS NazwaKonfiguracjiFiskalnej, adresserwisu AS AdresSerwisu, domyslna AS Domyslna, numersystemowy AS NumerSystemowy, linia1 AS Linia1, typlinii1 AS TypLinii1, linia2 AS Linia2, typlinii2 AS TypLinii2, protokol AS Protokol, drukujrabaty AS DrukujRabaty, stawkaoplatyrecyklingowej AS StawkaOplatyRecyklingowej FROM drukarki_fiskalne ORDER BY iddrukarki', 1),
('Forest', 'nowadrukarkafiskalna', 'nowadrukarkafiskalna', 2),
('Forest', 'poprawdrukarkefiskalna', 'poprawdrukarkefiskalna', 2),
('Forest', 'usundrukarkefiskalna', 'DELETE FROM drukarki_fiskalne WHERE iddrukarki = @id', 1),
('Forest', 'wagilista',
 'SELECT idwagi AS IdWagi, nazwa AS Nazwa, iloscbitowdanych AS IloscBitowDanych, iloscbitowstopu AS IloscBitowStopu, koniecdanych AS KoniecDanych, poczatekdanych AS PoczatekDanych, parzystosc AS Parzystosc, predkosctransmisji AS PredkoscTransmisji, port AS Port, domyslna AS Domyslna, opis AS Opis, komendawazenia AS KomendaWazenia, wysylaniesekwencyjne AS WysylanieSekwencyjne FROM wagi WHERE rodzaj = 1 ORDER BY idwagi', 1),
('Forest', 'nowawaga', 'nowawaga', 2),
('Forest', 'wagapopraw', 'wagapopraw', 2),
('Forest', 'usunwage', 'DELETE FROM wagi WHERE idwagi = @id AND rodzaj = 1', 1),
('Forest', 'nowyczytnikrs', 'nowyczytnikrs', 2),
('Forest', 'czytnikrspopraw', 'czytnikrspopraw', 2),
('Forest', 'usunczytnikrs', 'DELETE FROM wagi WHERE idwagi = @id AND rodzaj = 2', 1),
('Forest', 'wyswietlaczelista', 'SELECT id, nazwa, opis, port, domyslny FROM wyswietlacze ORDER BY id', 1),
('Forest', 'nowywyswietlacz', 'nowywyswietlacz', 2),
('Forest', 'wyswietlaczpopraw', 'wyswietlaczpopraw', 2),
('Forest', 'usunwyswietlacz', 'DELETE FROM wyswietlacze WHERE id = @id', 1),
('Forest', 'drukarkatekstowalista',
 'SELECT id AS Id, nazwa AS Nazwa, cpi AS CPI, drukarka AS Drukarka, znakisterujace AS ZnakiSterujace, liczbawierszynastronie AS LiczbaWierszyNaStronie, drukujnapisoryginalkopia AS DrukujNapisOryginalKopia, nlq AS NLQ, stronakodowa AS StronaKodowa, domyslna AS Domyslna FROM drukarki_tekstowe ORDER BY id', 1),
('Forest', 'nowadrukarkatekstowa', 'nowadrukarkatekstowa', 2),
('Forest', 'drukarkatekstowapopraw', 'drukarkatekstowapopraw', 2),
('Forest', 'drukarkatekstowausun', 'DELETE FROM drukarki_tekstowe WHERE id = @id', 1),
('Forest', 'kodysterujace', 'SELECT id AS Id, nazwa AS Nazwa, reseton AS ResetOn, nlq AS NLQ, cpi17 AS CPI17, cpi20 AS CPI20 FROM kody_sterujace ORDER BY id', 1),
('Forest', 'listakas', 'SELECT ks_Id AS Id, ks_Nazwa AS Nazwa, ks_Symbol AS Symbol, ks_Opis AS Opis FROM pdm_Kasy ORDER BY ks_Id', 1)
ON CONFLICT DO NOTHING;
-- The till's own devices (016 DBReader): its scale (@posid), its display, its text printer and that printer's control codes (@id).
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'wagastanowiska',
 'SELECT idwagi, iloscbitowdanych, iloscbitowstopu, koniecdanych, poczatekdanych, parzystosc, predkosctransmisji, komendawazenia, port, wysylaniesekwencyjne AS WysylanieSekwencyjne FROM wagi WHERE rodzaj = 1 AND stanowisko_id = @posid ORDER BY idwagi LIMIT 1', 1),
('Forest', 'wyswietlaczstanowiska', 'SELECT w.port FROM pdm_Stanowiska s JOIN wyswietlacze w ON w.id = s.pos_WyswietlaczId WHERE s.pos_Id = @posid', 1),
('Forest', 'drukarkatekstowaoid',
 'SELECT nazwa, drukarka AS Drukarka, liczbawierszynastronie AS LiczbaWierszyNaStronie, cpi, nlq, drukujnapisoryginalkopia, stronakodowa AS StronaKodowa, znakisterujace FROM drukarki_tekstowe WHERE id = @id', 1),
('Forest', 'kodysterujaceoid', 'SELECT reseton AS ResetOn, nlq AS Nlq, cpi17 AS CPI17, cpi20 AS CPI20 FROM kody_sterujace WHERE id = @id', 1)
ON CONFLICT DO NOTHING;

-- A workstation's devices, printout templates, default document categories, cash desk and goods
-- filter. Its scale, RS reader and fiscal printer are also marked as the workstation's own in their
-- tables, where the till looks for them. pos_Zwalnianie...: NULL ask, else yes/no.
ALTER TABLE pdm_stanowiska ALTER COLUMN pos_zwalnianiepowylogowaniu DROP NOT NULL;
ALTER TABLE pdm_stanowiska ALTER COLUMN pos_zwalnianieposesji DROP NOT NULL;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_wagaid int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_czytnikrsid int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_wyswietlaczid int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_drukarkafiskid int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_filtrid int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_kategoriapz int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_kategoriawz int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_kategoriamm int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_kategoriaiw int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_kategoriaiww int;
ALTER TABLE pdm_stanowiska ADD COLUMN IF NOT EXISTS pos_kategoriapr int;

CREATE OR REPLACE FUNCTION poprawstanowisko(posid int DEFAULT NULL, nazwa text DEFAULT NULL, nazwasieciowa text DEFAULT NULL,
    dokdomyslny int DEFAULT NULL, zwalnianieposesji boolean DEFAULT NULL, zwalnianiepowylog boolean DEFAULT NULL, waga int DEFAULT NULL,
    czytnikrs int DEFAULT NULL, wyswietlacz int DEFAULT NULL, drukarkafisk int DEFAULT NULL, drukarkatekstowa int DEFAULT NULL,
    opis text DEFAULT NULL, wzorzec boolean DEFAULT NULL, stanowiskopos boolean DEFAULT NULL, efektywizualne boolean DEFAULT NULL,
    ekrankliencki boolean DEFAULT NULL, ekrandotykowy boolean DEFAULT NULL, ekranpodstawowy int DEFAULT NULL, kursorukryty boolean DEFAULT NULL,
    zakladkailosc boolean DEFAULT NULL, zakladkakod boolean DEFAULT NULL, zakladkarabat boolean DEFAULT NULL,
    odwroconeprzewijanie boolean DEFAULT NULL, wracajdolistydotykowej int DEFAULT NULL, widokdomyslny int DEFAULT NULL,
    wzorzecfaktura int DEFAULT NULL, wzorzecparagon int DEFAULT NULL, wzorzecpai int DEFAULT NULL, wzorzeczwrot int DEFAULT NULL,
    wzorzecfsd int DEFAULT NULL, wzorzecfsu int DEFAULT NULL, pelenekran boolean DEFAULT NULL, szerokosc int DEFAULT NULL, wysokosc int DEFAULT NULL,
    domyslnakategoriafs int DEFAULT NULL, domyslnakategoriapa int DEFAULT NULL, domyslnakategoriazw int DEFAULT NULL,
    domyslnakategoriafsd int DEFAULT NULL, domyslnakategoriafsu int DEFAULT NULL, domyslnakategoriapz int DEFAULT NULL,
    domyslnakategoriawz int DEFAULT NULL, domyslnakategoriamm int DEFAULT NULL, domyslnakategoriaiw int DEFAULT NULL,
    domyslnakategoriaiww int DEFAULT NULL, domyslnakategoriapr int DEFAULT NULL, domyslnakasa int DEFAULT NULL, wyswtowaryzerowe boolean DEFAULT NULL,
    przenostekstfiltra int DEFAULT NULL, domyslnyfiltrtowarowy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_stanowiska s SET pos_nazwa = coalesce(nazwa, s.pos_nazwa), pos_nazwasieciowa = coalesce(nazwasieciowa, s.pos_nazwasieciowa),
        pos_dokdomyslny = dokdomyslny, pos_zwalnianieposesji = zwalnianieposesji, pos_zwalnianiepowylogowaniu = zwalnianiepowylog,
        pos_wagaid = waga, pos_czytnikrsid = czytnikrs, pos_wyswietlaczid = wyswietlacz, pos_drukarkafiskid = drukarkafisk,
        pos_drukarkatekstowaid = drukarkatekstowa, pos_opis = opis, pos_wzorzec = coalesce(wzorzec, s.pos_wzorzec),
        pos_stanowiskopos = coalesce(stanowiskopos, s.pos_stanowiskopos), pos_efektywizualne = coalesce(efektywizualne, s.pos_efektywizualne),
        pos_ekrankliencki = coalesce(ekrankliencki, s.pos_ekrankliencki), pos_ekrandotykowy = coalesce(ekrandotykowy, s.pos_ekrandotykowy),
        pos_ekranpodstawowy = coalesce(ekranpodstawowy, s.pos_ekranpodstawowy), pos_kursorukryty = coalesce(kursorukryty, s.pos_kursorukryty),
        pos_zakladkailoscwidoczna = coalesce(zakladkailosc, s.pos_zakladkailoscwidoczna),
        pos_zakladkakodwidoczna = coalesce(zakladkakod, s.pos_zakladkakodwidoczna),
        pos_zakladkarabatwidoczna = coalesce(zakladkarabat, s.pos_zakladkarabatwidoczna),
        pos_odwroconeprzewijanie = coalesce(odwroconeprzewijanie, s.pos_odwroconeprzewijanie),
        pos_wracajdolistydotykowej = coalesce(wracajdolistydotykowej, s.pos_wracajdolistydotykowej),
        pos_widokdomyslny = coalesce(widokdomyslny, s.pos_widokdomyslny),
        pos_wzorzecfaktura = wzorzecfaktura, pos_wzorzecparagon = wzorzecparagon, pos_wzorzecparagonimienny = wzorzecpai,
        pos_wzorzeczwrot = wzorzeczwrot, pos_wzorzecfsd = wzorzecfsd, pos_wzorzecfsu = wzorzecfsu,
        pos_pelenekran = coalesce(pelenekran, s.pos_pelenekran), pos_szerokosc = coalesce(szerokosc, s.pos_szerokosc),
        pos_wysokosc = coalesce(wysokosc, s.pos_wysokosc), pos_kategoriafs = domyslnakategoriafs, pos_kategoriapa = domyslnakategoriapa,
        pos_kategoriazw = domyslnakategoriazw, pos_kategoriafsd = domyslnakategoriafsd, pos_kategoriafsu = domyslnakategoriafsu,
        pos_kategoriapz = domyslnakategoriapz, pos_kategoriawz = domyslnakategoriawz, pos_kategoriamm = domyslnakategoriamm,
        pos_kategoriaiw = domyslnakategoriaiw, pos_kategoriaiww = domyslnakategoriaiww, pos_kategoriapr = domyslnakategoriapr,
        pos_kasaid = domyslnakasa, pos_wyswtowaryzerowe = coalesce(wyswtowaryzerowe, s.pos_wyswtowaryzerowe),
        pos_przenostekstfiltra = coalesce(przenostekstfiltra, s.pos_przenostekstfiltra), pos_filtrid = domyslnyfiltrtowarowy
    WHERE s.pos_id = posid;
    UPDATE wagi SET stanowisko_id = CASE WHEN idwagi IN (waga, czytnikrs) THEN posid END
    WHERE stanowisko_id = posid OR idwagi IN (waga, czytnikrs);
    UPDATE drukarki_fiskalne SET stanowisko_id = CASE WHEN iddrukarki = drukarkafisk THEN posid END
    WHERE stanowisko_id = posid OR iddrukarki = drukarkafisk;
$$;
-- wstawstanowisko with @pos: the management's call (the till's has none); @id gives the new workstation.
CREATE OR REPLACE FUNCTION wstawstanowisko(nazwa text, nazwasieciowa text, pos boolean, stanowiskopos boolean DEFAULT false,
    dokumentdomyslny int DEFAULT NULL, zwalnianieposesji boolean DEFAULT NULL, zwalnianiepowylog boolean DEFAULT NULL, waga int DEFAULT NULL,
    czytnikrs int DEFAULT NULL, wyswietlacz int DEFAULT NULL, drukarkafisk int DEFAULT NULL, drukarkatekstowa int DEFAULT NULL,
    opis text DEFAULT NULL, wzorzec boolean DEFAULT false, efektywizualne boolean DEFAULT NULL, ekrankliencki boolean DEFAULT NULL,
    ekrandotykowy boolean DEFAULT NULL, ekranpodstawowy int DEFAULT NULL, kursorukryty boolean DEFAULT NULL, zakladkailosc boolean DEFAULT NULL,
    zakladkakod boolean DEFAULT NULL, zakladkarabat boolean DEFAULT NULL, odwroconeprzewijanie boolean DEFAULT NULL,
    wracajdolistydotykowej int DEFAULT NULL, widokdomyslny int DEFAULT NULL, wzorzecfaktura int DEFAULT NULL, wzorzecparagon int DEFAULT NULL,
    wzorzecpai int DEFAULT NULL, wzorzeczwrot int DEFAULT NULL, wzorzecfsd int DEFAULT NULL, wzorzecfsu int DEFAULT NULL,
    pelenekran boolean DEFAULT NULL, szerokosc int DEFAULT NULL, wysokosc int DEFAULT NULL, domyslnakategoriafs int DEFAULT NULL,
    domyslnakategoriapa int DEFAULT NULL, domyslnakategoriazw int DEFAULT NULL, domyslnakategoriafsd int DEFAULT NULL,
    domyslnakategoriapz int DEFAULT NULL, domyslnakategoriawz int DEFAULT NULL, domyslnakategoriamm int DEFAULT NULL,
    domyslnakategoriaiw int DEFAULT NULL, domyslnakategoriaiww int DEFAULT NULL, domyslnakategoriapr int DEFAULT NULL,
    domyslnakasa int DEFAULT NULL, wyswtowaryzerowe boolean DEFAULT NULL, przenostekstfiltra int DEFAULT NULL,
    domyslnyfiltrtowarowy int DEFAULT NULL, OUT id int) LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO pdm_stanowiska (pos_nazwa, pos_nazwasieciowa, pos_stanowiskopos, pos_wzorzec)
    VALUES (nazwa, nazwasieciowa, coalesce(stanowiskopos, false), coalesce(wzorzec, false)) RETURNING pos_id INTO id;
    PERFORM poprawstanowisko(id, nazwa, nazwasieciowa, dokumentdomyslny, zwalnianieposesji, zwalnianiepowylog, waga, czytnikrs, wyswietlacz,
        drukarkafisk, drukarkatekstowa, coalesce(opis, ''), wzorzec, stanowiskopos, efektywizualne, ekrankliencki, ekrandotykowy, ekranpodstawowy,
        kursorukryty, zakladkailosc, zakladkakod, zakladkarabat, odwroconeprzewijanie, wracajdolistydotykowej, widokdomyslny, wzorzecfaktura,
        wzorzecparagon, wzorzecpai, wzorzeczwrot, wzorzecfsd, wzorzecfsu, pelenekran, szerokosc, wysokosc, domyslnakategoriafs,
        domyslnakategoriapa, domyslnakategoriazw, domyslnakategoriafsd, NULL, domyslnakategoriapz, domyslnakategoriawz, domyslnakategoriamm,
        domyslnakategoriaiw, domyslnakategoriaiww, domyslnakategoriapr, domyslnakasa, wyswtowaryzerowe, przenostekstfiltra, domyslnyfiltrtowarowy);
    PERFORM wydrukiwzorca(id);
END $$;
-- Workstations with what they point at; @tylkoWolne: only those with no open session.
CREATE OR REPLACE FUNCTION stanowiska_lista(wzorzec boolean, tylkowolne boolean)
RETURNS TABLE ("Id" int, "NazwaPOS" text, "SieciowaPOS" text, "DokumentDomyslny" int, "ZwalnianieStanowiskaPoSesji" boolean,
    "ZwalnianieStanowiskaPoWylogowaniu" boolean, "WyswietlaczId" int, "WyswietlaczNazwa" text, "WagaId" int, "WagaNazwa" text,
    "CzytnikRSId" int, "CzytnikRSNazwa" text, "DrukarkaFiskId" int, "SerwisDrukarkiFIsk" text, "DrukarkaFiskNazwaUrzadzenia" text,
    "DrukarkaFiskNazwa" text, "WydrukNumeruSystemowego" boolean, "DodatkowaLinia1" text, "DodatkowaLinia2" text, "TypLinii1" int,
    "TypLinii2" int, "DrukujRabaty" boolean, "StawkaOplatyRecyklingowej" text, "DrukarkaTekstowaId" int, "DrukarkaTekstowaNazwa" text,
    "WzorzecFaktura" int, "WzorzecFakturaNazwa" text, "WzorzecParagon" int, "WzorzecParagonNazwa" text, "WzorzecParagonImienny" int,
    "WzorzecParagonImiennyNazwa" text, "WzorzecZwrot" int, "WzorzecZwrotNazwa" text, "WzorzecFSD" int, "WzorzecFSDNazwa" text,
    "WzorzecFSU" int, "WzorzecFSUNazwa" text, "EfektyWizualne" boolean, "PelenEkran" boolean, "szerokosc" int, "wysokosc" int,
    "stanowiskopos" boolean, "EkranKliencki" boolean, "Wzorzec" boolean, "Opis" text, "EkranDotykowy" boolean, "EkranPodstawowy" int,
    "KursorUkryty" boolean, "ZakladkaIloscWidoczna" boolean, "ZakladkaKodWidoczna" boolean, "ZakladkaRabatWidoczna" boolean,
    "OdwroconePrzewijanie" boolean, "WracajDoListyDotykowej" int, "WidokDomyslny" int, "DomyslnaKategoriaFS" int, "DomyslnaKategoriaPA" int,
    "DomyslnaKategoriaZW" int, "DomyslnaKategoriaFSD" int, "DomyslnaKategoriaFSU" int, "DomyslnaKategoriaPZ" int, "DomyslnaKategoriaWZ" int,
    "DomyslnaKategoriaMM" int, "DomyslnaKategoriaIW" int, "DomyslnaKategoriaIWW" int, "DomyslnaKategoriaPR" int, "IdKasy" int,
    "NazwaKasy" text, "SymbolKasy" text, "OpisKasy" text, "WyswTowaryZerowe" boolean, "PrzenosTekstFiltra" int, "FiltrId" int,
    "FiltrNazwa" text) LANGUAGE sql AS $$
    SELECT s.pos_id, s.pos_nazwa, s.pos_nazwasieciowa, s.pos_dokdomyslny, s.pos_zwalnianieposesji, s.pos_zwalnianiepowylogowaniu,
           w.id, w.nazwa, g.idwagi, g.nazwa, r.idwagi, r.nazwa, f.iddrukarki, f.adresserwisu, f.nazwaurzadzenia,
           coalesce(f.nazwakonfiguracjifiskalnej, ''), f.numersystemowy, f.linia1, f.linia2, f.typlinii1, f.typlinii2, f.drukujrabaty,
           f.stawkaoplatyrecyklingowej, t.id, t.nazwa, s.pos_wzorzecfaktura, w1.nazwa, s.pos_wzorzecparagon, w2.nazwa,
           s.pos_wzorzecparagonimienny, w3.nazwa, s.pos_wzorzeczwrot, w4.nazwa, s.pos_wzorzecfsd, w5.nazwa, s.pos_wzorzecfsu, w6.nazwa,
           s.pos_efektywizualne, s.pos_pelenekran, s.pos_szerokosc, s.pos_wysokosc, s.pos_stanowiskopos, s.pos_ekrankliencki, s.pos_wzorzec,
           s.pos_opis, s.pos_ekrandotykowy, s.pos_ekranpodstawowy, s.pos_kursorukryty, s.pos_zakladkailoscwidoczna, s.pos_zakladkakodwidoczna,
           s.pos_zakladkarabatwidoczna, s.pos_odwroconeprzewijanie, s.pos_wracajdolistydotykowej, s.pos_widokdomyslny, s.pos_kategoriafs,
           s.pos_kategoriapa, s.pos_kategoriazw, s.pos_kategoriafsd, s.pos_kategoriafsu, s.pos_kategoriapz, s.pos_kategoriawz,
           s.pos_kategoriamm, s.pos_kategoriaiw, s.pos_kategoriaiww, s.pos_kategoriapr, k.ks_id, k.ks_nazwa, k.ks_symbol, k.ks_opis,
           s.pos_wyswtowaryzerowe, s.pos_przenostekstfiltra, x.filtrid, x.nazwa
    FROM pdm_stanowiska s
    LEFT JOIN wyswietlacze w ON w.id = s.pos_wyswietlaczid
    LEFT JOIN wagi g ON g.idwagi = s.pos_wagaid
    LEFT JOIN wagi r ON r.idwagi = s.pos_czytnikrsid
    LEFT JOIN drukarki_fiskalne f ON f.iddrukarki = s.pos_drukarkafiskid
    LEFT JOIN drukarki_tekstowe t ON t.id = s.pos_drukarkatekstowaid
    LEFT JOIN wzorce_tekstowe w1 ON w1.id = s.pos_wzorzecfaktura
    LEFT JOIN wzorce_tekstowe w2 ON w2.id = s.pos_wzorzecparagon
    LEFT JOIN wzorce_tekstowe w3 ON w3.id = s.pos_wzorzecparagonimienny
    LEFT JOIN wzorce_tekstowe w4 ON w4.id = s.pos_wzorzeczwrot
    LEFT JOIN wzorce_tekstowe w5 ON w5.id = s.pos_wzorzecfsd
    LEFT JOIN wzorce_tekstowe w6 ON w6.id = s.pos_wzorzecfsu
    LEFT JOIN pdm_kasy k ON k.ks_id = s.pos_kasaid
    LEFT JOIN filtry_towarow x ON x.filtrid = s.pos_filtrid
    WHERE (stanowiska_lista.wzorzec IS NULL OR s.pos_wzorzec = stanowiska_lista.wzorzec)
      AND (NOT tylkowolne OR NOT EXISTS (SELECT 1 FROM sesje z WHERE z.stanowisko = s.pos_id::text AND z.zamkniecie IS NULL))
    ORDER BY s.pos_id
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'stanowiskalista', 'SELECT * FROM stanowiska_lista(@wzorzec, false)', 1),
('Forest', 'stanowiskalistabezsesji', 'SELECT * FROM stanowiska_lista(NULL, true)', 1),
('Forest', 'poprawstanowisko', 'poprawstanowisko', 2)
ON CONFLICT DO NOTHING;

-- Warehouse documents (DokumentMagazynowyEnum: 0 MM, 1 PZ, 2 MM return, 3 WZ return, 4/5 stock-taking,
-- 6/7 PZ, 8 PW auto, 9 internal re-sort, 11 PW, 12 RW, 13 WZ, 35 PZ return) with their receipt and
-- issue numbers, and their lines; status (DokumentMagazynowy.SyncStatusEnum) 0: to approve. The tables
-- (dokumenty_magazynowe, dokumenty_magazynowe_pozycje), the numbering of the sales and warehouse
-- documents (numeracje, numeruj_dok_mag, nastepny_numer_mag, zmiennumeracje...) and poprawmag and dodajpozycjedokmag
-- are the synchroniser's too, in synchronizacja.sql, loaded before this file.
CREATE OR REPLACE FUNCTION nowydokmag(typ int DEFAULT NULL, idkategorii int DEFAULT NULL, idzewnetrzneprzychod int DEFAULT NULL,
    idzewnetrznerozchod int DEFAULT NULL, nrprzychod int DEFAULT NULL, nrrozprzychod text DEFAULT NULL, datautworzenia timestamp DEFAULT NULL,
    datazatwierdzenia timestamp DEFAULT NULL, status int DEFAULT 0, utworzyl text DEFAULT NULL, zatwierdzil int DEFAULT NULL,
    magazynzrodlowydocelowy int DEFAULT NULL, magazynsklep int DEFAULT NULL, wlasny boolean DEFAULT true, dostawcaid int DEFAULT NULL,
    uwagi text DEFAULT NULL, pracownikid int DEFAULT NULL, czynrprzychod boolean DEFAULT true, czynrrozchod boolean DEFAULT false,
    idkhzgt boolean DEFAULT false, OUT id int, OUT numerprzychod text, OUT numerrozchod text, OUT iddostawcaforest int) LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO dokumenty_magazynowe (typ, idkategorii, idzewnetrzneprzychod, idzewnetrznerozchod, nrprzychod, nrrozprzychod, datautworzenia,
        datazatwierdzenia, status, utworzyl, zatwierdzil, magazynzrodlowydocelowy, magazynsklep, wlasny, dostawcaid, uwagi, pracownikid)
    VALUES (typ, idkategorii, idzewnetrzneprzychod, idzewnetrznerozchod, nrprzychod, nrrozprzychod, coalesce(datautworzenia, LOCALTIMESTAMP),
        datazatwierdzenia, coalesce(status, 0), utworzyl, zatwierdzil, magazynzrodlowydocelowy, magazynsklep, coalesce(wlasny, true), dostawcaid,
        uwagi, pracownikid)
    RETURNING dokumenty_magazynowe.id INTO id;
    PERFORM numeruj_dok_mag(id, coalesce(czynrprzychod, true), coalesce(czynrrozchod, false));
    SELECT d.numerprzychod, d.numerrozchod, d.dostawcaid INTO numerprzychod, numerrozchod, iddostawcaforest FROM dokumenty_magazynowe d WHERE d.id = nowydokmag.id;
END $$;
-- Rows @wierszPoczatkowy..@wierszKoncowy (from 1) when given; @tylkoNowe: only those to approve.
CREATE OR REPLACE FUNCTION dokumentyfiltrowanemag(typ int DEFAULT NULL, dataod timestamp DEFAULT NULL, datado timestamp DEFAULT NULL,
    status int DEFAULT NULL, kategoria int DEFAULT NULL, wierszpoczatkowy int DEFAULT NULL, wierszkoncowy int DEFAULT NULL, tylkonowe boolean DEFAULT false)
RETURNS TABLE ("Id" int, "KategoriaId" int, "KategoriaNazwa" text, "IdZewnetrznePrzychod" int, "IdZewnetrzneRozchod" int, "NumerPrzychod" text,
    "NumerRozchod" text, "NrPrzychod" int, "NrRozchod" int, "PracownikId" int, "Rozszerzenie" text, "Typ" int, "DataUtworzenia" timestamp,
    "DataZatwierdzenia" timestamp, "Status" int, "SyncInfo" text, "Utworzyl" text, "ZatwierdzilId" int, "ZatwierdzilImie" text,
    "ZatwierdzilNazwisko" text, "MagazynZrodlowyDocelowyId" int, "MagazynZrodlowyDocelowySymbol" text, "MagazynZrodlowyDocelowyNazwa" text,
    "MagazynSklepId" int, "MagazynSklepSymbol" text, "MagazynSklepNazwa" text, "Wlasny" boolean, "DostawcaId" int, "DostawcaNazwa" text,
    "DostawcaAkronim" text, "DostawcaNIP" text, "Uwagi" text) LANGUAGE sql AS $$
    SELECT d.id, d.idkategorii, k.nazwa, d.idzewnetrzneprzychod, d.idzewnetrznerozchod, d.numerprzychod, d.numerrozchod, d.nrprzychod,
           d.nrrozchod, d.pracownikid, n.rozszerzenie, d.typ, d.datautworzenia, d.datazatwierdzenia, d.status, d.syncinfo,
           d.utworzyl, z.uzt_id, z.uzt_imie, z.uzt_nazwisko, mz.mag_id, mz.mag_symbol, mz.mag_nazwa, ms.mag_id, ms.mag_symbol, ms.mag_nazwa,
           d.wlasny, p.pdm_id, p.pdm_nazwa, p.pdm_akronim, p.pdm_nip, d.uwagi
    FROM dokumenty_magazynowe d
    LEFT JOIN kategorie_dokumentow k ON k.id = d.idkategorii
    LEFT JOIN numeracje n ON n.magazynowy AND n.typ = d.typ
    LEFT JOIN pdm_uzytkownicy z ON z.uzt_id = d.zatwierdzil
    LEFT JOIN mag__magazyny mz ON mz.mag_id = d.magazynzrodlowydocelowy
    LEFT JOIN mag__magazyny ms ON ms.mag_id = d.magazynsklep
    LEFT JOIN pdm__podmioty p ON p.pdm_id = d.dostawcaid
    WHERE (NOT coalesce(tylkonowe, false) OR d.status = 0) AND (dokumentyfiltrowanemag.typ IS NULL OR d.typ = dokumentyfiltrowanemag.typ)
      AND (dataod IS NULL OR d.datautworzenia >= dataod) AND (datado IS NULL OR d.datautworzenia <= datado)
      AND (dokumentyfiltrowanemag.status IS NULL OR d.status = dokumentyfiltrowanemag.status)
      AND (kategoria IS NULL OR d.idkategorii = kategoria)
    ORDER BY d.datautworzenia, d.id
    OFFSET greatest(coalesce(wierszpoczatkowy, 1) - 1, 0) LIMIT CASE WHEN wierszkoncowy IS NULL THEN NULL ELSE wierszkoncowy - greatest(coalesce(wierszpoczatkowy, 1), 1) + 1 END
$$;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'nowydokmag', 'nowydokmag', 2),
('Forest', 'poprawmag', 'poprawmag', 2),
('Forest', 'dodajpozycjedokmag', 'dodajpozycjedokmag', 2),
('Forest', 'usundokumentmag', 'DELETE FROM dokumenty_magazynowe WHERE id = @id', 1),
('Forest', 'dokumentyfiltrowanemag', 'dokumentyfiltrowanemag', 2),
('Forest', 'danedokmag', 'SELECT * FROM dokumentyfiltrowanemag()', 1),
('Forest', 'danedokmag_nowe', 'SELECT * FROM dokumentyfiltrowanemag(tylkonowe => true)', 1),
('Forest', 'danepozycjidokmag',
 'SELECT p.id AS Id, t.twr_Id AS TowarId, t.twr_Nazwa AS NazwaTowaru, t.twr_Symbol AS symbolTowaru, t.twr_GrupaId AS GrupaId, g.nazwa AS Grupa, coalesce(p.jednostkamiary, t.twr_Jednostka) AS JednostkaMiary, t.twr_Kod AS Kod, t.twr_Typ AS Typ, p.iloscspodziewana AS IloscSpodziewana, p.iloscfaktyczna AS IloscFaktyczna, p.uwagi AS Uwagi FROM dokumenty_magazynowe_pozycje p JOIN twr__Towary t ON t.twr_Id = p.towarid LEFT JOIN grupy_towarow g ON g.id = t.twr_GrupaId WHERE p.dokumentid = @dokId ORDER BY p.id', 1),
('Forest', 'numeracjedoksprzedazy',
 'SELECT n.typ AS Typ, n.nazwa AS Nazwa, greatest(coalesce(n.nowynumer, 1), coalesce((SELECT max(d.dok_Nr) + 1 FROM dok__Dokumenty d WHERE d.dok_Typ = n.typ AND YEAR(d.dok_DataWyst) = YEAR(LOCALTIMESTAMP)), 1)) AS NowyNumer, n.rozszerzenie AS Rozszerzenie, n.lamaneprzezmagazyn AS LamanePrzezMagazyn, n.lamaneprzezmiesiac AS LamanePrzezMiesiac FROM numeracje n WHERE NOT n.magazynowy ORDER BY n.typ', 1),
('Forest', 'numeracjedokmagazynowych',
 'SELECT n.typ AS Typ, n.nazwa AS Nazwa, (SELECT x.nr FROM nastepny_numer_mag(n.typ, true) x) AS NowyNumer, n.rozszerzenie AS Rozszerzenie, n.lamaneprzezmagazyn AS LamanePrzezMagazyn, n.lamaneprzezmiesiac AS LamanePrzezMiesiac FROM numeracje n WHERE n.magazynowy ORDER BY n.typ', 1),
('Forest', 'zmiennumeracjedoksprzedazy', 'zmiennumeracjedoksprzedazy', 2),
('Forest', 'zmiennumeracjedokmagazynowych', 'zmiennumeracjedokmagazynowych', 2)
ON CONFLICT DO NOTHING;

-- The till's categories and goods filters defined by a query (its type and parameter; a filter's
-- parameter is its name pattern); search modes also of documents.
ALTER TABLE kategorie ALTER COLUMN dzial_id DROP NOT NULL;
ALTER TABLE kategorie ADD COLUMN IF NOT EXISTS typzapytania int NOT NULL DEFAULT 0;
ALTER TABLE kategorie ADD COLUMN IF NOT EXISTS paramzapytania text;
ALTER TABLE filtry_towarow ADD COLUMN IF NOT EXISTS typzapytania int NOT NULL DEFAULT 0;
ALTER TABLE tryby_wyszukiwania DROP CONSTRAINT IF EXISTS tryby_wyszukiwania_rodzaj_check;
ALTER TABLE tryby_wyszukiwania ADD CONSTRAINT tryby_wyszukiwania_rodzaj_check CHECK (rodzaj IN ('towary', 'podmioty', 'dokumenty', 'dokumentymag'));
CREATE OR REPLACE FUNCTION nowakategoria(nazwa text DEFAULT NULL, typzapytania int DEFAULT 0, paramzapytania text DEFAULT NULL, zdjecie bytea DEFAULT NULL,
    dzialid int DEFAULT NULL, napasku boolean DEFAULT true, priorytetkategorii int DEFAULT 0, domyslna int DEFAULT 0, OUT id int) LANGUAGE sql AS $$
    WITH k AS (INSERT INTO kategorie (nazwa, typzapytania, paramzapytania, zdjecie, dzial_id, widocznanapasku, priorytet, domyslne)
    VALUES (nazwa, coalesce(typzapytania, 0), paramzapytania, zdjecie, dzialid, coalesce(napasku, true), coalesce(priorytetkategorii, 0), coalesce(domyslna, 0))
    RETURNING kategorie.id),
    -- the chosen goods (type 0, their ids in the parameter) are the goods of the category that the till reads
    t AS (INSERT INTO kategorie_towary (kategoria_id, towar_id) SELECT k.id, x::int FROM k, unnest(string_to_array(paramzapytania, ',')) x WHERE coalesce(typzapytania, 0) = 0)
    SELECT id FROM k
$$;
CREATE OR REPLACE FUNCTION zmienkategorie(id int DEFAULT NULL, nazwa text DEFAULT NULL, typzapytania int DEFAULT 0, paramzapytania text DEFAULT NULL,
    zdjecie bytea DEFAULT NULL, dzialid int DEFAULT NULL, napasku boolean DEFAULT true, priorytetkategorii int DEFAULT 0, domyslna int DEFAULT 0) RETURNS void LANGUAGE sql AS $$
    UPDATE kategorie k SET nazwa = zmienkategorie.nazwa, typzapytania = coalesce(zmienkategorie.typzapytania, 0),
        paramzapytania = zmienkategorie.paramzapytania, zdjecie = zmienkategorie.zdjecie, dzial_id = coalesce(dzialid, k.dzial_id),
        widocznanapasku = coalesce(napasku, true), priorytet = coalesce(priorytetkategorii, 0), domyslne = coalesce(domyslna, 0)
    WHERE k.id = zmienkategorie.id;
    DELETE FROM kategorie_towary WHERE kategoria_id = zmienkategorie.id;
    INSERT INTO kategorie_towary (kategoria_id, towar_id) SELECT zmienkategorie.id, x::int FROM unnest(string_to_array(paramzapytania, ',')) x WHERE coalesce(typzapytania, 0) = 0;
$$;
CREATE OR REPLACE FUNCTION usunkategorie(kategoriaid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM kategorie_towary WHERE kategoria_id = kategoriaid;
    DELETE FROM kategorie WHERE id = kategoriaid;
$$;
CREATE OR REPLACE FUNCTION nowyfiltr(nazwa text DEFAULT NULL, typzapytania int DEFAULT 0, paramzapytania text DEFAULT NULL,
    zdjecie bytea DEFAULT NULL, OUT id int)
LANGUAGE sql AS $$
    INSERT INTO filtry_towarow (nazwa, typzapytania, wzorzec, zdjecie) VALUES (nazwa, coalesce(typzapytania, 0), coalesce(paramzapytania, ''), zdjecie)
    RETURNING filtrid
$$;
CREATE OR REPLACE FUNCTION zmienfiltr(id int DEFAULT NULL, nazwa text DEFAULT NULL, typzapytania int DEFAULT 0, paramzapytania text DEFAULT NULL,
    zdjecie bytea DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE filtry_towarow SET nazwa = zmienfiltr.nazwa, typzapytania = coalesce(zmienfiltr.typzapytania, 0), wzorzec = coalesce(paramzapytania, ''),
        zdjecie = zmienfiltr.zdjecie WHERE filtrid = zmienfiltr.id;
$$;

-- Management settings: the start wizard, the warning date, archiving, the stock-taking device's programs.
CREATE TABLE IF NOT EXISTS ustawienia_zarzadzania (
    id int PRIMARY KEY, wizardpokazany boolean NOT NULL DEFAULT false, kreatorwykonany int NOT NULL DEFAULT 0, terminostrzezenia timestamp
);
INSERT INTO ustawienia_zarzadzania (id) VALUES (1) ON CONFLICT DO NOTHING;
CREATE TABLE IF NOT EXISTS parametry_archiwizacji (
    id int PRIMARY KEY CHECK (id = 1), automatyczna int NOT NULL DEFAULT 0, lokalizacjaplikukopii text NOT NULL DEFAULT '',
    lokalizacjarobocza text NOT NULL DEFAULT '', nazwaarchiwum text NOT NULL DEFAULT '', kompresja boolean NOT NULL DEFAULT true,
    nadpisywanie boolean NOT NULL DEFAULT false, pokazujokno boolean NOT NULL DEFAULT true, sposobnazwa int NOT NULL DEFAULT 0,
    datagodzina boolean NOT NULL DEFAULT true, zabezpieczhaslem boolean NOT NULL DEFAULT false, hasloarchiwum text NOT NULL DEFAULT ''
);
INSERT INTO parametry_archiwizacji (id) VALUES (1) ON CONFLICT DO NOTHING;
CREATE TABLE IF NOT EXISTS ustawienia_inwentaryzatora (
    id int PRIMARY KEY CHECK (id = 1), eksportaplikacja text NOT NULL DEFAULT '', eksportparametr text NOT NULL DEFAULT '',
    importaplikacja text NOT NULL DEFAULT '', importparametr text NOT NULL DEFAULT ''
);
INSERT INTO ustawienia_inwentaryzatora (id) VALUES (1) ON CONFLICT DO NOTHING;
CREATE OR REPLACE FUNCTION zmienterminostrzezenia(id int DEFAULT NULL, data timestamp DEFAULT NULL, kreatorwykonany int DEFAULT 0) RETURNS void LANGUAGE sql AS $$
    INSERT INTO ustawienia_zarzadzania (id, terminostrzezenia, kreatorwykonany) VALUES (id, data, coalesce(kreatorwykonany, 0))
    ON CONFLICT (id) DO UPDATE SET terminostrzezenia = EXCLUDED.terminostrzezenia, kreatorwykonany = EXCLUDED.kreatorwykonany;
$$;
CREATE OR REPLACE FUNCTION aktualizujparametryarchiwizacji(automatyczna int DEFAULT 0, lokalizacjaplikukopii text DEFAULT '',
    lokalizacjarobocza text DEFAULT '', nazwaarchiwum text DEFAULT '', kompresja boolean DEFAULT true, nadpisywanie boolean DEFAULT false,
    pokazujokno boolean DEFAULT true, sposobnazwa int DEFAULT 0, datagodzina boolean DEFAULT true, zabezpieczhaslem boolean DEFAULT false,
    hasloarchiwum text DEFAULT '') RETURNS void LANGUAGE sql AS $$
    UPDATE parametry_archiwizacji p SET automatyczna = coalesce(aktualizujparametryarchiwizacji.automatyczna, 0),
        lokalizacjaplikukopii = coalesce(aktualizujparametryarchiwizacji.lokalizacjaplikukopii, ''),
        lokalizacjarobocza = coalesce(aktualizujparametryarchiwizacji.lokalizacjarobocza, ''),
        nazwaarchiwum = coalesce(aktualizujparametryarchiwizacji.nazwaarchiwum, ''), kompresja = coalesce(aktualizujparametryarchiwizacji.kompresja, true),
        nadpisywanie = coalesce(aktualizujparametryarchiwizacji.nadpisywanie, false), pokazujokno = coalesce(aktualizujparametryarchiwizacji.pokazujokno, true),
        sposobnazwa = coalesce(aktualizujparametryarchiwizacji.sposobnazwa, 0), datagodzina = coalesce(aktualizujparametryarchiwizacji.datagodzina, true),
        zabezpieczhaslem = coalesce(aktualizujparametryarchiwizacji.zabezpieczhaslem, false),
        hasloarchiwum = coalesce(aktualizujparametryarchiwizacji.hasloarchiwum, '')
    WHERE p.id = 1;
$$;
CREATE OR REPLACE FUNCTION poprawustawieniainwentaryzatora(eksportaplikacja text DEFAULT '', eksportparametr text DEFAULT '',
    importaplikacja text DEFAULT '', importparametr text DEFAULT '') RETURNS void LANGUAGE sql AS $$
    UPDATE ustawienia_inwentaryzatora u SET eksportaplikacja = coalesce(poprawustawieniainwentaryzatora.eksportaplikacja, ''),
        eksportparametr = coalesce(poprawustawieniainwentaryzatora.eksportparametr, ''),
        importaplikacja = coalesce(poprawustawieniainwentaryzatora.importaplikacja, ''),
        importparametr = coalesce(poprawustawieniainwentaryzatora.importparametr, '')
    WHERE u.id = 1;
$$;
CREATE OR REPLACE FUNCTION zmienustawieniakodowkreskowych(prefiksklienta text DEFAULT NULL, sufiksklienta text DEFAULT NULL,
    prefiksuzytkownika text DEFAULT NULL, sufiksuzytkownika text DEFAULT NULL, prefikstowaru text DEFAULT NULL, sufikstowaru text DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE fst_parametry SET prm_prefiksklienta = coalesce(prefiksklienta, ''), prm_sufiksklienta = coalesce(sufiksklienta, ''),
        prm_prefiksuzytkownika = coalesce(prefiksuzytkownika, ''), prm_sufiksuzytkownika = coalesce(sufiksuzytkownika, ''),
        prm_prefikstowaru = coalesce(prefikstowaru, ''), prm_sufikstowaru = coalesce(sufikstowaru, '')
    WHERE prm_id = 1;
$$;
-- The boss (the first user) gets a login and password.
CREATE OR REPLACE FUNCTION zmienuzytkownikadomyslnego(login text DEFAULT NULL, haslo text DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE pdm_uzytkownicy SET uzt_login = login, uzt_haslo = coalesce(haslo, '') WHERE uzt_id = (SELECT min(uzt_id) FROM pdm_uzytkownicy);
    IF NOT FOUND THEN
        INSERT INTO pdm_uzytkownicy (uzt_login, uzt_haslo) VALUES (login, coalesce(haslo, ''));
    END IF;
END $$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'nowakategoria', 'nowakategoria', 2),
('Forest', 'zmienkategorie', 'zmienkategorie', 2),
('Forest', 'usunkategorie', 'usunkategorie', 2),
('Forest', 'nowyfiltr', 'nowyfiltr', 2),
('Forest', 'zmienfiltr', 'zmienfiltr', 2),
('Forest', 'usunfiltr', 'DELETE FROM filtry_towarow WHERE filtrid = @filtrId', 1),
-- The goods' categories as the management lists them, all or those in no department; the query of a category
-- defined by one (typzapytania 3) is its parameter.
('Forest', 'kategorietowarow', 'SELECT k.id AS KategoriaId, k.nazwa AS Nazwa, k.zdjecie AS Zdjecie, k.typzapytania AS TypZapytania, CASE WHEN k.typzapytania = 3 THEN k.paramzapytania END AS Zapytanie, k.paramzapytania AS ParamZapytania, k.dzial_id AS DzialId, d.nazwa AS DzialNazwa, k.widocznanapasku AS WidocznaNaPasku, k.priorytet AS PriorytetKategoria, k.domyslne AS Domyslne FROM kategorie k LEFT JOIN dzialy d ON d.id = k.dzial_id ORDER BY k.priorytet, k.id', 1),
('Forest', 'kategorietowarownieprzypisane', 'SELECT k.id AS KategoriaId, k.nazwa AS Nazwa, k.zdjecie AS Zdjecie, k.typzapytania AS TypZapytania, CASE WHEN k.typzapytania = 3 THEN k.paramzapytania END AS Zapytanie, k.paramzapytania AS ParamZapytania, k.dzial_id AS DzialId, NULL::text AS DzialNazwa, k.widocznanapasku AS WidocznaNaPasku, k.priorytet AS PriorytetKategoria, k.domyslne AS Domyslne FROM kategorie k WHERE k.dzial_id IS NULL ORDER BY k.priorytet, k.id', 1),
-- The synchroniser's named sets of customers and goods (the external system's queries of those names; a
-- goods set is read by its name and " 1.20"), of one kind or, with no @typObiektu, all: PostgreSQL then reads
-- @typObiektu as its absolute-value operator on the column of brak, NULL.
('Forest', 'zapytaniasynchrozestawy', 'SELECT z.nazwa AS Nazwa FROM (VALUES (''Aktywni kontrahenci'', ''Kontrahent''), (''Kontrahenci z cechami'', ''Kontrahent''), (''Kontrahenci z grup'', ''Kontrahent''), (''Aktywne towary'', ''Towar''), (''Towary z cechami'', ''Towar''), (''Towary z grup'', ''Towar''), (''Wszystkie towary'', ''Towar'')) z (nazwa, obiekt) CROSS JOIN (SELECT NULL::int AS typobiektu) brak WHERE CAST(@typObiektu AS text) IS NULL OR z.obiekt = CAST(@typObiektu AS text) ORDER BY z.obiekt, z.nazwa', 1),
('Forest', 'zwrocwszystkietrybywyszukiwtowary', 'SELECT nazwa, tresc FROM tryby_wyszukiwania WHERE rodzaj = ''towary'' ORDER BY id', 1),
('Forest', 'zwrocwszystkietrybywyszukiwpodmioty', 'SELECT nazwa, tresc FROM tryby_wyszukiwania WHERE rodzaj = ''podmioty'' ORDER BY id', 1),
('Forest', 'zwrocwszystkietrybywyszukiwdokumenty', 'SELECT nazwa, tresc FROM tryby_wyszukiwania WHERE rodzaj = ''dokumenty'' ORDER BY id', 1),
('Forest', 'zwrocwszystkietrybywyszukiwdokumentymag', 'SELECT nazwa, tresc FROM tryby_wyszukiwania WHERE rodzaj = ''dokumentymag'' ORDER BY id', 1),
('Forest', 'wizard', 'SELECT NOT wizardpokazany FROM ustawienia_zarzadzania WHERE id = 1', 1),
('Forest', 'wizardpokazany', 'UPDATE ustawienia_zarzadzania SET wizardpokazany = true WHERE id = 1', 1),
('Forest', 'czykreatorwykonany', 'SELECT kreatorwykonany FROM ustawienia_zarzadzania WHERE id = @id', 1),
('Forest', 'kiedypokazacostrzezenie', 'SELECT terminostrzezenia FROM ustawienia_zarzadzania WHERE id = @id AND terminostrzezenia IS NOT NULL', 1),
('Forest', 'zmienterminostrzezenia', 'zmienterminostrzezenia', 2),
('Forest', 'demo', 'SELECT prm_Demo <> 0 FROM fst_Parametry WHERE prm_Id = 1', 1),
-- The smallest screen height of the tills.
('Forest', 'podajrozdzielczosc', 'SELECT min(pos_Wysokosc) AS minimum FROM pdm_Stanowiska WHERE pos_StanowiskoPOS', 1),
-- A till's screen under 768 pixels high has no room for several documents at once.
('Forest', 'przywrocmultidokumenty', 'UPDATE fst_Parametry SET prm_MultiDokumenty = false WHERE prm_Id = 1', 1),
('Forest', 'zmienuzytkownikadomyslnego', 'zmienuzytkownikadomyslnego', 2),
('Forest', 'parametryarchiwizacji',
 'SELECT automatyczna AS Automatyczna, lokalizacjaplikukopii AS LokalizacjaPlikuKopii, lokalizacjarobocza AS LokalizacjaRobocza, nazwaarchiwum AS NazwaArchiwum, kompresja AS Kompresja, nadpisywanie AS Nadpisywanie, pokazujokno AS PokazujOkno, sposobnazwa AS SposobNazwa, datagodzina AS DataGodzina, zabezpieczhaslem AS ZabezpieczenieHaslem, hasloarchiwum AS HasloArchiwum FROM parametry_archiwizacji WHERE id = 1', 1),
('Forest', 'aktualizujparametryarchiwizacji', 'aktualizujparametryarchiwizacji', 2),
('Forest', 'ustawieniainwentaryzatora',
 'SELECT eksportaplikacja AS EksportAplikacja, eksportparametr AS EksportParametr, importaplikacja AS ImportAplikacja, importparametr AS ImportParametr FROM ustawienia_inwentaryzatora WHERE id = 1', 1),
('Forest', 'poprawustawieniainwentaryzatora', 'poprawustawieniainwentaryzatora', 2),
('Forest', 'ustawieniakodowkreskowych',
 'SELECT nullif(prm_PrefiksKlienta, ''''), nullif(prm_SufiksKlienta, ''''), nullif(prm_PrefiksUzytkownika, ''''), nullif(prm_SufiksUzytkownika, ''''), nullif(prm_PrefiksTowaru, ''''), nullif(prm_SufiksTowaru, '''') FROM fst_Parametry WHERE prm_Id = 1', 1),
('Forest', 'zmienustawieniakodowkreskowych', 'zmienustawieniakodowkreskowych', 2)
ON CONFLICT DO NOTHING;

-- Promotions taken over from the external system (promocje, promocje_towary, promocje_kontrahenci of
-- synchronizacja.sql, by the external system's ids, which the shop's goods, groups and customers'
-- groups keep as their ids and its customers as pdm_IdZewn), their goods (or groups) and customers
-- (or groups), "dowolna": any group; they are switched off and on here.
-- Warehouses whose stock a synchronisation task brings (syn_Id: the task): the synchroniser's
-- harmonogramy_magazyny (synchronizacja.sql).

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'promocje',
 'SELECT p.id AS Id, p."do" AS "Do", p.od AS Od, p.nazwa AS Nazwa, p.rabat AS Rabat, p.nieaktywna AS Nieaktywna, p.cenniknazwa AS CennikNazwa, p.ograniczonaczasowo AS OgraniczonaCzasowo, p.interwal AS Interwal, p.calydzien AS CalyDzien, p.robocze AS Robocze, p.poczatekzcyklu AS PoczatekZCyklu, p.coile AS CoIle, p.dnitygodnia AS DniTygodnia, p.dzienmiesiaca AS DzienMiesiaca, p.definicjazlozona AS DefinicjaZlozona, p.dzienporzadek AS DzienPorzadek, p.dzienrodzaj AS DzienRodzaj, p.miesiac AS Miesiac, p.rodzajpowtorzen AS RodzajPowtorzen, p.ilepowtorzen AS IlePowtorzen, p.koniecpowtorzen AS KoniecPowtorzen FROM promocje p ORDER BY p.id', 1),
('Forest', 'pobierzpromocjetowary',
 'SELECT false AS dowolna, coalesce(CASE WHEN x.czygrupa THEN g.nazwa ELSE t.twr_Nazwa END, x.idtowar::text) AS nazwa FROM promocje_towary x LEFT JOIN twr__Towary t ON t.twr_Id = x.idtowar LEFT JOIN grupy_towarow g ON g.id = x.idtowar WHERE x.idpromocja = @id AND x.czygrupa = @czyGrupa UNION ALL SELECT true, NULL FROM promocje p WHERE p.id = @id AND true = @czyGrupa AND p.czydowgrtw ORDER BY 2', 1),
('Forest', 'pobierzpromocjekontrahenci',
 'SELECT false AS dowolna, coalesce(CASE WHEN x.czygrupa THEN g.nazwa ELSE (SELECT min(k.pdm_Nazwa) FROM pdm__Podmioty k WHERE k.pdm_IdZewn = x.idkontrahent) END, x.idkontrahent::text) AS nazwa FROM promocje_kontrahenci x LEFT JOIN grupy_podmiotow g ON g.id = x.idkontrahent WHERE x.idpromocja = @id AND x.czygrupa = @czyGrupa UNION ALL SELECT true, NULL FROM promocje p WHERE p.id = @id AND true = @czyGrupa AND p.czydowgrkh ORDER BY 2', 1),
('Forest', 'zaktualizujwszystkiepromocje', 'UPDATE promocje SET nieaktywna = @nieaktywna', 1),
('Forest', 'zmienpriorytet', 'UPDATE promocje SET nieaktywna = @nieaktywnosc WHERE id = @id', 1),
('Forest', 'wybierzsynchromagazynow', 'SELECT syn_Magazyn, syn_CzySynchro FROM harmonogramy_magazyny WHERE syn_Id = @idSynchro ORDER BY syn_Magazyn', 1),
('Forest', 'ustawmagazyny', 'INSERT INTO harmonogramy_magazyny (syn_Id, syn_Magazyn, syn_CzySynchro) VALUES (@idSyn, @idMag, @Synchro) ON CONFLICT (syn_id, syn_magazyn) DO UPDATE SET syn_CzySynchro = EXCLUDED.syn_czysynchro', 1),
('Forest', 'usunsynchromagazynow', 'DELETE FROM harmonogramy_magazyny WHERE syn_Id = @idSyn', 1)
ON CONFLICT DO NOTHING;

-- Internal receipts made automatically (PW auto, still to approve) whose goods wait for a re-sort.
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'pwautodoprzesortu',
 'SELECT d.id AS DokId, d.numerprzychod AS Numer, d.datautworzenia AS DataUtworzenia, t.twr_Id AS TowarId, t.twr_Nazwa AS TowarNazwa, t.twr_Symbol AS TowarSymbol, coalesce(p.jednostkamiary, t.twr_Jednostka) AS JednostkaMiary, t.twr_Stan AS Stan, coalesce(t.twr_StanZewn, 0) AS StanZewn, t.twr_OpakowanieId AS Opakowanie, coalesce(p.iloscfaktyczna, p.iloscspodziewana) AS Ilosc FROM dokumenty_magazynowe d JOIN dokumenty_magazynowe_pozycje p ON p.dokumentid = d.id JOIN twr__Towary t ON t.twr_Id = p.towarid WHERE d.typ = 8 AND d.status = 0 ORDER BY d.id, p.id', 1)
ON CONFLICT DO NOTHING;
-- Whether an internal stock-take is due: a flag of the database (nothing in the management logic sets it).
ALTER TABLE ustawienia_zarzadzania ADD COLUMN IF NOT EXISTS inwentaryzacjawewnetrzna boolean NOT NULL DEFAULT false;
CREATE OR REPLACE FUNCTION inwentaryzacjawewnetrznakonieczna(OUT potrzebna boolean) LANGUAGE sql AS $$
    SELECT coalesce((SELECT inwentaryzacjawewnetrzna FROM ustawienia_zarzadzania WHERE id = 1), false)
$$;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'inwentaryzacjawewnetrznakonieczna', 'inwentaryzacjawewnetrznakonieczna', 2)
ON CONFLICT DO NOTHING;

-- Warehouse documents marked by the synchronisation with the external system's ids.
CREATE OR REPLACE FUNCTION ustawdokumentzsynchronizowanymag(id int DEFAULT NULL, status int DEFAULT NULL, idprzychod int DEFAULT NULL,
    idrozchod int DEFAULT NULL, info text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dokumenty_magazynowe SET status = ustawdokumentzsynchronizowanymag.status, idzewnetrzneprzychod = idprzychod,
        idzewnetrznerozchod = idrozchod, syncinfo = info
    WHERE dokumenty_magazynowe.id = ustawdokumentzsynchronizowanymag.id;
$$;
-- The external system's purchase price levels (ceny_zakupu of forest.sql, which the synchronisation's
-- settings name; @czyMoria: those of its newer kind).
ALTER TABLE ceny_zakupu ADD COLUMN IF NOT EXISTS nowszy_system boolean NOT NULL DEFAULT false;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'ustawdokumentzsynchronizowanymag', 'ustawdokumentzsynchronizowanymag', 2),
('Forest', 'poziomycenzakupu', 'SELECT id AS ID, nazwa AS NazwaCenyZkupu FROM ceny_zakupu WHERE nowszy_system = @czyMoria ORDER BY id', 1)
ON CONFLICT DO NOTHING;

-- The base rows of a fresh shop database that the code reads: the home currency (fst_Parametry's
-- prm_WalutaGlowna) and the search modes (the VAT rates come from the external system with the
-- synchronised dictionaries; the search modes' tresc: the procedure that takes @search and gives the ids found).
INSERT INTO waluty (symbol, nazwa, kurs) VALUES ('PLN', 'złoty polski', 1) ON CONFLICT DO NOTHING;
CREATE OR REPLACE FUNCTION szukajdokumentow(search text DEFAULT NULL) RETURNS TABLE ("Id" int) LANGUAGE sql AS $$
    SELECT d.dok_id FROM dok__dokumenty d WHERE d.dok_nrpelny ILIKE '%' || search || '%' ORDER BY d.dok_id
$$;
CREATE OR REPLACE FUNCTION szukajdokumentowmagazynowych(search text DEFAULT NULL) RETURNS TABLE ("Id" int) LANGUAGE sql AS $$
    SELECT d.id FROM dokumenty_magazynowe d
    WHERE d.numerprzychod ILIKE '%' || search || '%' OR d.numerrozchod ILIKE '%' || search || '%' ORDER BY d.id
$$;
INSERT INTO tryby_wyszukiwania (rodzaj, nazwa, tresc)
SELECT r, n, t FROM (VALUES ('towary', 'Nazwa, symbol lub kod', 'szukajtowarow'), ('podmioty', 'Nazwa, NIP lub karta', 'szukajpodmiotow'),
    ('dokumenty', 'Numer dokumentu', 'szukajdokumentow'), ('dokumentymag', 'Numer dokumentu', 'szukajdokumentowmagazynowych')) v (r, n, t)
WHERE NOT EXISTS (SELECT 1 FROM tryby_wyszukiwania w WHERE w.rodzaj = v.r);

-- The text printers' control code set of the ESC/P printers (reset ESC @, near letter quality ESC x 1,
-- 17 cpi SI, 20 cpi ESC M), which the management picks from.
INSERT INTO kody_sterujace (nazwa, reseton, nlq, cpi17, cpi20)
SELECT 'ESC/P', '27,64', '27,120,1', '15', '27,77' WHERE NOT EXISTS (SELECT 1 FROM kody_sterujace);

-- The default printouts that carry figures: the opening (4) and closing (5) balance of a session and the
-- receipt (2), each its layout (the DevExpress stand-in's: [table.column] of a data table, a Detail per
-- row of its DataMember) over a data source filled from what 014 WydrukiManager hands them.
DO $$
DECLARE
    bilans text := '<p:collection src=''%1$s'' name=''x''><%2$s><nazwa><p:collectionElement collection=''x'' src=''Nazwa''/></nazwa>'
        || '<wartosc><p:collectionElement collection=''x'' src=''Wartosc''/></wartosc><wartoscgl><p:collectionElement collection=''x'' src=''WartoscWalutaSystemowa''/></wartoscgl></%2$s></p:collection>';
    sesja text := '<sesja><id><p:element src=''daneSesji.Id''/></id><sklep><p:element src=''sklep.NazwaSklepu''/></sklep><data><p:element src=''data''/></data></sesja>';
    wiersz text := '<Detail DataMember="%1$s">  [nazwa] [wartosc] [wartoscgl]</Detail>';
    k record;
BEGIN
    IF EXISTS (SELECT 1 FROM wdr_zrodladanych WHERE zd_nazwa = 'Bilans zamknięcia') THEN RETURN; END IF;
    FOR k IN SELECT * FROM (VALUES
        (4, 'Otwarcie sprzedaży', 'Bilans otwarcia', sesja || format(bilans, 'pozycjeOtwarcia', 'otwarcie'),
         '<Text>Sesja [sesja.id], [sesja.sklep], [sesja.data]</Text><Text>Otwarcie:</Text>' || format(wiersz, 'otwarcie')),
        (5, 'Zamknięcie sprzedaży', 'Bilans zamknięcia', sesja || format(bilans, 'otwarcie', 'otwarcie') || format(bilans, 'dokumenty', 'dokumenty')
            || format(bilans, 'pobrania', 'pobrania') || format(bilans, 'podliczenie', 'podliczenie') || format(bilans, 'platnosci', 'platnosci') || format(bilans, 'roznica', 'roznica'),
         '<Text>Sesja [sesja.id], [sesja.sklep], [sesja.data]</Text><Text>Otwarcie:</Text>' || format(wiersz, 'otwarcie') || '<Text>Dokumenty:</Text>' || format(wiersz, 'dokumenty')
            || '<Text>Pobrania:</Text>' || format(wiersz, 'pobrania') || '<Text>Razem:</Text>' || format(wiersz, 'podliczenie')
            || '<Text>Płatności:</Text>' || format(wiersz, 'platnosci') || '<Text>Różnica:</Text>' || format(wiersz, 'roznica')),
        (2, 'Paragon', 'Dokument sprzedaży',
         '<dokument><numer><p:element src=''dokument.NumerPelny''/></numer><sklep><p:element src=''sklep.NazwaSklepu''/></sklep>'
            || '<suma><p:element src=''dokument.SumaBrutto''/></suma><wystawil><p:element src=''wystawiajacy''/></wystawil></dokument>'
            || '<p:collection src=''dokument.Pozycje'' name=''p''><pozycja><nazwa><p:collectionElement collection=''p'' src=''Towar.Nazwa''/></nazwa>'
            || '<ilosc><p:collectionElement collection=''p'' src=''Ilosc''/></ilosc><cena><p:collectionElement collection=''p'' src=''CenaBrutto''/></cena>'
            || '<wartosc><p:collectionElement collection=''p'' src=''WartoscBrutto''/></wartosc></pozycja></p:collection>',
         '<Text>[dokument.numer], [dokument.sklep]</Text><Detail DataMember="pozycja">  [nazwa] [ilosc] x [cena] = [wartosc]</Detail>'
            || '<Text>Razem: [dokument.suma]</Text><Text>Wystawił: [dokument.wystawil]</Text>')) v (typ, szablon, zrodlo, dane, uklad)
    LOOP
        UPDATE wdr__wydruki w SET wdr_idzrodladanych = sp_dodajzrodlodanychwydruku(k.zrodlo,
            convert_to('<p:data-set xmlns:p="http://www.insert.com.pl/PrintDataSource"><dane>' || k.dane || '</dane></p:data-set>', 'UTF8'), true)
        FROM pdm_stanowiska p WHERE p.pos_id = w.wdr_idstanowiska AND p.pos_wzorzec AND w.wdr_idtypuwydruku = k.typ;
        PERFORM sp_zmienszablonwydruku(s.sz_id, s.sz_nazwa, s.sz_idrodzajuszablonu,
            convert_to('<XtraReport><Parameter Name="oryginalKopia"/><Text>' || k.szablon || ' [oryginalKopia]</Text>' || k.uklad || '</XtraReport>', 'UTF8'), true)
        FROM wdr_szablony s WHERE s.sz_nazwa = k.szablon AND s.sz_systemowy;
    END LOOP;
END $$;
