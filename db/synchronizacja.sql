-- The synchronisation service's database objects (018 ForestDB, read through the views
-- v_ZapytaniaSqlSynchroForest and v_ZapytaniaSqlSynchroSysZewn of forest.sql), in PostgreSQL's
-- dialect as the SQL Server stand-in runs it; loaded after forest.sql, whose tables it uses where the
-- code means the same table. Conventions as in forest.sql: table and column names folded to lower
-- case; a procedure (typ 2) is the function of that name with its parameters by name (OUT parameters
-- are output parameters, a set-returning function gives a result set). Text queries (typ 1) read
-- their values from @parameters. Every object is created only when missing, so the file may be
-- loaded again; it is loaded before db/zarzadzanie.sql, which uses its warehouse documents, their
-- numbering, promotions and warehouses of a sync task (columns that both add are added alike).

-- Columns that the synchroniser reads and the management logic (zarzadzanie.sql) adds alike.
ALTER TABLE fst_parametry ADD COLUMN IF NOT EXISTS prm_sciezkaedytoraxml text;
ALTER TABLE fst_parametry ADD COLUMN IF NOT EXISTS prm_pwautomatyczne boolean NOT NULL DEFAULT false;
ALTER TABLE fst_parametry ADD COLUMN IF NOT EXISTS prm_typarchitektury int NOT NULL DEFAULT 0;
ALTER TABLE parametry_gt ADD COLUMN IF NOT EXISTS haslo_szefa text NOT NULL DEFAULT '';
ALTER TABLE parametry_gt ADD COLUMN IF NOT EXISTS rodzajsystemu int NOT NULL DEFAULT 0;
-- The external system's connection (parametrygt) points at this machine: the SQL Server stand-in and
-- the database whose schema syszewn holds the external system's data; SQL login forest. Its password
-- is encrypted with this machine's key (SzyfratorRSA): the management logic stores it
-- (ZapiszParametryPolaczenia_GT). Set only while empty.
UPDATE parametry_gt SET nazwasyszewn = 'Subiekt GT', serwer = '127.0.0.1,14330', podmiot = 'forest', uzytkownik = 'forest',
    rodzajsystemu = 1
WHERE id = 1 AND serwer = '';

-- The server's catalogue as SQLServerBrowser.RodzajSystemuZewnetrznego reads it (sys.tables, sys.schemas),
-- to tell which external system a database belongs to.
CREATE OR REPLACE VIEW sys.schemas AS SELECT n.oid::int AS schema_id, n.nspname::text AS name FROM pg_namespace n;
CREATE OR REPLACE VIEW sys.tables AS SELECT c.relname::text AS name, c.relnamespace::int AS schema_id FROM pg_class c WHERE c.relkind IN ('r', 'p');

-- The shop's ten price levels, each following the external system's level of the same number
-- (nazwagt Cennik1..Cennik10, as poziomycengt and the dictionaries' sync pair them).
INSERT INTO cenniki (nazwa, nazwagt) SELECT 'Cennik ' || n, 'Cennik' || n FROM generate_series(1, 10) n
WHERE NOT EXISTS (SELECT 1 FROM cenniki c WHERE c.nazwagt = 'Cennik' || n);

-- The semaphore: set while a synchronisation runs (ustawsemafor, czyscsemafor, czyustawionysemafor).
CREATE TABLE IF NOT EXISTS semafor_synchronizacji (
    id int PRIMARY KEY CHECK (id = 1),
    ustawiony boolean NOT NULL DEFAULT false,
    czas timestamp
);
INSERT INTO semafor_synchronizacji (id) VALUES (1) ON CONFLICT DO NOTHING;

-- The report of one synchronisation run (dodajraport, poprawraport): the task, its times and the
-- status (017 SyncStatusEnum: 0 not concerned, 1 not started, 2 running, 3 OK, 4 error, 5 broken
-- off) and note of each area.
CREATE TABLE IF NOT EXISTS raporty_synchronizacji (
    id serial PRIMARY KEY,
    data timestamp NOT NULL,
    datazakonczenia timestamp,
    zadanieid int,
    zadanienazwa text,
    zlecajacy int,
    status int NOT NULL DEFAULT 1, info text,
    khstatus int, khinfo text, twstatus int, twinfo text, cennikistatus int, cennikiinfo text,
    slownikistatus int, slownikiinfo text, uzytkownicystatus int, uzytkownicyinfo text,
    kursywalutstatus int, kursywalutinfo text, przyjeciastatus int, przyjeciainfo text,
    fakturystatus int, fakturyinfo text, fakturydetstatus int, fakturydetinfo text,
    fakturyuprstatus int, fakturyuprinfo text, paragonystatus int, paragonyinfo text,
    stanymagstatus int, stanymaginfo text, zwrotystatus int, zwrotyinfo text,
    eksportzwrotowstatus int, eksportzwrotowinfo text, zewnstanymagstatus int, zewnstanymaginfo text,
    inwentaryzacjastatus int, inwentaryzacjainfo text, danepodmiotu int, danepodmiotuinfo text,
    przesortstatus int, przesortinfo text, dokumentykasowe int, dokumentykasoweinfo text,
    innestanymagstatus int, innestanymaginfo text
);
-- The entries of a run's report, one per object moved: rodzaj names the area (kh customers, tw
-- goods, uz users, waluty, inwent stock-takings and re-sorts, korekty, przyjecia, fs, fsu, fsd, wz,
-- pa, cennik, zmianaceny); dane holds what the entry names (numbers, names, ids, prices).
CREATE TABLE IF NOT EXISTS raporty_wpisy (
    id serial PRIMARY KEY,
    raport_id int REFERENCES raporty_synchronizacji ON DELETE CASCADE,
    rodzaj text NOT NULL,
    status int,
    info text,
    rodzajsync int,
    dane jsonb NOT NULL DEFAULT '{}',
    czas timestamp NOT NULL DEFAULT LOCALTIMESTAMP
);

CREATE OR REPLACE FUNCTION dodajraport(data timestamp DEFAULT NULL, zadanieid int DEFAULT NULL, zadanienazwa text DEFAULT NULL, status int DEFAULT 1,
    info text DEFAULT NULL, khstatus int DEFAULT NULL, khinfo text DEFAULT NULL, twstatus int DEFAULT NULL, twinfo text DEFAULT NULL,
    cennikistatus int DEFAULT NULL, cennikiinfo text DEFAULT NULL, slownikistatus int DEFAULT NULL, slownikiinfo text DEFAULT NULL,
    uzytkownicystatus int DEFAULT NULL, uzytkownicyinfo text DEFAULT NULL, kursywalutstatus int DEFAULT NULL, kursywalutinfo text DEFAULT NULL,
    przyjeciastatus int DEFAULT NULL, przyjeciainfo text DEFAULT NULL, fakturystatus int DEFAULT NULL, fakturyinfo text DEFAULT NULL,
    fakturydetstatus int DEFAULT NULL, fakturydetinfo text DEFAULT NULL, fakturyuprstatus int DEFAULT NULL, fakturyuprinfo text DEFAULT NULL,
    paragonystatus int DEFAULT NULL, paragonyinfo text DEFAULT NULL, stanymagstatus int DEFAULT NULL, stanymaginfo text DEFAULT NULL,
    zwrotystatus int DEFAULT NULL, zwrotyinfo text DEFAULT NULL, eksportzwrotowinfo text DEFAULT NULL, eksportzwrotowstatus int DEFAULT NULL,
    zewnstanymagstatus int DEFAULT NULL, zewnstanymaginfo text DEFAULT NULL, inwentaryzacjastatus int DEFAULT NULL,
    inwentaryzacjainfo text DEFAULT NULL, danepodmiotu int DEFAULT NULL, danepodmiotuinfo text DEFAULT NULL, zlecajacy int DEFAULT NULL,
    przesortstatus int DEFAULT NULL, przesortinfo text DEFAULT NULL, dokumentykasowe int DEFAULT NULL, dokumentykasoweinfo text DEFAULT NULL,
    innestanymaginfo text DEFAULT NULL, innestanymagstatus int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    INSERT INTO raporty_synchronizacji (data, zadanieid, zadanienazwa, status, info, khstatus, khinfo, twstatus, twinfo, cennikistatus,
        cennikiinfo, slownikistatus, slownikiinfo, uzytkownicystatus, uzytkownicyinfo, kursywalutstatus, kursywalutinfo, przyjeciastatus,
        przyjeciainfo, fakturystatus, fakturyinfo, fakturydetstatus, fakturydetinfo, fakturyuprstatus, fakturyuprinfo, paragonystatus,
        paragonyinfo, stanymagstatus, stanymaginfo, zwrotystatus, zwrotyinfo, eksportzwrotowinfo, eksportzwrotowstatus, zewnstanymagstatus,
        zewnstanymaginfo, inwentaryzacjastatus, inwentaryzacjainfo, danepodmiotu, danepodmiotuinfo, zlecajacy, przesortstatus, przesortinfo,
        dokumentykasowe, dokumentykasoweinfo, innestanymaginfo, innestanymagstatus)
    VALUES (data, zadanieid, zadanienazwa, coalesce(status, 1), info, khstatus, khinfo, twstatus, twinfo, cennikistatus,
        cennikiinfo, slownikistatus, slownikiinfo, uzytkownicystatus, uzytkownicyinfo, kursywalutstatus, kursywalutinfo, przyjeciastatus,
        przyjeciainfo, fakturystatus, fakturyinfo, fakturydetstatus, fakturydetinfo, fakturyuprstatus, fakturyuprinfo, paragonystatus,
        paragonyinfo, stanymagstatus, stanymaginfo, zwrotystatus, zwrotyinfo, eksportzwrotowinfo, eksportzwrotowstatus, zewnstanymagstatus,
        zewnstanymaginfo, inwentaryzacjastatus, inwentaryzacjainfo, danepodmiotu, danepodmiotuinfo, zlecajacy, przesortstatus, przesortinfo,
        dokumentykasowe, dokumentykasoweinfo, innestanymaginfo, innestanymagstatus)
    RETURNING id
$$;
CREATE OR REPLACE FUNCTION poprawraport(id int DEFAULT NULL, data timestamp DEFAULT NULL, datazakonczenia timestamp DEFAULT NULL,
    zadanieid int DEFAULT NULL, zadanienazwa text DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL, khstatus int DEFAULT NULL,
    khinfo text DEFAULT NULL, twstatus int DEFAULT NULL, twinfo text DEFAULT NULL, cennikistatus int DEFAULT NULL, cennikiinfo text DEFAULT NULL,
    slownikistatus int DEFAULT NULL, slownikiinfo text DEFAULT NULL, uzytkownicystatus int DEFAULT NULL, uzytkownicyinfo text DEFAULT NULL,
    kursywalutstatus int DEFAULT NULL, kursywalutinfo text DEFAULT NULL, przyjeciastatus int DEFAULT NULL, przyjeciainfo text DEFAULT NULL,
    fakturystatus int DEFAULT NULL, fakturyinfo text DEFAULT NULL, fakturydetstatus int DEFAULT NULL, fakturydetinfo text DEFAULT NULL,
    fakturyuprstatus int DEFAULT NULL, fakturyuprinfo text DEFAULT NULL, paragonystatus int DEFAULT NULL, paragonyinfo text DEFAULT NULL,
    stanymagstatus int DEFAULT NULL, stanymaginfo text DEFAULT NULL, zwrotystatus int DEFAULT NULL, eksportzwrotowstatus int DEFAULT NULL,
    zwrotyinfo text DEFAULT NULL, eksportzwrotowinfo text DEFAULT NULL, zewnstanymagstatus int DEFAULT NULL, zewnstanymaginfo text DEFAULT NULL,
    inwentaryzacjastatus int DEFAULT NULL, inwentaryzacjainfo text DEFAULT NULL, danepodmiotu int DEFAULT NULL, danepodmiotuinfo text DEFAULT NULL,
    przesortstatus int DEFAULT NULL, przesortinfo text DEFAULT NULL, dokumentykasowe int DEFAULT NULL, innestanymaginfo text DEFAULT NULL,
    innestanymagstatus int DEFAULT NULL, dokumentykasoweinfo text DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE raporty_synchronizacji r SET data = coalesce(poprawraport.data, r.data), datazakonczenia = poprawraport.datazakonczenia,
        zadanieid = poprawraport.zadanieid, zadanienazwa = poprawraport.zadanienazwa, status = coalesce(poprawraport.status, r.status),
        info = poprawraport.info, khstatus = poprawraport.khstatus, khinfo = poprawraport.khinfo, twstatus = poprawraport.twstatus,
        twinfo = poprawraport.twinfo, cennikistatus = poprawraport.cennikistatus, cennikiinfo = poprawraport.cennikiinfo,
        slownikistatus = poprawraport.slownikistatus, slownikiinfo = poprawraport.slownikiinfo,
        uzytkownicystatus = poprawraport.uzytkownicystatus, uzytkownicyinfo = poprawraport.uzytkownicyinfo,
        kursywalutstatus = poprawraport.kursywalutstatus, kursywalutinfo = poprawraport.kursywalutinfo,
        przyjeciastatus = poprawraport.przyjeciastatus, przyjeciainfo = poprawraport.przyjeciainfo,
        fakturystatus = poprawraport.fakturystatus, fakturyinfo = poprawraport.fakturyinfo,
        fakturydetstatus = poprawraport.fakturydetstatus, fakturydetinfo = poprawraport.fakturydetinfo,
        fakturyuprstatus = poprawraport.fakturyuprstatus, fakturyuprinfo = poprawraport.fakturyuprinfo,
        paragonystatus = poprawraport.paragonystatus, paragonyinfo = poprawraport.paragonyinfo,
        stanymagstatus = poprawraport.stanymagstatus, stanymaginfo = poprawraport.stanymaginfo,
        zwrotystatus = poprawraport.zwrotystatus, zwrotyinfo = poprawraport.zwrotyinfo,
        eksportzwrotowstatus = poprawraport.eksportzwrotowstatus, eksportzwrotowinfo = poprawraport.eksportzwrotowinfo,
        zewnstanymagstatus = poprawraport.zewnstanymagstatus, zewnstanymaginfo = poprawraport.zewnstanymaginfo,
        inwentaryzacjastatus = poprawraport.inwentaryzacjastatus, inwentaryzacjainfo = poprawraport.inwentaryzacjainfo,
        danepodmiotu = poprawraport.danepodmiotu, danepodmiotuinfo = poprawraport.danepodmiotuinfo,
        przesortstatus = poprawraport.przesortstatus, przesortinfo = poprawraport.przesortinfo,
        dokumentykasowe = poprawraport.dokumentykasowe, dokumentykasoweinfo = coalesce(poprawraport.dokumentykasoweinfo, r.dokumentykasoweinfo),
        innestanymagstatus = poprawraport.innestanymagstatus, innestanymaginfo = poprawraport.innestanymaginfo
    WHERE r.id = poprawraport.id;
END $$;

-- An entry of a report: added when id is NULL (its id returned), else changed.
CREATE OR REPLACE FUNCTION raport_wpis(rodzaj text, id int, idwystapienia int, status int, info text, rodzajsync int, dane jsonb)
RETURNS int LANGUAGE plpgsql AS $$
DECLARE wynik int := raport_wpis.id;
BEGIN
    IF wynik IS NULL THEN
        INSERT INTO raporty_wpisy (raport_id, rodzaj, status, info, rodzajsync, dane)
        VALUES (idwystapienia, rodzaj, status, info, rodzajsync, coalesce(dane, '{}')) RETURNING raporty_wpisy.id INTO wynik;
    ELSE
        UPDATE raporty_wpisy w SET raport_id = idwystapienia, status = raport_wpis.status, info = raport_wpis.info,
            rodzajsync = raport_wpis.rodzajsync, dane = coalesce(raport_wpis.dane, '{}'), czas = LOCALTIMESTAMP
        WHERE w.id = wynik AND w.rodzaj = raport_wpis.rodzaj;
    END IF;
    RETURN wynik;
END $$;
-- raportwpis<kind>dodaj(@IdWystapienia, @Status, @Info, [@RodzajSync,] ..., @id OUTPUT) and
-- raportwpis<kind>popraw(@id, the same).
CREATE OR REPLACE FUNCTION raportwpiskhdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, symbolkh text DEFAULT NULL, akronimkh text DEFAULT NULL, nazwakh text DEFAULT NULL, idkh int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('kh', NULL, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symbolkh, 'Akronim', akronimkh, 'Nazwa', nazwakh, 'Id', idkh))
$$;
CREATE OR REPLACE FUNCTION raportwpiskhpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, symbolkh text DEFAULT NULL, akronimkh text DEFAULT NULL, nazwakh text DEFAULT NULL, idkh int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('kh', id, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symbolkh, 'Akronim', akronimkh, 'Nazwa', nazwakh, 'Id', idkh))
$$;
CREATE OR REPLACE FUNCTION raportwpistwdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, symboltw text DEFAULT NULL, nazwatw text DEFAULT NULL, idtw int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('tw', NULL, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symboltw, 'Nazwa', nazwatw, 'Id', idtw))
$$;
CREATE OR REPLACE FUNCTION raportwpistwpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, symboltw text DEFAULT NULL, nazwatw text DEFAULT NULL, idtw int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('tw', id, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symboltw, 'Nazwa', nazwatw, 'Id', idtw))
$$;
CREATE OR REPLACE FUNCTION raportwpisuzdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, uzimienazwisko text DEFAULT NULL, iduz int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('uz', NULL, idwystapienia, status, info, rodzajsync, jsonb_build_object('ImieNazwisko', uzimienazwisko, 'Id', iduz))
$$;
CREATE OR REPLACE FUNCTION raportwpisuzpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, uzimienazwisko text DEFAULT NULL, iduz int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('uz', id, idwystapienia, status, info, rodzajsync, jsonb_build_object('ImieNazwisko', uzimienazwisko, 'Id', iduz))
$$;
-- raportwpiswalutydodaj(@symbol, @nazwa, @kurs, @syncId): a currency whose rate was brought in.
CREATE OR REPLACE FUNCTION raportwpiswalutydodaj(symbol text DEFAULT NULL, nazwa text DEFAULT NULL, kurs numeric DEFAULT NULL, syncid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('waluty', NULL, syncid, 3, NULL, NULL, jsonb_build_object('Symbol', symbol, 'Nazwa', nazwa, 'Kurs', kurs))
$$;
CREATE OR REPLACE FUNCTION raportwpisinwentdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    pwid int DEFAULT NULL, pwnumer text DEFAULT NULL, rwid int DEFAULT NULL, rwnumer text DEFAULT NULL, przesort boolean DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('inwent', NULL, idwystapienia, status, info, NULL,
        jsonb_build_object('PWId', pwid, 'PWNumer', pwnumer, 'RWId', rwid, 'RWNumer', rwnumer, 'Przesort', przesort))
$$;
CREATE OR REPLACE FUNCTION raportwpisinwentpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL,
    info text DEFAULT NULL, pwid int DEFAULT NULL, pwnumer text DEFAULT NULL, rwid int DEFAULT NULL, rwnumer text DEFAULT NULL,
    przesort boolean DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('inwent', id, idwystapienia, status, info, NULL,
        jsonb_build_object('PWId', pwid, 'PWNumer', pwnumer, 'RWId', rwid, 'RWNumer', rwnumer, 'Przesort', przesort))
$$;
CREATE OR REPLACE FUNCTION raportwpiskorektydodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    iddok int DEFAULT NULL, numerdok text DEFAULT NULL, kierunek int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('korekty', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentId', iddok, 'Numer', numerdok, 'Kierunek', kierunek))
$$;
CREATE OR REPLACE FUNCTION raportwpiskorektypopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL,
    info text DEFAULT NULL, iddok int DEFAULT NULL, numerdok text DEFAULT NULL, kierunek int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('korekty', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentId', iddok, 'Numer', numerdok, 'Kierunek', kierunek))
$$;
CREATE OR REPLACE FUNCTION raportwpisprzyjeciadodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    rodzajsync int DEFAULT NULL, dokumentnumer text DEFAULT NULL, zwrotnumer text DEFAULT NULL, dokumentfstid int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('przyjecia', NULL, idwystapienia, status, info, rodzajsync,
        jsonb_build_object('DokumentNumer', dokumentnumer, 'ZwrotNumer', zwrotnumer, 'DokumentId', dokumentfstid))
$$;
CREATE OR REPLACE FUNCTION raportwpisprzyjeciapopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL,
    info text DEFAULT NULL, rodzajsync int DEFAULT NULL, dokumentnumer text DEFAULT NULL, zwrotnumer text DEFAULT NULL, dokumentfstid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('przyjecia', id, idwystapienia, status, info, rodzajsync,
        jsonb_build_object('DokumentNumer', dokumentnumer, 'ZwrotNumer', zwrotnumer, 'DokumentId', dokumentfstid))
$$;
-- Invoices (fs), simplified (fsu) and retail ones (fsd): the document's number and id.
CREATE OR REPLACE FUNCTION raportwpisfsdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('fs', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfspopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('fs', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsudodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('fsu', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsupopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('fsu', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsddodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('fsd', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsdpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('fsd', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpiswzdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('wz', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer))
$$;
CREATE OR REPLACE FUNCTION raportwpiswzpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('wz', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer))
$$;
-- Receipts (pa): the document, its customer, date and whether it groups several receipts.
CREATE OR REPLACE FUNCTION raportwpispadodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL, kontrahentnazwa text DEFAULT NULL, kontrahentid int DEFAULT NULL,
    data timestamp DEFAULT NULL, zbiorczy boolean DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('pa', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid,
        'KontrahentNazwa', kontrahentnazwa, 'KontrahentId', kontrahentid, 'Data', data, 'Zbiorczy', zbiorczy))
$$;
CREATE OR REPLACE FUNCTION raportwpispapopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    dokumentnumer text DEFAULT NULL, dokumentid int DEFAULT NULL, kontrahentnazwa text DEFAULT NULL, kontrahentid int DEFAULT NULL,
    data timestamp DEFAULT NULL, zbiorczy boolean DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('pa', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid,
        'KontrahentNazwa', kontrahentnazwa, 'KontrahentId', kontrahentid, 'Data', data, 'Zbiorczy', zbiorczy))
$$;
-- Price lists: added, removed or their percentage changed (@RodzajZmiany); a price changed.
CREATE OR REPLACE FUNCTION raportwpiscennikdodaj(idwystapienia int DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL,
    cenniknazwa text DEFAULT NULL, cennikid int DEFAULT NULL, staryprocent numeric DEFAULT NULL, nowyprocent numeric DEFAULT NULL,
    rodzajzmiany int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('cennik', NULL, idwystapienia, status, info, rodzajzmiany, jsonb_build_object('CennikNazwa', cenniknazwa,
        'CennikId', cennikid, 'StaryProcent', staryprocent, 'NowyProcent', nowyprocent))
$$;
CREATE OR REPLACE FUNCTION raportwpiscennikpopraw(id int DEFAULT NULL, idwystapienia int DEFAULT NULL, status int DEFAULT NULL,
    info text DEFAULT NULL, cenniknazwa text DEFAULT NULL, cennikid int DEFAULT NULL, staryprocent numeric DEFAULT NULL,
    nowyprocent numeric DEFAULT NULL, rodzajzmiany int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('cennik', id, idwystapienia, status, info, rodzajzmiany, jsonb_build_object('CennikNazwa', cenniknazwa,
        'CennikId', cennikid, 'StaryProcent', staryprocent, 'NowyProcent', nowyprocent))
$$;
CREATE OR REPLACE FUNCTION raportwpiszmianacenydodaj(idwystapienia int DEFAULT NULL, cenniknazwa text DEFAULT NULL, cennikid int DEFAULT NULL,
    towarnazwa text DEFAULT NULL, towarid int DEFAULT NULL, staracena numeric DEFAULT NULL, nowacena numeric DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('zmianaceny', NULL, idwystapienia, 3, NULL, NULL, jsonb_build_object('CennikNazwa', cenniknazwa, 'CennikId', cennikid,
        'TowarNazwa', towarnazwa, 'TowarId', towarid, 'StaraCena', staracena, 'NowaCena', nowacena))
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'wersjabazy', 'SELECT value FROM sys.extended_properties WHERE name = ''wersja insert_SubiektSprint''', 1),
('SynchroForest', 'ustawsemafor', 'UPDATE semafor_synchronizacji SET ustawiony = true, czas = LOCALTIMESTAMP WHERE id = 1', 1),
('SynchroForest', 'czyscsemafor', 'UPDATE semafor_synchronizacji SET ustawiony = false, czas = LOCALTIMESTAMP WHERE id = 1', 1),
('SynchroForest', 'czyustawionysemafor', 'SELECT ustawiony FROM semafor_synchronizacji WHERE id = 1', 1),
('SynchroForest', 'dodajraport', 'dodajraport', 2),
('SynchroForest', 'poprawraport', 'poprawraport', 2),
-- Runs left "running" (the service stopped during them) are marked broken off.
('SynchroForest', 'raportustawprzerwane', 'UPDATE raporty_synchronizacji SET status = 5, datazakonczenia = LOCALTIMESTAMP WHERE status = 2', 1),
('SynchroForest', 'usunraporty', 'DELETE FROM raporty_synchronizacji WHERE data < @data', 1),
('SynchroForest', 'raportwpiskhdodaj', 'raportwpiskhdodaj', 2),
('SynchroForest', 'raportwpiskhpopraw', 'raportwpiskhpopraw', 2),
('SynchroForest', 'raportwpistwdodaj', 'raportwpistwdodaj', 2),
('SynchroForest', 'raportwpistwpopraw', 'raportwpistwpopraw', 2),
('SynchroForest', 'raportwpisuzdodaj', 'raportwpisuzdodaj', 2),
('SynchroForest', 'raportwpisuzpopraw', 'raportwpisuzpopraw', 2),
('SynchroForest', 'raportwpiswalutydodaj', 'raportwpiswalutydodaj', 2),
('SynchroForest', 'raportwpisinwentdodaj', 'raportwpisinwentdodaj', 2),
('SynchroForest', 'raportwpisinwentpopraw', 'raportwpisinwentpopraw', 2),
('SynchroForest', 'raportwpiskorektydodaj', 'raportwpiskorektydodaj', 2),
('SynchroForest', 'raportwpiskorektypopraw', 'raportwpiskorektypopraw', 2),
('SynchroForest', 'raportwpisprzyjeciadodaj', 'raportwpisprzyjeciadodaj', 2),
('SynchroForest', 'raportwpisprzyjeciapopraw', 'raportwpisprzyjeciapopraw', 2),
('SynchroForest', 'raportwpisfsdodaj', 'raportwpisfsdodaj', 2),
('SynchroForest', 'raportwpisfspopraw', 'raportwpisfspopraw', 2),
('SynchroForest', 'raportwpisfsudodaj', 'raportwpisfsudodaj', 2),
('SynchroForest', 'raportwpisfsupopraw', 'raportwpisfsupopraw', 2),
('SynchroForest', 'raportwpisfsddodaj', 'raportwpisfsddodaj', 2),
('SynchroForest', 'raportwpisfsdpopraw', 'raportwpisfsdpopraw', 2),
('SynchroForest', 'raportwpiswzdodaj', 'raportwpiswzdodaj', 2),
('SynchroForest', 'raportwpiswzpopraw', 'raportwpiswzpopraw', 2),
('SynchroForest', 'raportwpispadodaj', 'raportwpispadodaj', 2),
('SynchroForest', 'raportwpispapopraw', 'raportwpispapopraw', 2),
('SynchroForest', 'raportwpiscennikdodaj', 'raportwpiscennikdodaj', 2),
('SynchroForest', 'raportwpiscennikpopraw', 'raportwpiscennikpopraw', 2),
('SynchroForest', 'raportwpiszmianacenydodaj', 'raportwpiszmianacenydodaj', 2),
('SynchroForest', 'demo', 'SELECT prm_Demo <> 0 AS demo FROM fst_Parametry WHERE prm_Id = 1', 1),
('SynchroForest', 'typarchitektury', 'SELECT prm_TypArchitektury FROM fst_Parametry WHERE prm_Id = 1', 1),
('SynchroForest', 'czypwautomatyczne', 'SELECT prm_PWAutomatyczne AS PWAutomatyczne FROM fst_Parametry WHERE prm_Id = 1', 1),
('SynchroForest', 'parametrygt',
 'SELECT autentykacjasql AS autentykacjaSQL, podmiot AS Podmiot, haslo AS Haslo, serwer AS Serwer, uzytkownik AS Uzytkownik, nazwasyszewn AS NazwaSysZewn, haslo_szefa AS HasloSzefa, rodzajsystemu AS RodzajSystemu FROM parametry_gt WHERE id = 1', 1)
ON CONFLICT DO NOTHING;

-- The reports as the management reads them (015 Synchronizacja_Raport_*): a run, with each area's
-- status (0 where the run left it empty), and its entries by kind (@syncId).
CREATE OR REPLACE VIEW v_raporty_synchronizacji AS
SELECT r.id AS "Id", r.data AS "Data", r.datazakonczenia AS "DataZakonczenia", coalesce(r.zadanieid, 0) AS "ZadanieId",
       r.zadanienazwa AS "ZadanieNazwa", r.status AS "Status", r.info AS "Info",
       coalesce(r.khstatus, 0) AS "KhStatus", r.khinfo AS "KhInfo", coalesce(r.twstatus, 0) AS "TwStatus", r.twinfo AS "TwInfo",
       coalesce(r.cennikistatus, 0) AS "CennikiStatus", r.cennikiinfo AS "CennikiInfo",
       coalesce(r.slownikistatus, 0) AS "SlownikiStatus", r.slownikiinfo AS "SlownikiInfo",
       coalesce(r.uzytkownicystatus, 0) AS "UzytkownicyStatus", r.uzytkownicyinfo AS "UzytkownicyInfo", r.kursywalutinfo AS "KursyWalutInfo",
       coalesce(r.przyjeciastatus, 0) AS "PrzyjeciaStatus", r.przyjeciainfo AS "PrzyjeciaInfo",
       coalesce(r.fakturystatus, 0) AS "FakturyStatus", r.fakturyinfo AS "FakturyInfo",
       coalesce(r.fakturydetstatus, 0) AS "FakturyDet", r.fakturydetinfo AS "FakturyDetInfo",
       coalesce(r.fakturyuprstatus, 0) AS "FakturyUpr", r.fakturyuprinfo AS "FakturyUprInfo",
       coalesce(r.paragonystatus, 0) AS "ParagonyStatus", r.paragonyinfo AS "ParagonyInfo",
       coalesce(r.stanymagstatus, 0) AS "StanyMagStatus", r.stanymaginfo AS "StanyMagInfo",
       coalesce(r.zwrotystatus, 0) AS "ZwrotyStatus", r.zwrotyinfo AS "ZwrotyInfo",
       coalesce(r.eksportzwrotowstatus, 0) AS "EksportZwrotowStatus", r.eksportzwrotowinfo AS "EksportZwrotowInfo",
       coalesce(r.zewnstanymagstatus, 0) AS "ZewnStanyMagstatus", r.zewnstanymaginfo AS "ZewnStanyMagInfo",
       coalesce(r.inwentaryzacjastatus, 0) AS "InwentaryzacjaStatus", r.inwentaryzacjainfo AS "InwentaryzacjaInfo",
       coalesce(r.przesortstatus, 0) AS "PrzesortStatus", r.przesortinfo AS "PrzesortInfo",
       coalesce(r.danepodmiotu, 0) AS "DanePodmiotu", r.danepodmiotuinfo AS "DanePodmiotuInfo",
       r.dokumentykasowe AS "DokumentyKasowe", r.dokumentykasoweinfo AS "DokumentyKasoweInfo",
       coalesce(r.innestanymagstatus, 0) AS "InneStanyMagazynowe", r.innestanymaginfo AS "InneStanyMagazynoweInfo"
FROM raporty_synchronizacji r;
-- raportyfiltrowane(@status, @harm, @dataOd, @dataDo, @ile): each filter may be left out; newest first.
CREATE OR REPLACE FUNCTION raportyfiltrowane(status int DEFAULT NULL, harm int DEFAULT NULL, dataod timestamp DEFAULT NULL,
    datado timestamp DEFAULT NULL, ile int DEFAULT NULL) RETURNS SETOF v_raporty_synchronizacji LANGUAGE sql AS $$
    SELECT * FROM v_raporty_synchronizacji r
    WHERE (raportyfiltrowane.status IS NULL OR r."Status" = raportyfiltrowane.status) AND (harm IS NULL OR r."ZadanieId" = harm)
      AND (dataod IS NULL OR r."Data" >= dataod) AND (datado IS NULL OR r."Data" <= datado)
    ORDER BY r."Data" DESC, r."Id" DESC LIMIT ile
$$;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'raportyfiltrowane', 'raportyfiltrowane', 2),
('Forest', 'raport', 'SELECT * FROM v_raporty_synchronizacji WHERE "Id" = @id', 1),
('Forest', 'raportwpisykh', 'SELECT id AS Id, status AS Status, info AS Info, coalesce(rodzajsync, 0) AS RodzajSync, dane->>''Symbol'' AS SymbolKh, dane->>''Akronim'' AS AkronimKh, dane->>''Nazwa'' AS NazwaKh, (dane->>''Id'')::int AS IdKh FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''kh'' ORDER BY id', 1),
('Forest', 'raportwpisyuz', 'SELECT id AS Id, status AS Status, info AS Info, coalesce(rodzajsync, 0) AS RodzajSync, dane->>''ImieNazwisko'' AS ImieNazwisko, (dane->>''Id'')::int AS IdUz FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''uz'' ORDER BY id', 1),
('Forest', 'raportwpisytw', 'SELECT id AS Id, status AS Status, info AS Info, coalesce(rodzajsync, 0) AS RodzajSync, dane->>''Symbol'' AS SymbolTw, dane->>''Nazwa'' AS NazwaTw, (dane->>''Id'')::int AS IdTw FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''tw'' ORDER BY id', 1),
('Forest', 'kursywalutraport', 'SELECT dane->>''Symbol'' AS Symbol, dane->>''Nazwa'' AS Nazwa, (dane->>''Kurs'')::numeric AS Kurs FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''waluty'' ORDER BY id', 1),
('Forest', 'raportwpisyinwent', 'SELECT id AS Id, status AS Status, info AS Info, coalesce((dane->>''PWId'')::int, 0) AS PWid, dane->>''PWNumer'' AS PWnumer, coalesce((dane->>''RWId'')::int, 0) AS RWid, dane->>''RWNumer'' AS RWnumer FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''inwent'' AND NOT coalesce((dane->>''Przesort'')::boolean, false) ORDER BY id', 1),
('Forest', 'raportwpisyprzesort', 'SELECT id AS Id, status AS Status, info AS Info, coalesce((dane->>''PWId'')::int, 0) AS PWid, dane->>''PWNumer'' AS PWnumer, coalesce((dane->>''RWId'')::int, 0) AS RWid, dane->>''RWNumer'' AS RWnumer FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''inwent'' AND coalesce((dane->>''Przesort'')::boolean, false) ORDER BY id', 1),
-- Corrections taken in from goods issues (Kierunek 3, PrzyjmijWZ); the others are the returns exported.
('Forest', 'raportwpisykorekty', 'SELECT id AS Id, status AS Status, info AS Info, (dane->>''DokumentId'')::int AS IdDok, dane->>''Numer'' AS NumerDok, coalesce((dane->>''Kierunek'')::int, 0) AS Kierunek FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''korekty'' AND (dane->>''Kierunek'')::int = 3 ORDER BY id', 1),
('Forest', 'raportwpisyeksportzwrotow', 'SELECT id AS Id, status AS Status, info AS Info, (dane->>''DokumentId'')::int AS IdDok, dane->>''Numer'' AS NumerDok, coalesce((dane->>''Kierunek'')::int, 0) AS Kierunek FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''korekty'' AND coalesce((dane->>''Kierunek'')::int, 0) <> 3 ORDER BY id', 1),
('Forest', 'raportwpisyprzyjecia', 'SELECT id AS Id, status AS Status, info AS Info, coalesce(rodzajsync, 0) AS RodzajSync, dane->>''DokumentNumer'' AS DokumentNumer, dane->>''ZwrotNumer'' AS ZwrotNumer, (dane->>''DokumentId'')::int AS DokumentFstId FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''przyjecia'' ORDER BY id', 1),
('Forest', 'raportwpisyfs', 'SELECT id AS Id, status AS Status, info AS Info, coalesce((dane->>''DokumentId'')::int, 0) AS DokumentId, dane->>''DokumentNumer'' AS DokumentNumer FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''fs'' ORDER BY id', 1),
('Forest', 'raportwpisyfsu', 'SELECT id AS Id, status AS Status, info AS Info, coalesce((dane->>''DokumentId'')::int, 0) AS DokumentId, dane->>''DokumentNumer'' AS DokumentNumer FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''fsu'' ORDER BY id', 1),
('Forest', 'raportwpisyfsd', 'SELECT id AS Id, status AS Status, info AS Info, coalesce((dane->>''DokumentId'')::int, 0) AS DokumentId, dane->>''DokumentNumer'' AS DokumentNumer FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''fsd'' ORDER BY id', 1),
('Forest', 'raportwpisywz', 'SELECT id AS Id, status AS Status, info AS Info, dane->>''DokumentNumer'' AS DokumentNumer FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''wz'' ORDER BY id', 1),
('Forest', 'raportwpisypa', 'SELECT id AS Id, status AS Status, info AS Info, dane->>''DokumentNumer'' AS DokumentNumer, (dane->>''DokumentId'')::int AS DokumentId, dane->>''KontrahentNazwa'' AS KontrahentNazwa, (dane->>''KontrahentId'')::int AS KontrahentId, (dane->>''Data'')::timestamp AS Data, coalesce((dane->>''Zbiorczy'')::boolean, false) AS Zbiorczy FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''pa'' ORDER BY id', 1),
('Forest', 'raportwpisycenniki', 'SELECT id AS Id, status AS Status, info AS Info, dane->>''CennikNazwa'' AS CennikNazwa, coalesce((dane->>''CennikId'')::int, 0) AS CennikId, (dane->>''StaryProcent'')::numeric AS StaryProcent, (dane->>''NowyProcent'')::numeric AS NowyProcent, coalesce(rodzajsync, 0) AS RodzajZmiany FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''cennik'' ORDER BY id', 1),
('Forest', 'raportwpisyzmianycen', 'SELECT id AS Id, dane->>''CennikNazwa'' AS CennikNazwa, coalesce((dane->>''CennikId'')::int, 0) AS CennikId, dane->>''TowarNazwa'' AS TowarNazwa, coalesce((dane->>''TowarId'')::int, 0) AS TowarId, (dane->>''StaraCena'')::numeric AS StaraCena, (dane->>''NowaCena'')::numeric AS NowaCena FROM raporty_wpisy WHERE raport_id = @syncId AND rodzaj = ''zmianaceny'' ORDER BY id', 1)
ON CONFLICT DO NOTHING;

-- The synchronisation's definition (018 F_pobierzUstawieniaSynchro, ustawsychroobiektowspecjalnych):
-- one row of forest.sql's ustawienia_synchronizacji. cennik names the external system's price level
-- (cenniki.nazwagt) that the main price list follows; the *cena ids are the external system's
-- purchase price kinds (named in ceny_zakupu), magazyn the warehouse synchronised.
ALTER TABLE cenniki ADD COLUMN IF NOT EXISTS waluta text NOT NULL DEFAULT 'PLN';
ALTER TABLE cenniki ADD COLUMN IF NOT EXISTS nazwagt text;
CREATE TABLE IF NOT EXISTS ceny_zakupu (id int PRIMARY KEY, nazwa text NOT NULL);
ALTER TABLE ustawienia_synchronizacji
    ADD COLUMN IF NOT EXISTS podmiotzestaw text, ADD COLUMN IF NOT EXISTS typzestawutowaru int NOT NULL DEFAULT 1,
    ADD COLUMN IF NOT EXISTS towarparam text NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS towarzestaw text,
    ADD COLUMN IF NOT EXISTS towarzdjecia boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS cennik text,
    ADD COLUMN IF NOT EXISTS promocje boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS przyjeciapza boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS przyjeciawza boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS pwrwwzawystawionepo timestamp NOT NULL DEFAULT '2000-01-01',
    ADD COLUMN IF NOT EXISTS przyjeciapzv boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS przyjeciapz boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS importkpz int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS przyjeciapw boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS przyjeciarw boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS przyjeciamm boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS przyjeciacena int, ADD COLUMN IF NOT EXISTS inwentaryzacjacena int,
    ADD COLUMN IF NOT EXISTS grupujparagony boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS grupowanieopcje int NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS fakturydetaliczne int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS platkartacentrumaut int,
    ADD COLUMN IF NOT EXISTS bon int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS platboncentrumaut int,
    ADD COLUMN IF NOT EXISTS sprzedazstanymag int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS pwcena int,
    ADD COLUMN IF NOT EXISTS magazyn int REFERENCES mag__magazyny, ADD COLUMN IF NOT EXISTS usuwanieraportow int NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS kredytkupiecki int, ADD COLUMN IF NOT EXISTS kredytkupieckitermin int NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS kredytkupieckidni int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS eksportrozliczen boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS eksportkpkwwystpo timestamp NOT NULL DEFAULT '2000-01-01',
    ADD COLUMN IF NOT EXISTS wylacznoscmagazynu boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS automatycznedokumenty int NOT NULL DEFAULT 0;
CREATE OR REPLACE FUNCTION ustawsychroobiektowspecjalnych(typzestawupodmiotu int DEFAULT NULL, paramzapytaniapodmiotu text DEFAULT '',
    typzestawutowaru int DEFAULT 1, paramzapytaniatowaru text DEFAULT '', synchronizujzdjecia boolean DEFAULT false,
    nazwazapytaniacennika text DEFAULT NULL, promocje boolean DEFAULT false, przyjeciapza boolean DEFAULT false, przyjeciawza boolean DEFAULT false,
    pwrwwzawystawionepo timestamp DEFAULT NULL, przyjeciapzv boolean DEFAULT false, przyjeciapz boolean DEFAULT false, importkpz int DEFAULT 0,
    przyjeciapw boolean DEFAULT false, przyjeciarw boolean DEFAULT false, przyjeciamm boolean DEFAULT false, przyjeciacena int DEFAULT NULL,
    inwentaryzacjacena int DEFAULT NULL, paragonygrupuj boolean DEFAULT false, grupowanieopcje int DEFAULT 0, fakturydetaliczne int DEFAULT 0,
    platnikkartacentrumaut int DEFAULT NULL, platnikbon int DEFAULT 0, platboncentrumaut int DEFAULT NULL, sprzedazstanymag int DEFAULT 0,
    pwcena int DEFAULT NULL, magazyn int DEFAULT NULL, usuwanieraportow int DEFAULT 0, kredytkupiecki int DEFAULT NULL,
    kredytkupieckitermin int DEFAULT 0, kredytkupieckidni int DEFAULT 0, eksportrozliczen boolean DEFAULT false,
    eksportkpkwwystpo timestamp DEFAULT NULL, wylacznoscmagazynu boolean DEFAULT false, automatycznedokumenty int DEFAULT 0) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE ustawienia_synchronizacji s SET typzestawupodmiotu = coalesce($1, 1), podmiotparam = coalesce($2, ''),
        typzestawutowaru = coalesce($3, 1), towarparam = coalesce($4, ''), towarzdjecia = coalesce($5, false), cennik = $6,
        promocje = coalesce($7, false), przyjeciapza = coalesce($8, false), przyjeciawza = coalesce($9, false),
        pwrwwzawystawionepo = coalesce($10, s.pwrwwzawystawionepo), przyjeciapzv = coalesce($11, false), przyjeciapz = coalesce($12, false),
        importkpz = coalesce($13, 0), przyjeciapw = coalesce($14, false), przyjeciarw = coalesce($15, false), przyjeciamm = coalesce($16, false),
        przyjeciacena = $17, inwentaryzacjacena = $18, grupujparagony = coalesce($19, false), grupowanieopcje = coalesce($20, 0),
        fakturydetaliczne = coalesce($21, 0), platkartacentrumaut = $22, bon = coalesce($23, 0), platboncentrumaut = $24,
        sprzedazstanymag = coalesce($25, 0), pwcena = $26, magazyn = $27, usuwanieraportow = coalesce($28, 0), kredytkupiecki = $29,
        kredytkupieckitermin = coalesce($30, 0), kredytkupieckidni = coalesce($31, 0), eksportrozliczen = coalesce($32, false),
        eksportkpkwwystpo = coalesce($33, s.eksportkpkwwystpo), wylacznoscmagazynu = coalesce($34, false), automatycznedokumenty = coalesce($35, 0)
    WHERE s.id = 1;
END $$;

-- Dictionaries that the synchroniser brings in from the external system (the same tables as
-- zarzadzanie.sql's): currencies, units, features of goods and customers, document categories,
-- the external system's payment forms, the external permissions of a user.
CREATE TABLE IF NOT EXISTS jednostki_miary (symbol text PRIMARY KEY, nazwa text NOT NULL, kwantyfikacja int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS waluty (symbol text PRIMARY KEY, nazwa text NOT NULL, kurs numeric(18, 4));
CREATE TABLE IF NOT EXISTS cechy_towarow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS cechy_towaru (towar_id int NOT NULL REFERENCES twr__towary ON DELETE CASCADE, cecha_id int NOT NULL REFERENCES cechy_towarow, PRIMARY KEY (towar_id, cecha_id));
CREATE TABLE IF NOT EXISTS cechy_podmiotow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS cechy_podmiotu (podmiot_id int NOT NULL REFERENCES pdm__podmioty ON DELETE CASCADE, cecha_id int NOT NULL REFERENCES cechy_podmiotow, PRIMARY KEY (podmiot_id, cecha_id));
CREATE TABLE IF NOT EXISTS kategorie_dokumentow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS formy_platnosci_zewn (id serial PRIMARY KEY, nazwa text NOT NULL, typ int NOT NULL DEFAULT 0,
    termin int NOT NULL DEFAULT 0, instytucja int REFERENCES pdm__podmioty);
ALTER TABLE pdm_uzytkownicy ADD COLUMN IF NOT EXISTS uzt_status boolean NOT NULL DEFAULT true;
ALTER TABLE pdm_uzytkownicy ADD COLUMN IF NOT EXISTS uzt_usuniety boolean NOT NULL DEFAULT false;
ALTER TABLE pdm_uzytkownicy ADD COLUMN IF NOT EXISTS uzt_haslozewn text;
CREATE TABLE IF NOT EXISTS uzytkownicy_uprawnienia_sh (
    uzytkownik_id int NOT NULL REFERENCES pdm_uzytkownicy ON DELETE CASCADE,
    uprawnienie_id int NOT NULL,
    PRIMARY KEY (uzytkownik_id, uprawnienie_id)
);
-- What else the synchroniser keeps of them: a VAT rate's order, a warehouse that tills sell from
-- (mag_pos), whether a cash withdrawal went to the external system.
ALTER TABLE stawki_vat ADD COLUMN IF NOT EXISTS priorytet int NOT NULL DEFAULT 0;
ALTER TABLE mag__magazyny ADD COLUMN IF NOT EXISTS mag_pos boolean NOT NULL DEFAULT false;
ALTER TABLE rozliczenia_kasowe ADD COLUMN IF NOT EXISTS wyeksportowane boolean NOT NULL DEFAULT false;

-- The shop's company (the customer of its first shop) and its head office address:
-- podmiotglownyaktualizuj(@nazwa, @akronim, @symbol, @NIP, @nrRachunku, @bank, @email, @www, @regon, @idZewn),
-- adrescentraliaktualizuj(@telefon, @faks, @ulica, ..., @wojewodztwo 0 for none, @gmina, @skrytka, @powiat).
CREATE OR REPLACE FUNCTION podmiotglownyaktualizuj(nazwa text DEFAULT NULL, akronim text DEFAULT NULL, symbol text DEFAULT NULL,
    nip text DEFAULT NULL, nrrachunku text DEFAULT NULL, bank text DEFAULT NULL, email text DEFAULT NULL, www text DEFAULT NULL,
    regon text DEFAULT NULL, idzewn int DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
DECLARE p int := (SELECT skl_podmiotid FROM pdm_sklepy ORDER BY skl_id LIMIT 1);
BEGIN
    IF p IS NULL THEN
        INSERT INTO pdm__podmioty (pdm_nazwa, pdm_akronim) VALUES ($1, $2) RETURNING pdm_id INTO p;
        INSERT INTO pdm_sklepy (skl_nazwa, skl_podmiotid) VALUES ($1, p);
    END IF;
    UPDATE pdm__podmioty SET pdm_nazwa = $1, pdm_akronim = $2, pdm_symbol = $3, pdm_nip = $4, pdm_rachunekbankowy = $5, pdm_bank = $6,
        pdm_email = $7, pdm_www = $8, pdm_regon = $9, pdm_idzewn = $10
    WHERE pdm_id = p;
END $$;
CREATE OR REPLACE FUNCTION adrescentraliaktualizuj(telefon text DEFAULT NULL, faks text DEFAULT NULL, ulica text DEFAULT NULL,
    nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, kod text DEFAULT NULL, miejscowosc text DEFAULT NULL, poczta text DEFAULT NULL,
    wojewodztwo int DEFAULT NULL, gmina text DEFAULT NULL, skrytka text DEFAULT NULL, powiat text DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
DECLARE p int := (SELECT skl_podmiotid FROM pdm_sklepy ORDER BY skl_id LIMIT 1);
        a int := (SELECT pdm_adresid FROM pdm__podmioty WHERE pdm_id = p);
BEGIN
    IF p IS NULL THEN RAISE EXCEPTION 'Brak podmiotu głównego'; END IF;
    IF a IS NULL THEN
        INSERT INTO adr__adresy DEFAULT VALUES RETURNING adr_id INTO a;
        UPDATE pdm__podmioty SET pdm_adresid = a WHERE pdm_id = p;
    END IF;
    UPDATE adr__adresy SET adr_telefon = $1, adr_faks = $2, adr_ulica = $3, adr_nrdomu = $4, adr_nrlokalu = $5, adr_kod = $6,
        adr_miejscowosc = $7, adr_poczta = $8, adr_wojewodztwoid = nullif($9, 0), adr_gmina = $10, adr_skrytka = $11, adr_powiat = $12
    WHERE adr_id = a;
END $$;
-- adressklepuwstaw(the address, @id OUTPUT): a new address (of the shop, zmienadressklepu(@idAdresu)
-- makes it the shop's; or of a warehouse); adressklepuaktualizuj(@id, ...): a warehouse's address changed.
CREATE OR REPLACE FUNCTION adressklepuwstaw(ulica text DEFAULT NULL, nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, kod text DEFAULT NULL,
    miejscowosc text DEFAULT NULL, telefon text DEFAULT NULL, faks text DEFAULT NULL, poczta text DEFAULT NULL, wojewodztwo int DEFAULT NULL,
    gmina text DEFAULT NULL, skrytka text DEFAULT NULL, powiat text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    INSERT INTO adr__adresy (adr_ulica, adr_nrdomu, adr_nrlokalu, adr_kod, adr_miejscowosc, adr_telefon, adr_faks, adr_poczta,
        adr_wojewodztwoid, adr_gmina, adr_skrytka, adr_powiat)
    VALUES (ulica, nrdomu, nrlokalu, kod, miejscowosc, telefon, faks, poczta, nullif(wojewodztwo, 0), gmina, skrytka, powiat)
    RETURNING adr_id
$$;

-- Users from the external system keep its ids; a new one comes in inactive (@status 0).
CREATE OR REPLACE FUNCTION uzytkownicywstaw(id int DEFAULT NULL, idzewn int DEFAULT NULL, identyfikator text DEFAULT NULL, imie text DEFAULT NULL,
    nazwisko text DEFAULT NULL, status boolean DEFAULT NULL, haslo text DEFAULT NULL, haslofst text DEFAULT NULL, idkasy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO pdm_uzytkownicy (uzt_id, uzt_idzewn, uzt_identyfikator, uzt_login, uzt_imie, uzt_nazwisko, uzt_status, uzt_haslozewn,
        uzt_haslo, uzt_kasaid, uzt_rolaid)
    VALUES (id, idzewn, identyfikator, identyfikator, coalesce(imie, ''), coalesce(nazwisko, ''), status, haslo, coalesce(haslofst, ''), idkasy,
        (SELECT min(r.id) FROM role r));
    SELECT setval(pg_get_serial_sequence('pdm_uzytkownicy', 'uzt_id'), (SELECT max(uzt_id) FROM pdm_uzytkownicy));
$$;
CREATE OR REPLACE FUNCTION uzytkownicyaktualizacja(id int DEFAULT NULL, identyfikator text DEFAULT NULL, imie text DEFAULT NULL,
    nazwisko text DEFAULT NULL, status boolean DEFAULT NULL, haslo text DEFAULT NULL, haslofst text DEFAULT NULL, idkasy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_uzytkownicy SET uzt_identyfikator = $2, uzt_imie = coalesce($3, ''), uzt_nazwisko = coalesce($4, ''), uzt_status = $5,
        uzt_haslozewn = $6, uzt_haslo = coalesce($7, uzt_haslo), uzt_kasaid = $8, uzt_usuniety = false
    WHERE uzt_id = $1;
$$;
-- The price lists and price levels under the names of 018's inline SQL (F_AktualizujNazweCennikaNadrzednego):
-- a price level is the price list row that carries its name in the external system (nazwagt).
CREATE OR REPLACE VIEW cnk__cenniki AS SELECT id AS cnk_id, nazwa AS cnk_nazwa FROM cenniki;
CREATE OR REPLACE VIEW sl_poziomycen AS SELECT id AS pzc_cennikid, nazwa AS pzc_nazwa FROM cenniki WHERE nazwagt IS NOT NULL;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'ustawieniasynchronizacji',
 'SELECT s.promocje AS Promocje, s.wylacznoscmagazynu AS WylacznoscMagazynu, s.automatycznedokumenty AS AutomatyczneDokumenty, c.nazwa AS CennikNazwa, s.cennik AS Cennik, c.waluta AS Waluta, s.typzestawutowaru AS TypZestawuTowaru, s.towarzestaw AS TowarZestaw, s.towarzdjecia AS TowarZdjecia, s.towarparam AS TowarParam, s.typzestawupodmiotu AS TypZestawuPodmiotu, s.podmiotzestaw AS PodmiotZestaw, s.podmiotparam AS PodmiotParam, s.przyjeciapza AS PrzyjeciaPZa, s.przyjeciawza AS PrzyjeciaWZa, s.pwrwwzawystawionepo AS PWRWWZaWystawionePo, s.przyjeciapzv AS PrzyjeciaPZv, s.przyjeciapz AS PrzyjeciaPZ, s.importkpz AS ImportKPZ, s.przyjeciapw AS PrzyjeciaPW, s.przyjeciarw AS PrzyjeciaRW, s.przyjeciamm AS PrzyjeciaMM, s.przyjeciacena AS PrzyjecieCenaId, cp.nazwa AS PrzyjecieCenaNazwa, s.inwentaryzacjacena AS InwentCenaId, ci.nazwa AS InwentCenaNazwa, s.grupujparagony AS GrupujParagony, s.grupowanieopcje AS GrupowanieOpcje, s.fakturydetaliczne AS FakturyDetaliczne, s.kredytkupieckitermin AS KredytKupieckiTermin, s.kredytkupiecki AS KredytKupiecki, fk.termin AS KredytKupieckiPowiazanaTermin, s.kredytkupieckidni AS KredytKupieckiDni, s.platkartacentrumaut AS PlatKartaCentrumAutId, s.bon AS Bon, s.platboncentrumaut AS PlatBonCentrumAutId, s.pwcena AS PWCenaId, cw.nazwa AS PWCenaNazwa, m.mag_Id AS MagazynId, m.mag_Nazwa AS MagazynNazwa, m.mag_Symbol AS MagazynSymbol, s.usuwanieraportow AS UsuwanieRaportow, s.eksportrozliczen AS EksportRozliczen, s.eksportkpkwwystpo AS EksportKPKWWystPo FROM ustawienia_synchronizacji s LEFT JOIN cenniki c ON c.nazwagt = s.cennik LEFT JOIN ceny_zakupu cp ON cp.id = s.przyjeciacena LEFT JOIN ceny_zakupu ci ON ci.id = s.inwentaryzacjacena LEFT JOIN ceny_zakupu cw ON cw.id = s.pwcena LEFT JOIN formy_platnosci_zewn fk ON fk.id = s.kredytkupiecki LEFT JOIN mag__Magazyny m ON m.mag_Id = s.magazyn WHERE s.id = 1', 1),
('SynchroForest', 'ustawsychroobiektowspecjalnych', 'ustawsychroobiektowspecjalnych', 2),
('Forest', 'ustawsychroobiektowspecjalnych', 'ustawsychroobiektowspecjalnych', 2),
-- The names of the goods' features (typobiektu 2, typZestawu 6) or groups (7), the customers'
-- features (1, 7) or groups (1, 8), whose ids are listed.
('SynchroForest', 'zwrocnazwyzid',
 'SELECT x.id AS Id, x.nazwa AS Nazwa FROM (SELECT 2 AS obiekt, 6 AS zestaw, id, nazwa FROM cechy_towarow UNION ALL SELECT 2, 7, id, nazwa FROM grupy_towarow UNION ALL SELECT 1, 7, id, nazwa FROM cechy_podmiotow UNION ALL SELECT 1, 8, id, nazwa FROM grupy_podmiotow) x WHERE x.obiekt = @typobiektu AND x.zestaw = @typZestawu AND x.id::text = ANY (string_to_array(replace(@idy, '' '', ''''), '','')) ORDER BY x.id', 1),
('SynchroForest', 'parametrysprzedazy',
 'SELECT v.*, c.nazwa AS cennikglownynazwa, p.prm_PWAutomatyczne AS PWautomatyczne, p.prm_TypArchitektury AS TypArchitektury, p.prm_SciezkaEdytoraXml AS SciezkaEdytoraXml FROM v_ParametrySprzedazy v CROSS JOIN fst_Parametry p LEFT JOIN cenniki c ON c.id = p.prm_CennikGlowny WHERE p.prm_Id = 1', 1),
('SynchroForest', 'waluty', 'SELECT symbol AS Symbol, nazwa AS Nazwa FROM waluty ORDER BY symbol', 1),
('SynchroForest', 'walutywstaw', 'INSERT INTO waluty (symbol, nazwa) VALUES (@symbol, @nazwa)', 1),
('SynchroForest', 'walutyaktualizuj', 'UPDATE waluty SET nazwa = @nazwa WHERE symbol = @symbol', 1),
-- The current rate of each currency of the till's payment forms (what a cash withdrawal names).
('SynchroForest', 'kursywalut', 'SELECT DISTINCT ON (waluta) waluta AS Symbol, kurs AS Kurs, zmieniony AS Data FROM formy_platnosci ORDER BY waluta, zmieniony DESC', 1),
('SynchroForest', 'dokumentykasowedoeksportu',
 'SELECT r.id AS Id, r.czas AS DataWystawienia, sum(p.kwota) AS Kwota, min(f.waluta) AS IdWaluty, coalesce(r.uwagi, '''') AS Uwagi, coalesce(r.zlecajacy_id, s.uzytkownik_id) AS ZlecajacyId, r.kasa_id AS KasaId FROM rozliczenia_kasowe r JOIN sesje s ON s.id = r.sesja_id JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id JOIN formy_platnosci f ON f.id = p.forma_id WHERE r.typ = 3 AND NOT r.wyeksportowane AND @wszystkie = 1 AND r.czas >= @dataOd GROUP BY r.id, s.uzytkownik_id ORDER BY r.id', 1),
('SynchroForest', 'aktualizacjaiddokkasowych', 'UPDATE rozliczenia_kasowe SET wyeksportowane = true WHERE id = @idPobrania', 1),
('SynchroForest', 'formyplatnosci', 'SELECT id AS Id, nazwa AS Nazwa, termin AS Termin, typ AS Typ, instytucja AS Instytucja FROM formy_platnosci_zewn ORDER BY id', 1),
('SynchroForest', 'formyplatnosciwstaw', 'INSERT INTO formy_platnosci_zewn (id, nazwa, termin, typ, instytucja) VALUES (@id, @nazwa, @termin, @typ, @instytucja)', 1),
('SynchroForest', 'formyplatnosciaktualizuj', 'UPDATE formy_platnosci_zewn SET nazwa = @nazwa, termin = @termin, typ = @typ, instytucja = @instytucja WHERE id = @id', 1),
('SynchroForest', 'usunformezewn', 'DELETE FROM formy_platnosci_zewn WHERE id = @id', 1),
('SynchroForest', 'jednostkimiary', 'SELECT symbol AS Symbol, nazwa AS Nazwa, kwantyfikacja AS Kwantyfikacja FROM jednostki_miary ORDER BY symbol', 1),
('SynchroForest', 'jednostkimiarywstaw', 'INSERT INTO jednostki_miary (symbol, nazwa, kwantyfikacja) VALUES (@symbol, @nazwa, @kwantyfikacja)', 1),
('SynchroForest', 'stawkivat', 'SELECT id AS Id, nazwa AS Nazwa, stawka AS Procent, symbol AS Symbol, priorytet AS Priorytet FROM stawki_vat ORDER BY id', 1),
('SynchroForest', 'stawkivatwstaw', 'INSERT INTO stawki_vat (id, symbol, nazwa, priorytet, stawka) VALUES (@id, @symbol, @nazwa, @priorytet, @procent)', 1),
('SynchroForest', 'stawkivataktualizuj', 'UPDATE stawki_vat SET symbol = @symbol, nazwa = @nazwa, priorytet = @priorytet, stawka = @procent WHERE id = @id', 1),
('SynchroForest', 'grupytw', 'SELECT id AS Id, nazwa AS Nazwa, zdjecie AS Zdjecie, priorytet AS Priorytet FROM grupy_towarow ORDER BY id', 1),
('SynchroForest', 'grupytwwstaw', 'INSERT INTO grupy_towarow (id, nazwa, priorytet, zdjecie) VALUES (@id, @nazwa, @priorytet, @zdjecie)', 1),
('SynchroForest', 'grupytwaktualizuj', 'UPDATE grupy_towarow SET nazwa = @nazwa, priorytet = @priorytet, zdjecie = @zdjecie WHERE id = @id', 1),
('SynchroForest', 'grupypd', 'SELECT id AS Id, nazwa AS Nazwa FROM grupy_podmiotow ORDER BY id', 1),
('SynchroForest', 'grupypdwstaw', 'INSERT INTO grupy_podmiotow (id, nazwa) VALUES (@id, @nazwa)', 1),
('SynchroForest', 'grupypdaktualizuj', 'UPDATE grupy_podmiotow SET nazwa = @nazwa WHERE id = @id', 1),
('SynchroForest', 'kontrahentgrupowywstaw', 'kontrahentgrupowywstaw', 2),
('SynchroForest', 'cechytw', 'SELECT id AS Id, nazwa AS Nazwa FROM cechy_towarow ORDER BY id', 1),
('SynchroForest', 'cechytwwstaw', 'INSERT INTO cechy_towarow (id, nazwa) VALUES (@id, @nazwa)', 1),
('SynchroForest', 'cechytwaktualizuj', 'UPDATE cechy_towarow SET nazwa = @nazwa WHERE id = @id', 1),
('SynchroForest', 'cechypd', 'SELECT id AS Id, nazwa AS Nazwa FROM cechy_podmiotow ORDER BY id', 1),
('SynchroForest', 'cechypdwstaw', 'INSERT INTO cechy_podmiotow (id, nazwa) VALUES (@id, @nazwa)', 1),
('SynchroForest', 'cechypdaktualizuj', 'UPDATE cechy_podmiotow SET nazwa = @nazwa WHERE id = @id', 1),
('SynchroForest', 'kategorie', 'SELECT id AS Id, nazwa AS Nazwa FROM kategorie_dokumentow ORDER BY id', 1),
('SynchroForest', 'kategoriewstaw', 'INSERT INTO kategorie_dokumentow (id, nazwa) VALUES (@id, @nazwa)', 1),
('SynchroForest', 'kategorieaktualizuj', 'UPDATE kategorie_dokumentow SET nazwa = @nazwa WHERE id = @id', 1),
('SynchroForest', 'magazyny',
 'SELECT m.mag_Id AS Id, m.mag_Nazwa AS Nazwa, m.mag_Symbol AS Symbol, m.mag_Opis AS Opis, m.mag_POS AS czyPOS, m.mag_Glowny AS czyGlowny, a.adr_Ulica AS Ulica, a.adr_NrDomu AS NrDomu, a.adr_NrLokalu AS NrLokalu, a.adr_Kod AS Kod, a.adr_Miejscowosc AS Miejscowosc, m.mag_adr_Id AS adrId FROM mag__Magazyny m LEFT JOIN adr__Adresy a ON a.adr_Id = m.mag_adr_Id ORDER BY m.mag_Id', 1),
('SynchroForest', 'magazynywstaw', 'INSERT INTO mag__Magazyny (mag_Id, mag_Nazwa, mag_Symbol, mag_Glowny, mag_Opis, mag_POS, mag_adr_Id) VALUES (@id, @nazwa, @symbol, @glowny, @opis, @posowy, @adrId)', 1),
('SynchroForest', 'magazynyaktualizuj', 'UPDATE mag__Magazyny SET mag_Nazwa = @nazwa, mag_Symbol = @symbol, mag_Glowny = @glowny, mag_Opis = @opis, mag_POS = @posowy, mag_adr_Id = @magAdrId, mag_sync_Data = LOCALTIMESTAMP WHERE mag_Id = @id', 1),
('SynchroForest', 'danemagazynow',
 'SELECT m.mag_Id AS Id, m.mag_Symbol AS Symbol, m.mag_Nazwa AS Nazwa, m.mag_Opis AS Opis, m.mag_Glowny AS Glowny, m.mag_sync_Data AS Data, a.adr_Ulica AS Ulica, a.adr_NrDomu AS NrDomu, a.adr_NrLokalu AS NrLokalu, a.adr_Miejscowosc AS Miejscowosc, a.adr_Kod AS Kod FROM mag__Magazyny m LEFT JOIN adr__Adresy a ON a.adr_Id = m.mag_adr_Id ORDER BY m.mag_Id', 1),
('SynchroForest', 'magazynglowny', 'SELECT mag_Id AS Id, mag_Symbol AS Symbol, mag_Nazwa AS Nazwa, mag_Opis AS Opis, mag_Glowny AS Glowny FROM mag__Magazyny WHERE mag_Glowny', 1),
('SynchroForest', 'adressklepuwstaw', 'adressklepuwstaw', 2),
('SynchroForest', 'adressklepuaktualizuj', 'UPDATE adr__Adresy SET adr_Ulica = @ulica, adr_NrDomu = @nrDomu, adr_NrLokalu = @nrLokalu, adr_Kod = @kod, adr_Miejscowosc = @miejscowosc WHERE adr_Id = @id', 1),
('SynchroForest', 'zmienadressklepu', 'UPDATE pdm_Sklepy SET skl_AdresId = @idAdresu WHERE skl_Id = (SELECT min(skl_Id) FROM pdm_Sklepy)', 1),
('SynchroForest', 'listakas', 'SELECT ks_Id AS Id, ks_Nazwa AS Nazwa, ks_Symbol AS Symbol, ks_Opis AS Opis FROM pdm_Kasy ORDER BY ks_Id', 1),
('SynchroForest', 'kasydodaj', 'INSERT INTO pdm_Kasy (ks_Id, ks_Symbol, ks_Nazwa, ks_Opis) VALUES (@id, @symbol, @nazwa, @opis)', 1),
('SynchroForest', 'kasyaktualizuj', 'UPDATE pdm_Kasy SET ks_Symbol = @symbol, ks_Nazwa = @nazwa, ks_Opis = @opis WHERE ks_Id = @id', 1),
-- The external system's price levels: the price lists that follow them (cenniki.nazwagt).
('SynchroForest', 'poziomycengt', 'SELECT nazwagt AS PoleGT, nazwa AS Nazwa, waluta AS Waluta FROM cenniki WHERE nazwagt IS NOT NULL ORDER BY id', 1),
('SynchroForest', 'poziomycengtaktualizuj', 'UPDATE cenniki SET nazwa = @nazwa, waluta = @waluta WHERE nazwagt = @poleGT', 1),
('SynchroForest', 'idcennikapoziomuceny', 'SELECT id AS Id FROM cenniki WHERE nazwagt = @poleGt', 1),
('SynchroForest', 'podmiotglowny',
 'SELECT p.pdm_Akronim AS akronim, p.pdm_IdZewn AS IdZewn, p.pdm_Regon AS regon, p.pdm_RachunekBankowy AS Rachbankowy, p.pdm_Www AS www, p.pdm_Email AS email, p.pdm_Nazwa AS nazwa, p.pdm_Nip AS Nip, p.pdm_Symbol AS symbol, p.pdm_Bank AS bank FROM pdm_Sklepy s JOIN pdm__Podmioty p ON p.pdm_Id = s.skl_PodmiotId ORDER BY s.skl_Id LIMIT 1', 1),
('SynchroForest', 'podmiotglownyaktualizuj', 'podmiotglownyaktualizuj', 2),
('SynchroForest', 'adrescentrali',
 'SELECT a.adr_Telefon AS telefon, a.adr_Faks AS faks, a.adr_Ulica AS ulica, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrLokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_WojewodztwoId AS Wojewodztwo, a.adr_Kod AS kod, a.adr_Gmina AS gmina, a.adr_Miejscowosc AS miejscowosc, a.adr_Skrytka AS skrytka FROM pdm_Sklepy s JOIN pdm__Podmioty p ON p.pdm_Id = s.skl_PodmiotId JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId ORDER BY s.skl_Id LIMIT 1', 1),
('SynchroForest', 'adrescentraliaktualizuj', 'adrescentraliaktualizuj', 2),
('SynchroForest', 'adressklepu',
 'SELECT a.adr_Telefon AS telefon, a.adr_Faks AS faks, a.adr_Ulica AS ulica, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrLokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_WojewodztwoId AS Wojewodztwo, a.adr_Kod AS kod, a.adr_Gmina AS gmina, a.adr_Miejscowosc AS miejscowosc, a.adr_Skrytka AS skrytka FROM pdm_Sklepy s JOIN adr__Adresy a ON a.adr_Id = s.skl_AdresId ORDER BY s.skl_Id LIMIT 1', 1),
('SynchroForest', 'uzytkownicy',
 'SELECT uzt_Id AS Id, uzt_Identyfikator AS Identyfikator, uzt_Nazwisko AS Nazwisko, uzt_Imie AS Imie, uzt_Status AS status, uzt_Login AS Login, uzt_HasloZewn AS Haslo, uzt_Haslo AS HasloFST, uzt_KasaId AS IdKasy FROM pdm_Uzytkownicy WHERE NOT uzt_Usuniety ORDER BY uzt_Id', 1),
('SynchroForest', 'uzytkownicyuprawnienia', 'SELECT uzytkownik_id AS UzytkownikId, uprawnienie_id AS UprawnienieId FROM uzytkownicy_uprawnienia_sh ORDER BY uzytkownik_id, uprawnienie_id', 1),
('SynchroForest', 'uzytkownicywstaw', 'uzytkownicywstaw', 2),
('SynchroForest', 'uzytkownicyaktualizacja', 'uzytkownicyaktualizacja', 2),
-- @Usun 1: the user is gone from the external system, else only blocked.
('SynchroForest', 'uzytkownicyzablokuj', 'UPDATE pdm_Uzytkownicy SET uzt_Status = false, uzt_Usuniety = (@Usun = 1) WHERE uzt_Id = @id', 1),
('SynchroForest', 'uzytkownicywyczyscuprawnienia', 'DELETE FROM uzytkownicy_uprawnienia_sh WHERE uzytkownik_id = @uzytkownikId', 1),
('SynchroForest', 'uzytkownicywstawuprawnienie', 'INSERT INTO uzytkownicy_uprawnienia_sh (uzytkownik_id, uprawnienie_id) VALUES (@uzytkownikId, @uprawnienieId)', 1)
ON CONFLICT DO NOTHING;

-- kontrahentgrupowywstaw(@nazwa, @symbol, @akronim, @program, @id OUTPUT): the customer that stands for
-- a customer group (its programme is the group's id).
CREATE OR REPLACE FUNCTION kontrahentgrupowywstaw(nazwa text DEFAULT NULL, symbol text DEFAULT NULL, akronim text DEFAULT NULL,
    program int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    INSERT INTO pdm__podmioty (pdm_nazwa, pdm_symbol, pdm_akronim, pdm_program) VALUES (nazwa, symbol, akronim, program) RETURNING pdm_id
$$;

-- Goods from the external system keep its ids (twr__Towary of forest.sql, with the columns that
-- zarzadzanie.sql adds alike); twr_nrzmiany: the external system's change number of the goods
-- as last brought in, twr_zdjecieidzewn: of its picture, twr_kto: the user whose run changed them.
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_aktywny boolean NOT NULL DEFAULT true;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_stanzewn numeric(18, 4);
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_oplataid int REFERENCES twr__towary;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_oplatarecyklingowa boolean NOT NULL DEFAULT false;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_oplatapodlegajacavat boolean NOT NULL DEFAULT false;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_nrzmiany int;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_zdjecieidzewn int;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_miniatura bytea;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_kto int;
ALTER TABLE twr__towary ADD COLUMN IF NOT EXISTS twr_zmieniony timestamp;
-- The XML lists that the synchroniser sends: <Root><elem a="" .../>...</Root>, its declaration dropped.
CREATE OR REPLACE FUNCTION xml_elementy(tekst text) RETURNS SETOF xml LANGUAGE sql IMMUTABLE AS $$
    SELECT unnest(xpath('/*/elem', regexp_replace(tekst, '^<\?xml[^>]*\?>', '')::xml))
$$;
CREATE OR REPLACE FUNCTION xml_atrybut(e xml, nazwa text) RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT (xpath('/elem/@' || nazwa, e))[1]::text
$$;

-- towarywstaw / towarywstaw1.20 and towaryaktualizuj / towaryaktualizuj1.20 (@id, @symbol, @typ, ...,
-- @nrZmiany, or the picture @zdjecie and @miniatura in the 1.20 forms, which carry no change numbers).
CREATE OR REPLACE FUNCTION towarywstaw(id int DEFAULT NULL, symbol text DEFAULT NULL, typ int DEFAULT NULL, nazwa text DEFAULT NULL,
    nazwafiskalna text DEFAULT NULL, opis text DEFAULT NULL, jednmiary text DEFAULT NULL, kodkresk text DEFAULT NULL, plu text DEFAULT NULL,
    dowazenia boolean DEFAULT NULL, cenaotwarta boolean DEFAULT NULL, stanmagsyszewn numeric DEFAULT NULL, widoczny boolean DEFAULT NULL,
    grupaid int DEFAULT NULL, powiazany int DEFAULT NULL, pkwiu text DEFAULT NULL, kto int DEFAULT NULL, stawkavat int DEFAULT NULL,
    oplata boolean DEFAULT NULL, powiazanaoplata int DEFAULT NULL, oplatapodlegavat boolean DEFAULT NULL, nrzmiany int DEFAULT NULL,
    zdjecie bytea DEFAULT NULL, miniatura bytea DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO twr__towary (twr_id, twr_symbol, twr_typ, twr_nazwa, twr_nazwafiskalna, twr_opis, twr_jednostka, twr_kod, twr_plu, twr_dowazenia,
        twr_cenaotwarta, twr_stanzewn, twr_aktywny, twr_grupaid, twr_opakowanieid, twr_pkwiu, twr_kto, twr_vatid, twr_oplatarecyklingowa,
        twr_oplataid, twr_oplatapodlegajacavat, twr_nrzmiany, twr_zdjecie, twr_miniatura, twr_zmieniony)
    VALUES (id, symbol, coalesce(typ, 1), nazwa, nazwafiskalna, opis, coalesce(jednmiary, 'szt.'), kodkresk, plu, coalesce(dowazenia, false),
        coalesce(cenaotwarta, false), stanmagsyszewn, coalesce(widoczny, true), grupaid, powiazany, pkwiu, kto, stawkavat, coalesce(oplata, false),
        powiazanaoplata, coalesce(oplatapodlegavat, false), nullif(nrzmiany, -1), zdjecie, miniatura, LOCALTIMESTAMP);
    SELECT setval(pg_get_serial_sequence('twr__towary', 'twr_id'), (SELECT max(twr_id) FROM twr__towary));
$$;
CREATE OR REPLACE FUNCTION towaryaktualizuj(id int DEFAULT NULL, symbol text DEFAULT NULL, typ int DEFAULT NULL, nazwa text DEFAULT NULL,
    nazwafiskalna text DEFAULT NULL, opis text DEFAULT NULL, jednmiary text DEFAULT NULL, kodkresk text DEFAULT NULL,
    stanmagsyszewn numeric DEFAULT NULL, widoczny boolean DEFAULT NULL, grupaid int DEFAULT NULL, powiazany int DEFAULT NULL, pkwiu text DEFAULT NULL,
    plu text DEFAULT NULL, dowazenia boolean DEFAULT NULL, cenaotwarta boolean DEFAULT NULL, kto int DEFAULT NULL, stawkavat int DEFAULT NULL,
    oplata boolean DEFAULT NULL, powiazanaoplata int DEFAULT NULL, oplatapodlegavat boolean DEFAULT NULL, nrzmiany int DEFAULT NULL,
    zdjecie bytea DEFAULT NULL, miniatura bytea DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE twr__towary SET twr_symbol = $2, twr_typ = coalesce($3, twr_typ), twr_nazwa = $4, twr_nazwafiskalna = $5, twr_opis = $6,
        twr_jednostka = coalesce($7, twr_jednostka), twr_kod = $8, twr_stanzewn = $9, twr_aktywny = coalesce($10, true), twr_grupaid = $11,
        twr_opakowanieid = $12, twr_pkwiu = $13, twr_plu = $14, twr_dowazenia = coalesce($15, false), twr_cenaotwarta = coalesce($16, false),
        twr_kto = $17, twr_vatid = coalesce($18, twr_vatid), twr_oplatarecyklingowa = coalesce($19, false), twr_oplataid = $20,
        twr_oplatapodlegajacavat = coalesce($21, false), twr_nrzmiany = coalesce(nullif($22, -1), twr_nrzmiany),
        twr_zdjecie = CASE WHEN $22 IS NULL THEN $23 ELSE twr_zdjecie END, twr_miniatura = CASE WHEN $22 IS NULL THEN $24 ELSE twr_miniatura END,
        twr_zmieniony = LOCALTIMESTAMP
    WHERE twr_id = $1;
$$;
CREATE OR REPLACE FUNCTION twcechawstaw(towarid int DEFAULT NULL, xml text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM cechy_towaru WHERE towar_id = towarid;
    INSERT INTO cechy_towaru (towar_id, cecha_id) SELECT towarid, xml_atrybut(e, 'cecha')::int FROM xml_elementy(xml) e ON CONFLICT DO NOTHING;
$$;

-- Customers from the external system (pdm__Podmioty of forest.sql, by pdm_IdZewn, with the columns
-- that zarzadzanie.sql adds alike); pdm_pracownik: the name of its usual salesman there;
-- pdm_synchro: when the synchroniser last wrote it, so that later changes at the till (zmieniony)
-- go out (podmiotydoaktualizacji), as do customers that the till added (podmiotydoeksportu).
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_aktywny boolean NOT NULL DEFAULT true;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_indywidualny boolean NOT NULL DEFAULT false;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_nrdowodu text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_organwyd text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_datawydania timestamp;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_nrkarty text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_centrumkarta int;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_centrumraty int;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_rabat numeric(5, 2) NOT NULL DEFAULT 0;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_zdjecie bytea;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_pracownik text;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS pdm_synchro timestamp;
ALTER TABLE pdm__podmioty ADD COLUMN IF NOT EXISTS zmieniony timestamp NOT NULL DEFAULT LOCALTIMESTAMP;
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_trigger WHERE tgname = 'podmioty_zmienione') THEN
        CREATE TRIGGER podmioty_zmienione BEFORE INSERT OR UPDATE ON pdm__podmioty FOR EACH ROW EXECUTE FUNCTION ustaw_zmieniony();
    END IF;
END $$;
CREATE OR REPLACE FUNCTION podmiotywstaw(ulica text DEFAULT NULL, faks text DEFAULT NULL, gmina text DEFAULT NULL, kod text DEFAULT NULL,
    miejscowosc text DEFAULT NULL, nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, poczta text DEFAULT NULL, powiat text DEFAULT NULL,
    skrytka text DEFAULT NULL, telefon text DEFAULT NULL, wojewodztwo int DEFAULT NULL, akronim text DEFAULT NULL, aktywny boolean DEFAULT NULL,
    bank text DEFAULT NULL, rabat numeric DEFAULT NULL, datawyd timestamp DEFAULT NULL, detaliczny boolean DEFAULT NULL, email text DEFAULT NULL,
    nazwa text DEFAULT NULL, pracownik text DEFAULT NULL, nip text DEFAULT NULL, nrdowodu text DEFAULT NULL, rachbankowy text DEFAULT NULL,
    opis text DEFAULT NULL, organwyd text DEFAULT NULL, pesel text DEFAULT NULL, www text DEFAULT NULL, program int DEFAULT NULL,
    regon text DEFAULT NULL, symbol text DEFAULT NULL, idzewn int DEFAULT NULL, zdjecie bytea DEFAULT NULL, centrumkarty int DEFAULT NULL,
    centrumraty int DEFAULT NULL, kredytkupiecki boolean DEFAULT false, czyuproszczony boolean DEFAULT false, nrkarty text DEFAULT NULL,
    kodkarty text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    WITH a AS (INSERT INTO adr__adresy (adr_ulica, adr_faks, adr_gmina, adr_kod, adr_miejscowosc, adr_nrdomu, adr_nrlokalu, adr_poczta,
                   adr_powiat, adr_skrytka, adr_telefon, adr_wojewodztwoid)
               VALUES (ulica, faks, gmina, kod, miejscowosc, nrdomu, nrlokalu, poczta, powiat, skrytka, telefon, nullif(wojewodztwo, 0))
               RETURNING adr_id)
    INSERT INTO pdm__podmioty (pdm_adresid, pdm_akronim, pdm_aktywny, pdm_bank, pdm_rabat, pdm_datawydania, pdm_detaliczny, pdm_email, pdm_nazwa,
        pdm_pracownik, pdm_nip, pdm_nrdowodu, pdm_rachunekbankowy, pdm_opis, pdm_organwyd, pdm_pesel, pdm_www, pdm_program, pdm_regon,
        pdm_symbol, pdm_idzewn, pdm_zdjecie, pdm_centrumkarta, pdm_centrumraty, pdm_kredytkupiecki, pdm_uproszczony, pdm_nrkarty,
        pdm_kodkarty, pdm_synchro)
    SELECT a.adr_id, coalesce(akronim, ''), coalesce(aktywny, true), bank, coalesce(rabat, 0), datawyd, coalesce(detaliczny, false), email,
        coalesce(nazwa, ''), pracownik, nip, nrdowodu, rachbankowy, opis, organwyd, pesel, www, program, regon, symbol, idzewn, zdjecie,
        centrumkarty, centrumraty, coalesce(kredytkupiecki, false), coalesce(czyuproszczony, false), nrkarty, kodkarty, LOCALTIMESTAMP
    FROM a
    RETURNING pdm_id
$$;
CREATE OR REPLACE FUNCTION podmiotyaktualizuj(ulica text DEFAULT NULL, faks text DEFAULT NULL, gmina text DEFAULT NULL, kod text DEFAULT NULL,
    miejscowosc text DEFAULT NULL, nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, poczta text DEFAULT NULL, powiat text DEFAULT NULL,
    skrytka text DEFAULT NULL, telefon text DEFAULT NULL, wojewodztwo int DEFAULT NULL, aktywny boolean DEFAULT NULL, rabat numeric DEFAULT NULL,
    akronim text DEFAULT NULL, bank text DEFAULT NULL, datawyd timestamp DEFAULT NULL, detaliczny boolean DEFAULT NULL, email text DEFAULT NULL,
    nazwa text DEFAULT NULL, pracownik text DEFAULT NULL, nip text DEFAULT NULL, nrdowodu text DEFAULT NULL, rachbankowy text DEFAULT NULL,
    opis text DEFAULT NULL, organwyd text DEFAULT NULL, pesel text DEFAULT NULL, www text DEFAULT NULL, program int DEFAULT NULL,
    regon text DEFAULT NULL, symbol text DEFAULT NULL, idzewn int DEFAULT NULL, zdjecie bytea DEFAULT NULL, centrumkarty int DEFAULT NULL,
    centrumraty int DEFAULT NULL, kredytkupiecki boolean DEFAULT false, czyuproszczony boolean DEFAULT false, nrkarty text DEFAULT NULL,
    kodkarty text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE adr__adresy SET adr_ulica = $1, adr_faks = $2, adr_gmina = $3, adr_kod = $4, adr_miejscowosc = $5, adr_nrdomu = $6, adr_nrlokalu = $7,
        adr_poczta = $8, adr_powiat = $9, adr_skrytka = $10, adr_telefon = $11, adr_wojewodztwoid = nullif($12, 0)
    WHERE adr_id IN (SELECT pdm_adresid FROM pdm__podmioty WHERE pdm_idzewn = $32);
    UPDATE pdm__podmioty SET pdm_aktywny = coalesce($13, true), pdm_rabat = coalesce($14, 0), pdm_akronim = coalesce($15, ''), pdm_bank = $16,
        pdm_datawydania = $17, pdm_detaliczny = coalesce($18, false), pdm_email = $19, pdm_nazwa = coalesce($20, ''), pdm_pracownik = $21,
        pdm_nip = $22, pdm_nrdowodu = $23, pdm_rachunekbankowy = $24, pdm_opis = $25, pdm_organwyd = $26, pdm_pesel = $27, pdm_www = $28,
        pdm_program = $29, pdm_regon = $30, pdm_symbol = $31, pdm_zdjecie = $33, pdm_centrumkarta = $34, pdm_centrumraty = $35,
        pdm_kredytkupiecki = coalesce($36, false), pdm_uproszczony = coalesce($37, false), pdm_nrkarty = $38, pdm_kodkarty = $39,
        pdm_synchro = LOCALTIMESTAMP
    WHERE pdm_idzewn = $32;
$$;
CREATE OR REPLACE FUNCTION pdcechawstaw(podmiotid int DEFAULT NULL, xml text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM cechy_podmiotu WHERE podmiot_id = podmiotid;
    INSERT INTO cechy_podmiotu (podmiot_id, cecha_id) SELECT podmiotid, xml_atrybut(e, 'cecha')::int FROM xml_elementy(xml) e ON CONFLICT DO NOTHING;
$$;

-- Price lists: a main one (following one of the external system's price levels) and its child
-- lists, one per customer group, at a discount of rabatprocentowy percent; the prices' discount.
ALTER TABLE cenniki ADD COLUMN IF NOT EXISTS nadrzedny int REFERENCES cenniki ON DELETE CASCADE;
ALTER TABLE cenniki ADD COLUMN IF NOT EXISTS grupapd int;
ALTER TABLE cenniki ADD COLUMN IF NOT EXISTS rabatprocentowy numeric(18, 4) NOT NULL DEFAULT 0;
ALTER TABLE cenniki ADD COLUMN IF NOT EXISTS kto int;
ALTER TABLE ceny ADD COLUMN IF NOT EXISTS rabat numeric(18, 4) NOT NULL DEFAULT 0;
ALTER TABLE ceny ADD COLUMN IF NOT EXISTS zablokowana boolean NOT NULL DEFAULT false;
-- cenywstaw(@cennik, @XML <Ceny><elem towarId="" netto="" brutto="" rabat=""/>...</Ceny>).
CREATE OR REPLACE FUNCTION cenywstaw(cennik int DEFAULT NULL, xml text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO ceny (cennik_id, towar_id, netto, brutto, rabat)
    SELECT cennik, xml_atrybut(e, 'towarId')::int, xml_atrybut(e, 'netto')::numeric, xml_atrybut(e, 'brutto')::numeric,
        coalesce(xml_atrybut(e, 'rabat')::numeric, 0)
    FROM xml_elementy(xml) e
    ON CONFLICT (cennik_id, towar_id) DO UPDATE SET netto = EXCLUDED.netto, brutto = EXCLUDED.brutto, rabat = EXCLUDED.rabat
        WHERE NOT ceny.zablokowana;
$$;
-- cennikaktualizacja(@cennik): the child lists of the price list follow its prices less their discount.
CREATE OR REPLACE FUNCTION cennikaktualizacja(cennik int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO ceny (cennik_id, towar_id, netto, brutto, rabat)
    SELECT d.id, c.towar_id, round(c.netto * (100 - d.rabatprocentowy) / 100, 2), round(c.brutto * (100 - d.rabatprocentowy) / 100, 2), d.rabatprocentowy
    FROM cenniki d JOIN ceny c ON c.cennik_id = d.nadrzedny WHERE d.nadrzedny = cennik
    ON CONFLICT (cennik_id, towar_id) DO UPDATE SET netto = EXCLUDED.netto, brutto = EXCLUDED.brutto, rabat = EXCLUDED.rabat
        WHERE NOT ceny.zablokowana;
$$;
CREATE OR REPLACE FUNCTION cenniknadrzednywstaw(nazwa text DEFAULT NULL, waluta text DEFAULT NULL, kto int DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    INSERT INTO cenniki (nazwa, waluta, kto) VALUES (nazwa, coalesce(waluta, 'PLN'), kto) RETURNING id
$$;
-- cennikipodrzedneusun(@cennik): a child list goes with its prices; wyczysccennikipodrzedne(@idCennikaFst): all of a list's.
CREATE OR REPLACE FUNCTION cennikipodrzedneusun(cennik int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM ceny WHERE cennik_id IN (SELECT id FROM cenniki WHERE id = cennik AND nadrzedny IS NOT NULL);
    DELETE FROM cenniki WHERE id = cennik AND nadrzedny IS NOT NULL;
$$;
CREATE OR REPLACE FUNCTION wyczysccennikipodrzedne(idcennikafst int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM ceny WHERE cennik_id IN (SELECT id FROM cenniki WHERE nadrzedny = idcennikafst);
    DELETE FROM cenniki WHERE nadrzedny = idcennikafst;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'towarywstaw', 'towarywstaw', 2),
('SynchroForest', 'towarywstaw1.20', 'towarywstaw', 2),
('SynchroForest', 'towaryaktualizuj', 'towaryaktualizuj', 2),
('SynchroForest', 'towaryaktualizuj1.20', 'towaryaktualizuj', 2),
('SynchroForest', 'towaryzablokuj', 'UPDATE twr__Towary SET twr_Aktywny = @widoczny, twr_Kto = @kto, twr_Zmieniony = LOCALTIMESTAMP WHERE twr_Id = @id', 1),
('SynchroForest', 'zdjecietwaktualizuj', 'UPDATE twr__Towary SET twr_Zdjecie = @zdjecie, twr_Miniatura = @miniatura, twr_ZdjecieIdZewn = @zdjecieIdZewn WHERE twr_Id = @id', 1),
('SynchroForest', 'twcechawstaw', 'twcechawstaw', 2),
('SynchroForest', 'towary',
 'SELECT t.twr_Id AS ID, t.twr_Typ AS Typ, t.twr_Symbol AS Symbol, t.twr_GrupaId AS grupaId, t.twr_OpakowanieId AS powiazany, t.twr_Nazwa AS nazwa, t.twr_NazwaFiskalna AS nazwafiskalna, t.twr_Opis AS Opis, t.twr_Kod AS Kodkresk, t.twr_Aktywny AS Dostepnosc, t.twr_VatId AS vatId, t.twr_Jednostka AS jednostka, t.twr_PKWiU AS pkwiu, t.twr_PLU AS plu, t.twr_CenaOtwarta AS cenaotwarta, t.twr_DoWazenia AS dowazenia, t.twr_OplataRecyklingowa AS OplataDodatkowa, t.twr_OplataId AS PowiazanaOplataDodatkowa FROM twr__Towary t ORDER BY t.twr_Id', 1),
('SynchroForest', 'towary zmiany',
 'SELECT t.twr_Id AS TowarId, coalesce(t.twr_NrZmiany, -1) AS ZmianaNR, t.twr_ZdjecieIdZewn AS ZdjecieIdZewn, t.twr_OpakowanieId AS powiazany, t.twr_Aktywny AS Dostepnosc, t.twr_Zmieniony AS DataModyfikacji FROM twr__Towary t ORDER BY t.twr_Id', 1),
('SynchroForest', 'idtowarow', 'SELECT twr_Id AS Id FROM twr__Towary ORDER BY twr_Id', 1),
('SynchroForest', 'danetowarusymbol', 'SELECT twr_Id AS Id, twr_Kod AS Kod, twr_Nazwa AS Nazwa, twr_NazwaFiskalna AS NazwaFiskalna, twr_Typ AS Typ, twr_Symbol AS Symbol, twr_Jednostka AS Jednostka FROM twr__Towary WHERE twr_Symbol = @symbol', 1),
('SynchroForest', 'kodykresk', 'SELECT kod AS Kod, towar_id AS TowarId, ilosc AS Ilosc FROM kody_kreskowe ORDER BY towar_id, kod', 1),
('SynchroForest', 'kodykreskwstaw', 'INSERT INTO kody_kreskowe (kod, towar_id, ilosc) VALUES (@kod, @towarId, @ilosc)', 1),
('SynchroForest', 'kodykreskaktualizuj', 'UPDATE kody_kreskowe SET towar_id = @towarId, ilosc = @ilosc WHERE kod = @kod', 1),
('SynchroForest', 'kodykreskusun', 'DELETE FROM kody_kreskowe WHERE kod = @kod', 1),
('SynchroForest', 'kodykresktowarusun', 'DELETE FROM kody_kreskowe WHERE towar_id = @towar', 1),
('SynchroForest', 'sprawdzdodatkowekodykreskowe', 'SELECT prm_DodatkoweKodyKreskowe AS DodatkoweKodyKreskowe FROM fst_Parametry WHERE prm_Id = 1', 1),
('SynchroForest', 'sprawdzautomatycznedokumenty', 'SELECT automatycznedokumenty AS AutomatyczneDokumenty FROM ustawienia_synchronizacji WHERE id = 1', 1),
-- Stock: of the shop's goods in the external system, and of the other warehouses.
('SynchroForest', 'stanmagzewnaktualizuj', 'UPDATE twr__Towary SET twr_StanZewn = @stan WHERE twr_Id = @towar', 1),
('SynchroForest', 'pobierzstantowaru', 'SELECT towar_id AS twr_Id, mag_id AS mag_Id, stan AS twr_StanMagazynowyZewn FROM stany_magazynowe WHERE mag_id = @idMag ORDER BY towar_id', 1),
('SynchroForest', 'zapiszstantowaru', 'INSERT INTO stany_magazynowe (mag_id, towar_id, stan) VALUES (@idMagazynu, @idTowaru, @ilosc)', 1),
('SynchroForest', 'zaktualizujstantowaru', 'UPDATE stany_magazynowe SET stan = @ilosc WHERE mag_id = @idMagazynu AND towar_id = @idTowaru', 1),
('SynchroForest', 'usunstantowaru', 'DELETE FROM stany_magazynowe WHERE mag_id = @idMagazynu AND towar_id = @idTowaru', 1),
('SynchroForest', 'dodajdatystanow', 'UPDATE mag__Magazyny SET mag_sync_Data = @data WHERE mag_Id = @idMagazynu', 1),
('SynchroForest', 'podmiotywstaw', 'podmiotywstaw', 2),
('SynchroForest', 'podmiotyaktualizuj', 'podmiotyaktualizuj', 2),
('SynchroForest', 'podmiotyzablokuj', 'UPDATE pdm__Podmioty SET pdm_Aktywny = false, pdm_Synchro = LOCALTIMESTAMP WHERE pdm_Symbol = @symbol', 1),
('SynchroForest', 'pdcechawstaw', 'pdcechawstaw', 2),
('SynchroForest', 'podmioty',
 'SELECT p.pdm_Id AS id, p.pdm_Akronim AS akronim, p.pdm_Bank AS bank, p.pdm_Detaliczny AS detaliczny, p.pdm_Aktywny AS dostepnosc, p.pdm_Email AS email, p.pdm_Nazwa AS nazwa, p.pdm_Nip AS nip, p.pdm_RachunekBankowy AS nrRachunku, p.pdm_Opis AS opis, p.pdm_Pesel AS pesel, p.pdm_Regon AS regon, p.pdm_Symbol AS symbol, p.pdm_NrDowodu AS nrDowodu, p.pdm_OrganWyd AS organ, p.pdm_Pracownik AS pracownik, p.pdm_Rabat AS Rabat, p.pdm_DataWydania AS dataWyd, p.pdm_Program AS Grupa, p.pdm_Indywidualny AS Indywidualny, p.pdm_CentrumKarta IS NOT NULL AS CentrumKarty, p.pdm_CentrumRaty IS NOT NULL AS CentrumRaty, p.pdm_Www AS www, p.pdm_Zdjecie AS Zdjecie, p.pdm_IdZewn AS IdSysZewn, a.adr_Faks AS faks, a.adr_Telefon AS telefon, a.adr_Gmina AS gmina, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrlokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_Skrytka AS skrytka, a.adr_Ulica AS ulica, a.adr_WojewodztwoId AS wojewodztwo, p.pdm_KredytKupiecki AS KredytKupiecki, p.pdm_Uproszczony AS CzyUproszczony, p.pdm_KodKarty AS KodKarty FROM pdm__Podmioty p LEFT JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId WHERE p.pdm_IdZewn IS NOT NULL ORDER BY p.pdm_Id', 1),
('SynchroForest', 'podmiotydoaktualizacji',
 'SELECT p.pdm_Id AS id, p.pdm_Akronim AS akronim, p.pdm_Bank AS bank, p.pdm_Detaliczny AS detaliczny, p.pdm_Aktywny AS dostepnosc, p.pdm_Email AS email, p.pdm_Nazwa AS nazwa, p.pdm_Nip AS nip, p.pdm_RachunekBankowy AS nrRachunku, p.pdm_Opis AS opis, p.pdm_Pesel AS pesel, p.pdm_Regon AS regon, p.pdm_Symbol AS symbol, p.pdm_NrDowodu AS nrDowodu, p.pdm_OrganWyd AS organ, p.pdm_Pracownik AS pracownik, p.pdm_Rabat AS Rabat, p.pdm_DataWydania AS dataWyd, p.pdm_Program AS Grupa, p.pdm_Indywidualny AS Indywidualny, p.pdm_CentrumKarta IS NOT NULL AS CentrumKarty, p.pdm_CentrumRaty IS NOT NULL AS CentrumRaty, p.pdm_Www AS www, p.pdm_Zdjecie AS Zdjecie, p.pdm_IdZewn AS IdSysZewn, a.adr_Faks AS faks, a.adr_Telefon AS telefon, a.adr_Gmina AS gmina, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrlokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_Skrytka AS skrytka, a.adr_Ulica AS ulica, a.adr_WojewodztwoId AS wojewodztwo, p.pdm_KredytKupiecki AS KredytKupiecki, p.pdm_Uproszczony AS CzyUproszczony, p.pdm_KodKarty AS KodKarty FROM pdm__Podmioty p LEFT JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId WHERE p.pdm_IdZewn IS NOT NULL AND p.zmieniony > coalesce(p.pdm_Synchro, ''-infinity'') ORDER BY p.pdm_Id', 1),
('SynchroForest', 'podmiotydoeksportu',
 'SELECT p.pdm_Id AS id, p.pdm_Akronim AS akronim, p.pdm_Bank AS bank, p.pdm_Detaliczny AS detaliczny, p.pdm_Aktywny AS dostepnosc, p.pdm_Email AS email, p.pdm_Nazwa AS nazwa, p.pdm_Nip AS nip, p.pdm_RachunekBankowy AS nrRachunku, p.pdm_Opis AS opis, p.pdm_Pesel AS pesel, p.pdm_Regon AS regon, p.pdm_Symbol AS symbol, p.pdm_NrDowodu AS nrDowodu, p.pdm_OrganWyd AS organ, p.pdm_Pracownik AS pracownik, p.pdm_Rabat AS Rabat, p.pdm_DataWydania AS dataWyd, p.pdm_Program AS Grupa, p.pdm_Indywidualny AS Indywidualny, p.pdm_CentrumKarta IS NOT NULL AS CentrumKarty, p.pdm_CentrumRaty IS NOT NULL AS CentrumRaty, p.pdm_Www AS www, p.pdm_Zdjecie AS Zdjecie, p.pdm_IdZewn AS IdSysZewn, a.adr_Faks AS faks, a.adr_Telefon AS telefon, a.adr_Gmina AS gmina, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrlokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_Skrytka AS skrytka, a.adr_Ulica AS ulica, a.adr_WojewodztwoId AS wojewodztwo, p.pdm_KredytKupiecki AS KredytKupiecki, p.pdm_Uproszczony AS CzyUproszczony, p.pdm_KodKarty AS KodKarty FROM pdm__Podmioty p LEFT JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId WHERE p.pdm_IdZewn IS NULL AND NOT EXISTS (SELECT 1 FROM pdm_Sklepy s WHERE s.skl_PodmiotId = p.pdm_Id) ORDER BY p.pdm_Id', 1),
('SynchroForest', 'idzewnpodmiotowaktualizuj', 'UPDATE pdm__Podmioty SET pdm_IdZewn = @IdZewn, pdm_Synchro = LOCALTIMESTAMP WHERE pdm_Id = @Id', 1),
('SynchroForest', 'symbolepodmiotowaktualizuj', 'UPDATE pdm__Podmioty SET pdm_Symbol = @Symbol, pdm_Synchro = LOCALTIMESTAMP WHERE pdm_Id = @Id', 1),
('SynchroForest', 'idzewnkontrahenta', 'SELECT pdm_IdZewn FROM pdm__Podmioty WHERE pdm_Id = @id', 1),
('SynchroForest', 'cenniknadrzedny', 'SELECT coalesce(grupapd, 0) AS GrupaPd, id AS Id, nazwa AS Nazwa, waluta AS Waluta, rabatprocentowy AS RabatProcentowy FROM cenniki WHERE id = @id', 1),
('SynchroForest', 'cennikipodrzedne', 'SELECT coalesce(grupapd, 0) AS GrupaPd, id AS Id, nazwa AS Nazwa, waluta AS Waluta, rabatprocentowy AS RabatProcentowy FROM cenniki WHERE nadrzedny = @nadrzedny ORDER BY id', 1),
('SynchroForest', 'cenycennika', 'SELECT c.towar_id AS towarId, t.twr_Symbol AS Symbol, c.brutto, c.netto, c.rabat FROM ceny c JOIN twr__Towary t ON t.twr_Id = c.towar_id WHERE c.cennik_id = @cennik ORDER BY c.towar_id', 1),
('SynchroForest', 'cenywstaw', 'cenywstaw', 2),
('SynchroForest', 'cenyaktualizuj', 'UPDATE ceny SET netto = @netto, brutto = @brutto, rabat = @rabat WHERE cennik_id = @cennikId AND towar_id = @towarId AND NOT zablokowana', 1),
('SynchroForest', 'cennikaktualizacja', 'cennikaktualizacja', 2),
('SynchroForest', 'cenyusun', 'DELETE FROM ceny WHERE cennik_id = @cennikId AND towar_id = @towarId', 1),
('SynchroForest', 'cenniknadrzednywstaw', 'cenniknadrzednywstaw', 2),
('SynchroForest', 'cennikipodrzednewstaw', 'INSERT INTO cenniki (nazwa, nadrzedny, waluta, grupapd, rabatprocentowy, kto) VALUES (@nazwa, @nadrzedny, @waluta, @grupaPd, @procent, @kto)', 1),
('SynchroForest', 'cennikipodrzedneaktualizuj', 'UPDATE cenniki SET nazwa = @nazwa, waluta = @waluta, rabatprocentowy = @procent, kto = @kto WHERE nadrzedny IS NOT NULL AND grupapd = @grupaPd', 1),
('SynchroForest', 'cennikipodrzedneusun', 'cennikipodrzedneusun', 2),
('SynchroForest', 'wyczysccennikipodrzedne', 'wyczysccennikipodrzedne', 2),
('SynchroForest', 'pobierztlumaczeniecennikow', 'SELECT id AS IdSprint, nazwagt AS CennikNrGT, nazwa AS Nazwa FROM cenniki WHERE nazwagt IS NOT NULL ORDER BY id', 1)
ON CONFLICT DO NOTHING;

-- Sales documents going out to the external system (dok__Dokumenty of forest.sql): closed ones
-- (dok_Stan 1) not yet synchronised or that failed (dok_Zsynchronizowany 0 or 2, as 018's own
-- inline SQL asks); dok_IdZewn and dok_NumerZewn: the external document they went into (several
-- receipts may go into one). The columns that zarzadzanie.sql adds alike.
ALTER TABLE dok__dokumenty ADD COLUMN IF NOT EXISTS dok_idzewn int;
ALTER TABLE dok__dokumenty ADD COLUMN IF NOT EXISTS dok_numerzewn text;
ALTER TABLE dok__dokumenty ADD COLUMN IF NOT EXISTS dok_kto int;
ALTER TABLE dok__dokumenty ADD COLUMN IF NOT EXISTS dok_cenniknb int;
ALTER TABLE dok_pozycje ADD COLUMN IF NOT EXISTS poz_koszt numeric(18, 2);
ALTER TABLE formy_platnosci ADD COLUMN IF NOT EXISTS opis text NOT NULL DEFAULT '';
ALTER TABLE formy_platnosci ADD COLUMN IF NOT EXISTS bon int NOT NULL DEFAULT 0;
ALTER TABLE formy_platnosci ADD COLUMN IF NOT EXISTS kredytforma int NOT NULL DEFAULT 0;
ALTER TABLE formy_platnosci ADD COLUMN IF NOT EXISTS kredytdni int NOT NULL DEFAULT 0;
ALTER TABLE formy_platnosci ADD COLUMN IF NOT EXISTS powiazana int REFERENCES formy_platnosci_zewn;
-- ustawdokumentyzsynchronizowane(@idZewn, @sync, @info, @numer, @XML <idy><dok id=""/>...</idy>).
CREATE OR REPLACE FUNCTION ustawdokumentyzsynchronizowane(idzewn int DEFAULT NULL, sync int DEFAULT NULL, info text DEFAULT NULL,
    numer text DEFAULT NULL, xml text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_idzewn = idzewn, dok_zsynchronizowany = sync, dok_syncinfo = info, dok_numerzewn = numer
    WHERE dok_id IN (SELECT (xpath('/dok/@id', e))[1]::text::int
                     FROM unnest(xpath('/idy/dok', regexp_replace(xml, '^<\?xml[^>]*\?>', '')::xml)) e);
$$;
-- Returns and corrections brought in from the external system: wstawdokkorygujacy(..., @dokId
-- OUTPUT) under a new id (zwrocnoweid), correcting the receipt it came from (@paragonIdZewn);
-- dodajpozycjedokkoryg(..., @PozycjaID OUTPUT) its lines, @modyfikujStany: the stock comes back.
CREATE OR REPLACE FUNCTION wstawdokkorygujacy(idzewn int DEFAULT NULL, paragonidzewn int DEFAULT NULL, pracownikid int DEFAULT NULL,
    nr int DEFAULT NULL, numerpelny text DEFAULT NULL, typ int DEFAULT NULL, datawystawienia timestamp DEFAULT NULL, waluta text DEFAULT NULL,
    kto int DEFAULT NULL, netto numeric DEFAULT NULL, brutto numeric DEFAULT NULL, vat numeric DEFAULT NULL, opwyd numeric DEFAULT NULL,
    opprzyj numeric DEFAULT NULL, calkowita numeric DEFAULT NULL, cenniknb int DEFAULT NULL, OUT dokid int) LANGUAGE sql AS $$
    INSERT INTO dok__dokumenty (dok_id, dok_idzewn, dok_dokumentpowiazanyid, dok_pracownikid, dok_nr, dok_nrpelny, dok_typ, dok_stan,
        dok_datawyst, dok_waluta, dok_kto, dok_wartoscnetto, dok_wartoscbrutto, dok_wartoscvat, dok_opakowaniawydane, dok_opakowaniaprzyjete,
        dok_wartosccalk, dok_cenniknb, dok_zsynchronizowany)
    VALUES ((SELECT id FROM zwrocnoweid('dok__Dokumenty')), idzewn,
        (SELECT min(d.dok_id) FROM dok__dokumenty d WHERE d.dok_idzewn = paragonidzewn AND d.dok_typ = 1), pracownikid, nr, numerpelny, typ, 1,
        coalesce(datawystawienia, LOCALTIMESTAMP), coalesce(waluta, 'PLN'), kto, coalesce(netto, 0), coalesce(brutto, 0), coalesce(vat, 0),
        coalesce(opwyd, 0), coalesce(opprzyj, 0), coalesce(calkowita, 0), cenniknb, 1)
    RETURNING dok_id
$$;
CREATE OR REPLACE FUNCTION dodajpozycjedokkoryg(dokumentid int DEFAULT NULL, towarid int DEFAULT NULL, vatid int DEFAULT NULL, lp int DEFAULT NULL,
    typtwr int DEFAULT NULL, ilosc numeric DEFAULT NULL, opis text DEFAULT NULL, cenanpr numeric DEFAULT NULL, cenabpr numeric DEFAULT NULL,
    cenan numeric DEFAULT NULL, cenab numeric DEFAULT NULL, wartoscrabat numeric DEFAULT NULL, wartoscn numeric DEFAULT NULL,
    wartoscb numeric DEFAULT NULL, wartoscnpr numeric DEFAULT NULL, wartoscbpr numeric DEFAULT NULL, wartoscvat numeric DEFAULT NULL,
    wartosc numeric DEFAULT NULL, modyfikujstany boolean DEFAULT false, OUT pozycjaid int) LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_typtowaru, poz_symbolvat, poz_stawkavat, poz_cenanettopr,
        poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto, poz_wartoscnettopr,
        poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc, poz_opis)
    VALUES ((SELECT id FROM zwrocnoweid('dok_Pozycje')), dokumentid, lp, towarid, typtwr,
        (SELECT min(v.symbol) FROM stawki_vat v WHERE v.stawka = vatid), vatid, cenanpr, cenabpr, cenan, cenab, ilosc, coalesce(wartoscrabat, 0),
        wartoscn, wartoscb, wartoscnpr, wartoscbpr, wartoscvat, wartosc, opis)
    RETURNING poz_id INTO pozycjaid;
    IF modyfikujstany THEN
        UPDATE twr__towary SET twr_stan = twr_stan + abs(ilosc) WHERE twr_id = towarid;
    END IF;
END $$;

-- Numbering of the sales documents (magazynowy false, by dok_Typ) and of the warehouse documents
-- (magazynowy true, by DokumentMagazynowyEnum; typ 5: the PW that a stock-taking gives), one table
-- for the synchroniser and the management logic (zarzadzanie.sql): the next number (at least
-- nowynumer), the extension after it (1 to 3 characters, as 011 NumeracjaDokumentu takes it), and whether
-- the numbering restarts by warehouse or by month.
CREATE TABLE IF NOT EXISTS numeracje (
    magazynowy boolean NOT NULL, typ int NOT NULL, nazwa text NOT NULL, symbol text NOT NULL, nowynumer int,
    rozszerzenie text NOT NULL DEFAULT 'POS', lamaneprzezmagazyn boolean NOT NULL DEFAULT false, lamaneprzezmiesiac boolean NOT NULL DEFAULT false,
    PRIMARY KEY (magazynowy, typ)
);
INSERT INTO numeracje (magazynowy, typ, nazwa, symbol) VALUES
(false, 1, 'Paragon', 'PA'), (false, 2, 'Zwrot', 'ZW'), (false, 3, 'Faktura', 'FS'), (false, 4, 'Korekta', 'KFS'),
(false, 5, 'Faktura VAT detaliczna', 'FSD'), (false, 6, 'Faktura uproszczona', 'FSU'),
(true, 0, 'Przesunięcie międzymagazynowe', 'MM'), (true, 1, 'Przyjęcie zewnętrzne', 'PZ'), (true, 2, 'Zwrot przesunięcia', 'ZMM'),
(true, 3, 'Zwrot wydania', 'ZWZ'), (true, 4, 'Inwentaryzacja częściowa', 'IW'), (true, 5, 'Inwentaryzacja', 'PW'),
(true, 6, 'Przyjęcie zewnętrzne', 'PZ'), (true, 7, 'Przyjęcie zewnętrzne', 'PZ'), (true, 8, 'Przychód wewnętrzny', 'PW'),
(true, 9, 'Przesort', 'PR'), (true, 11, 'Przychód wewnętrzny', 'PW'), (true, 12, 'Rozchód wewnętrzny', 'RW'),
(true, 13, 'Wydanie zewnętrzne', 'WZ'), (true, 35, 'Zwrot przyjęcia', 'ZPZ')
ON CONFLICT DO NOTHING;
-- nowynumerdokmag(@typDok, @nr OUTPUT, @nrPelny OUTPUT, @roz OUTPUT): the next number of that warehouse
-- document type, taken (the numbering goes on after it), as numeruj_dok_mag writes it.
CREATE OR REPLACE FUNCTION nowynumerdokmag(typdok int DEFAULT NULL, OUT nr int, OUT nrpelny text, OUT roz text) LANGUAGE plpgsql AS $$
BEGIN
    nr := (SELECT x.nr FROM nastepny_numer_mag(typdok, true) x);
    UPDATE numeracje n SET nowynumer = nowynumerdokmag.nr + 1 WHERE n.magazynowy AND n.typ = typdok
    RETURNING n.symbol || ' ' || nowynumerdokmag.nr || '/' || year(LOCALTIMESTAMP) || n.rozszerzenie, n.rozszerzenie INTO nrpelny, roz;
END $$;

-- The numbering of a document type goes on from @nowyNr (when given) with extension @rozszerzenie
-- (the synchroniser's and the management's zmiennumeracjedokmagazynowych, the management's zmiennumeracjedoksprzedazy).
CREATE OR REPLACE FUNCTION zmiennumeracje(magazynowy boolean, typdok int, rozszerzenie text, nowynr int) RETURNS void LANGUAGE sql AS $$
    UPDATE numeracje n SET rozszerzenie = coalesce(zmiennumeracje.rozszerzenie, ''), nowynumer = coalesce(nowynr, n.nowynumer)
    WHERE n.magazynowy = zmiennumeracje.magazynowy AND n.typ = typdok;
$$;
CREATE OR REPLACE FUNCTION zmiennumeracjedoksprzedazy(typdok int DEFAULT NULL, rozszerzenie text DEFAULT '', nowynr int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT zmiennumeracje(false, typdok, rozszerzenie, nowynr) $$;
CREATE OR REPLACE FUNCTION zmiennumeracjedokmagazynowych(typdok int DEFAULT NULL, rozszerzenie text DEFAULT '', nowynr int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT zmiennumeracje(true, typdok, rozszerzenie, nowynr) $$;


INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
-- A sale without a customer (the till stores none) is the anonymous customer 1 to the synchroniser.
('SynchroForest', 'dokumentydoeksportu',
 'SELECT d.dok_Id AS Id, d.dok_IdZewn AS IdZewn, d.dok_NrPelny AS NumerPelny, d.dok_NrRoz AS NumerRoz, d.dok_Nr AS Nr, u.uzt_Id AS PracownikId, u.uzt_Imie AS PracownikImie, u.uzt_Nazwisko AS PracownikNazwisko, d.dok_KategoriaId AS Kategoria, coalesce(k.pdm_Id, 1) AS PodmiotId, k.pdm_IdZewn AS PodmiotIdZewn, k.pdm_Nazwa AS PodmiotNazwa, k.pdm_Akronim AS PodmiotAkronim, coalesce(k.pdm_Indywidualny, false) AS PodmiotIndywidualny, k.pdm_Pracownik AS PracownikPodst, coalesce(k.pdm_Detaliczny, false) AS PodmiotDetaliczny, p.dok_Id AS KorygujeId, p.dok_IdZewn AS KorygujeIdZewn, p.dok_NrPelny AS KorygujeNumer, CASE WHEN d.dok_Typ = 4 THEN p.dok_NrIdentNabywcy ELSE d.dok_NrIdentNabywcy END AS NrIdentNabywcy, CASE WHEN d.dok_Typ = 4 THEN coalesce(p.dok_TypNrIdentNabywcy, 0) ELSE d.dok_TypNrIdentNabywcy END AS TypNrIdentNabywcy, coalesce(p.dok_Fiskalizacja, 0) AS KorygujeStanFiskalizacji, d.dok_Typ AS Typ, d.dok_DataWyst AS DataWystawienia, d.dok_WartoscNetto AS WartoscNetto, d.dok_WartoscBrutto AS WartoscBrutto, d.dok_Zsynchronizowany AS Zsynchronizowany, d.dok_WartoscCalk AS WartoscCalk, d.dok_Waluta AS Waluta, d.dok_PoziomCenyPoleGT AS poziomCenyPoleGT, d.dok_Fiskalizacja AS Fiskalizacja, d.dok_StatusUniewaznienia AS StatusUniewaznienia, d.dok_Opis AS Opis, d.dok_KasaId AS IdKasy, coalesce(d.dok_RodzajZwrotu, 0) AS RodzajZwrotu, d.dok_ImieNazwiskoKlienta AS ImieNazwiskoKlienta, coalesce(d.dok_DataSprzedazyZwrot, p.dok_DataWyst) AS DataSprzedazyPowiazanego FROM dok__Dokumenty d JOIN pdm_Uzytkownicy u ON u.uzt_Id = d.dok_PracownikId LEFT JOIN pdm__Podmioty k ON k.pdm_Id = d.dok_PodmiotId LEFT JOIN dok__Dokumenty p ON p.dok_Id = d.dok_DokumentPowiazanyId WHERE d.dok_Typ = @typ AND d.dok_Uproszczony = @czyUproszczona AND d.dok_Stan = 1 AND d.dok_Zsynchronizowany IN (0, 2) ORDER BY d.dok_DataWyst, d.dok_Id', 1),
('SynchroForest', 'pozycjedokumentu2',
 'SELECT p.poz_DokumentId AS DokumentId, p.poz_Id AS Id, p.poz_Lp AS Lp, p.poz_KorygujeLp AS KorygujeLp, p.poz_KorygujeId AS Koryguje, t.twr_Id AS TowarId, t.twr_Typ AS TowarTyp, t.twr_Nazwa AS TowarNazwa, t.twr_Jednostka AS JednostkaMiary, p.poz_Ilosc AS Ilosc, p.poz_WartoscRabat AS WartoscRabat, p.poz_CenaNettoPR AS CenaNettoPR, p.poz_CenaBruttoPR AS CenaBruttoPR, p.poz_CenaNetto AS CenaNetto, p.poz_CenaBrutto AS CenaBrutto, p.poz_WartoscNettoPR AS WartoscNettoPR, p.poz_WartoscBruttoPR AS WartoscBruttoPR, p.poz_WartoscBrutto AS WartoscBrutto, p.poz_WartoscNetto AS WartoscNetto, p.poz_ProcentRabatu AS ProcentRabatu, p.poz_Koszt AS Koszt, p.poz_Opis AS Opis, p.poz_StawkaVat AS StawkaVat, p.poz_SymbolVat AS SymbolVat FROM dok_Pozycje p JOIN dok__Dokumenty d ON d.dok_Id = p.poz_DokumentId JOIN twr__Towary t ON t.twr_Id = p.poz_TowarId WHERE d.dok_Typ = @typDokumentu AND d.dok_Stan = 1 AND d.dok_Zsynchronizowany IN (0, 2) ORDER BY p.poz_DokumentId, p.poz_Lp', 1),
('SynchroForest', 'platnoscidokumentu3',
 'SELECT p.dokument_id AS DokumentId, f.id AS Id, f.waluta AS Waluta, p.kurs AS Kurs, f.nazwa AS Nazwa, f.typ AS Typ, sum(p.kwota) AS Kwota, f.kredytforma AS KredytForma, f.kredytdni AS KredytDni, f.powiazana AS Powiazana, z.termin AS PowiazanaTermin, f.bon AS Bon FROM platnosci p JOIN dok__Dokumenty d ON d.dok_Id = p.dokument_id JOIN formy_platnosci f ON f.id = p.forma_id LEFT JOIN formy_platnosci_zewn z ON z.id = f.powiazana WHERE d.dok_Typ = @typDokumentu AND d.dok_Stan = 1 AND d.dok_Zsynchronizowany IN (0, 2) GROUP BY p.dokument_id, f.id, p.kurs, z.termin ORDER BY p.dokument_id, f.id', 1),
-- 1 when several documents went into that external document.
('SynchroForest', 'sprawdzczygrupowy', 'SELECT CASE WHEN count(*) > 1 THEN 1 ELSE 0 END FROM dok__Dokumenty WHERE dok_IdZewn = @id', 1),
('SynchroForest', 'ustawdokumentyzsynchronizowane', 'ustawdokumentyzsynchronizowane', 2),
('SynchroForest', 'ustawdokumentuniewazniony', 'UPDATE dok__Dokumenty SET dok_StatusUniewaznienia = @status WHERE dok_Id = @id', 1),
('SynchroForest', 'idyzewnetrznedokumentowsprzedazy', 'SELECT DISTINCT dok_IdZewn AS Id FROM dok__Dokumenty WHERE dok_IdZewn IS NOT NULL AND dok_Typ IN (1, 3, 5, 6) ORDER BY 1', 1),
('SynchroForest', 'pobierzidsyszewn', 'SELECT dok_IdZewn FROM dok__Dokumenty WHERE dok_Id = @idDokWewn', 1),
('SynchroForest', 'idzewnkorektzwrotow', 'SELECT dok_IdZewn AS Id FROM dok__Dokumenty WHERE dok_Typ IN (2, 4) AND dok_IdZewn IS NOT NULL ORDER BY 1', 1),
('SynchroForest', 'wstawdokkorygujacy', 'wstawdokkorygujacy', 2),
('SynchroForest', 'dodajpozycjedokkoryg', 'dodajpozycjedokkoryg', 2),
('SynchroForest', 'rozdoksprzedazy', 'SELECT rozszerzenie AS napis FROM numeracje WHERE NOT magazynowy AND typ = @dokTyp', 1),
('SynchroForest', 'rozpw', 'SELECT rozszerzenie FROM numeracje WHERE magazynowy AND typ = 5', 1),
('SynchroForest', 'nowynumerdokmag', 'nowynumerdokmag', 2),
('SynchroForest', 'zmiennumeracjedokmagazynowych', 'zmiennumeracjedokmagazynowych', 2),
('SynchroForest', 'ustawparametrynumeracjimagazynowych', 'UPDATE numeracje SET lamaneprzezmagazyn = @lamPrzezMagazyn, lamaneprzezmiesiac = @lamPrzezMiesiac WHERE magazynowy AND typ = @typ', 1),
('SynchroForest', 'ustawparametrynumeracjisprzedazy', 'UPDATE numeracje SET lamaneprzezmagazyn = @lamPrzezMagazyn, lamaneprzezmiesiac = @lamPrzezMiesiac WHERE NOT magazynowy AND typ = @typ', 1)
ON CONFLICT DO NOTHING;

-- Warehouse documents (receipts, transfers, returns, stock-takings and re-sorts; typ as 011
-- DokumentMagazynowyEnum; status as DokumentMagazynowy.SyncStatusEnum: 0 to approve, 1 to
-- synchronise, 2 synchronised, 3 error, 4 put aside): brought in from the external system or made
-- at the shop (wlasny), with the external documents of their incoming and outgoing side; one
-- table for the synchroniser and the management logic (zarzadzanie.sql). A line keeps whether it
-- moved the stock (modyfikujstany).
CREATE TABLE IF NOT EXISTS dokumenty_magazynowe (
    id serial PRIMARY KEY,
    typ int NOT NULL,
    status int NOT NULL DEFAULT 0,
    idkategorii int REFERENCES kategorie_dokumentow,
    idzewnetrzneprzychod int, numerprzychod text, nrprzychod int, nrrozprzychod text,
    idzewnetrznerozchod int, numerrozchod text, nrrozchod int, nrrozrozchod text,
    datautworzenia timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    datazatwierdzenia timestamp,
    utworzyl text,
    zatwierdzil int REFERENCES pdm_uzytkownicy,
    pracownikid int REFERENCES pdm_uzytkownicy,
    magazynsklep int REFERENCES mag__magazyny,
    magazynzrodlowydocelowy int REFERENCES mag__magazyny,
    dostawcaid int REFERENCES pdm__podmioty,
    wlasny boolean NOT NULL DEFAULT false,
    uwagi text,
    syncinfo text
);
CREATE TABLE IF NOT EXISTS dokumenty_magazynowe_pozycje (
    id serial PRIMARY KEY,
    dokumentid int NOT NULL REFERENCES dokumenty_magazynowe ON DELETE CASCADE,
    towarid int NOT NULL REFERENCES twr__towary,
    iloscspodziewana numeric(18, 4),
    iloscfaktyczna numeric(18, 4),
    jednostkamiary text,
    uwagi text,
    modyfikujstany boolean NOT NULL DEFAULT false
);
-- The next number of a warehouse document type in the year, on its receipt (przychod) or issue side.
CREATE OR REPLACE FUNCTION nastepny_numer_mag(typ int, przychod boolean, OUT nr int, OUT numer text) LANGUAGE sql AS $$
    SELECT greatest(coalesce(max(CASE WHEN przychod THEN d.nrprzychod ELSE d.nrrozchod END), 0) + 1, coalesce(n.nowynumer, 1)),
           NULL::text
    FROM numeracje n LEFT JOIN dokumenty_magazynowe d ON d.typ = n.typ AND year(d.datautworzenia) = year(LOCALTIMESTAMP)
    WHERE n.magazynowy AND n.typ = nastepny_numer_mag.typ GROUP BY n.nowynumer
$$;
-- A document gets the next number of its type on the sides asked for (@czyNrPrzychod, @czyNrRozchod)
-- that have none yet; the other side keeps what it has.
CREATE OR REPLACE FUNCTION numeruj_dok_mag(id int, czynrprzychod boolean, czynrrozchod boolean) RETURNS void LANGUAGE sql AS $$
    UPDATE dokumenty_magazynowe d SET
        nrprzychod = CASE WHEN czynrprzychod THEN coalesce(d.nrprzychod, (SELECT nr FROM nastepny_numer_mag(d.typ, true))) ELSE d.nrprzychod END,
        nrrozchod = CASE WHEN czynrrozchod THEN coalesce(d.nrrozchod, (SELECT nr FROM nastepny_numer_mag(d.typ, false))) ELSE d.nrrozchod END
    WHERE d.id = numeruj_dok_mag.id;
    UPDATE dokumenty_magazynowe d SET
        numerprzychod = CASE WHEN czynrprzychod THEN n.symbol || ' ' || d.nrprzychod || '/' || year(d.datautworzenia) || n.rozszerzenie ELSE d.numerprzychod END,
        nrrozprzychod = CASE WHEN czynrprzychod THEN n.rozszerzenie ELSE d.nrrozprzychod END,
        numerrozchod = CASE WHEN czynrrozchod THEN n.symbol || '-R ' || d.nrrozchod || '/' || year(d.datautworzenia) || n.rozszerzenie ELSE d.numerrozchod END,
        nrrozrozchod = CASE WHEN czynrrozchod THEN n.rozszerzenie ELSE d.nrrozrozchod END
    FROM numeracje n WHERE n.magazynowy AND n.typ = d.typ AND d.id = numeruj_dok_mag.id;
$$;
-- Goods come in with receipts, transfers to the shop, returns of sales and internal receipts; go out
-- with returned transfers, internal and external issues and returned receipts.
CREATE OR REPLACE FUNCTION kierunek_dokumentu_mag(typ int) RETURNS int LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN typ IN (0, 1, 3, 6, 7, 8, 11) THEN 1 WHEN typ IN (2, 12, 13, 35) THEN -1 ELSE 0 END
$$;
-- wstawdokmagazynowy(..., @idKhZGt: @dostawcaId is the external system's id, @id OUTPUT,
-- @idDostawcaForest OUTPUT).
CREATE OR REPLACE FUNCTION wstawdokmagazynowy(typ int DEFAULT NULL, datautworzenia timestamp DEFAULT NULL, status int DEFAULT NULL,
    wlasny boolean DEFAULT NULL, idzewnetrzneprzychod int DEFAULT NULL, numerprzychod text DEFAULT NULL, nrprzychod int DEFAULT NULL,
    idzewnetrznerozchod int DEFAULT NULL, numerrozchod text DEFAULT NULL, nrrozchod int DEFAULT NULL, idkategorii int DEFAULT NULL,
    utworzyl text DEFAULT NULL, magazynzrodlowydocelowy int DEFAULT NULL, magazynsklep int DEFAULT NULL, dostawcaid int DEFAULT NULL,
    datazatwierdzenia timestamp DEFAULT NULL, uwagi text DEFAULT NULL, idkhzgt boolean DEFAULT false, OUT id int, OUT iddostawcaforest int) LANGUAGE plpgsql AS $$
BEGIN
    iddostawcaforest := CASE WHEN idkhzgt THEN (SELECT min(p.pdm_id) FROM pdm__podmioty p WHERE p.pdm_idzewn = dostawcaid) ELSE dostawcaid END;
    INSERT INTO dokumenty_magazynowe (typ, datautworzenia, status, wlasny, idzewnetrzneprzychod, numerprzychod, nrprzychod, idzewnetrznerozchod,
        numerrozchod, nrrozchod, idkategorii, utworzyl, magazynzrodlowydocelowy, magazynsklep, dostawcaid, datazatwierdzenia, uwagi)
    VALUES (typ, coalesce(datautworzenia, LOCALTIMESTAMP), coalesce(status, 0), coalesce(wlasny, false), idzewnetrzneprzychod, numerprzychod,
        nrprzychod, idzewnetrznerozchod, numerrozchod, nrrozchod, idkategorii, utworzyl, magazynzrodlowydocelowy, magazynsklep, iddostawcaforest,
        datazatwierdzenia, uwagi)
    RETURNING dokumenty_magazynowe.id INTO id;
END $$;
-- dodajpozycjedokmag(@dokumentId, @towarId, @iloscSpodziewana, @iloscFaktyczna, @jednostkaMiary, @uwagi,
-- @modyfikujStanyMagazynowe, @PozycjaID OUTPUT), from the synchroniser and the management logic alike:
-- with the stock changed by the quantity, in or out by the document's type, when asked.
CREATE OR REPLACE FUNCTION dodajpozycjedokmag(dokumentid int DEFAULT NULL, towarid int DEFAULT NULL, iloscspodziewana numeric DEFAULT NULL,
    jednostkamiary text DEFAULT NULL, iloscfaktyczna numeric DEFAULT NULL, uwagi text DEFAULT NULL, modyfikujstanymagazynowe boolean DEFAULT false,
    OUT pozycjaid int) LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO dokumenty_magazynowe_pozycje (dokumentid, towarid, iloscspodziewana, iloscfaktyczna, jednostkamiary, uwagi, modyfikujstany)
    VALUES (dokumentid, towarid, iloscspodziewana, iloscfaktyczna, jednostkamiary, uwagi, coalesce(modyfikujstanymagazynowe, false))
    RETURNING id INTO pozycjaid;
    IF modyfikujstanymagazynowe THEN
        UPDATE twr__towary SET twr_stan = twr_stan + coalesce(iloscfaktyczna, iloscspodziewana, 0)
            * kierunek_dokumentu_mag((SELECT d.typ FROM dokumenty_magazynowe d WHERE d.id = dokumentid))
        WHERE twr_id = towarid;
    END IF;
END $$;
-- poprawmag(@id, ...), from the synchroniser and the management logic alike: the document changed at
-- the shop; its lines are given again after it (the stock that the old lines moved is moved back). It
-- gets the next number of its type for its incoming side (@czyNrPrzychod) and its outgoing side
-- (@czyNrRozchod) where it has none, given back in @numerPrzychod and @numerRozchod.
CREATE OR REPLACE FUNCTION poprawmag(id int DEFAULT NULL, typ int DEFAULT NULL, datautworzenia timestamp DEFAULT NULL, status int DEFAULT 0,
    wlasny boolean DEFAULT false, pracownikid int DEFAULT NULL, idzewnetrzneprzychod int DEFAULT NULL, idkategorii int DEFAULT NULL,
    idzewnetrznerozchod int DEFAULT NULL, datazatwierdzenia timestamp DEFAULT NULL, utworzyl text DEFAULT NULL, zatwierdzil int DEFAULT NULL,
    magazynzrodlowydocelowy int DEFAULT NULL, magazynsklep int DEFAULT NULL, dostawcaid int DEFAULT NULL, uwagi text DEFAULT NULL,
    czynrprzychod boolean DEFAULT false, czynrrozchod boolean DEFAULT false, OUT numerrozchod text, OUT numerprzychod text) LANGUAGE plpgsql AS $$
BEGIN
    UPDATE twr__towary t SET twr_stan = t.twr_stan - p.ilosc
    FROM (SELECT p.towarid, sum(coalesce(p.iloscfaktyczna, p.iloscspodziewana, 0) * kierunek_dokumentu_mag(d.typ)) AS ilosc
          FROM dokumenty_magazynowe_pozycje p JOIN dokumenty_magazynowe d ON d.id = p.dokumentid
          WHERE p.dokumentid = poprawmag.id AND p.modyfikujstany GROUP BY p.towarid) p
    WHERE t.twr_id = p.towarid;
    DELETE FROM dokumenty_magazynowe_pozycje p WHERE p.dokumentid = poprawmag.id;
    UPDATE dokumenty_magazynowe d SET typ = poprawmag.typ, datautworzenia = coalesce(poprawmag.datautworzenia, d.datautworzenia),
        status = coalesce(poprawmag.status, 0), wlasny = coalesce(poprawmag.wlasny, false), pracownikid = coalesce(poprawmag.pracownikid, d.pracownikid),
        idzewnetrzneprzychod = poprawmag.idzewnetrzneprzychod,
        idkategorii = poprawmag.idkategorii, idzewnetrznerozchod = poprawmag.idzewnetrznerozchod,
        datazatwierdzenia = poprawmag.datazatwierdzenia, utworzyl = poprawmag.utworzyl, zatwierdzil = poprawmag.zatwierdzil,
        magazynzrodlowydocelowy = poprawmag.magazynzrodlowydocelowy, magazynsklep = poprawmag.magazynsklep,
        dostawcaid = poprawmag.dostawcaid, uwagi = poprawmag.uwagi
    WHERE d.id = poprawmag.id;
    PERFORM numeruj_dok_mag(poprawmag.id, coalesce(czynrprzychod, false), coalesce(czynrrozchod, false));
    SELECT d.numerrozchod, d.numerprzychod INTO numerrozchod, numerprzychod FROM dokumenty_magazynowe d WHERE d.id = poprawmag.id;
END $$;
-- The warehouses whose stock a schedule brings in (harmonogramy of forest.sql).
CREATE TABLE IF NOT EXISTS harmonogramy_magazyny (
    syn_id int NOT NULL REFERENCES harmonogramy ON DELETE CASCADE,
    syn_magazyn int NOT NULL REFERENCES mag__magazyny,
    syn_czysynchro boolean NOT NULL DEFAULT true,
    PRIMARY KEY (syn_id, syn_magazyn)
);

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'wstawdokmagazynowy', 'wstawdokmagazynowy', 2),
('SynchroForest', 'dodajpozycjedokmag', 'dodajpozycjedokmag', 2),
('SynchroForest', 'poprawmag', 'poprawmag', 2),
-- The incoming side of the document came from a return of an external receipt (@nrRozchod, @numerRozchod).
('SynchroForest', 'uaktualnijpwpowstalezkpz', 'UPDATE dokumenty_magazynowe SET nrrozchod = @nrRozchod, numerrozchod = @numerRozchod WHERE id = @id', 1),
('SynchroForest', 'przyjeciadosynchronizacji',
 'SELECT k.id AS IdKategorii, k.nazwa AS NazwaKategorii, d.id AS Id, d.idzewnetrzneprzychod AS IdZewnetrznePrzychod, d.idzewnetrznerozchod AS IdZewnetrzneRozchod, d.numerprzychod AS NumerPrzychod, d.numerrozchod AS NumerRozchod, d.nrrozprzychod AS NrRozPrzychod, d.nrrozrozchod AS NrRozRozchod, d.nrprzychod AS NrPrzychod, d.nrrozchod AS NrRozchod, d.datautworzenia AS DataUtworzenia, d.datazatwierdzenia AS DataZatwierdzenia, d.utworzyl AS Utworzyl, d.status AS Status, z.uzt_Id AS ZatwierdzilId, z.uzt_Imie AS ZatwierdzilImie, z.uzt_Nazwisko AS ZatwierdzilNazwisko, d.wlasny AS Wlasny, s.mag_Id AS MagazynSklepId, s.mag_Symbol AS MagazynSklepSymbol, s.mag_Nazwa AS MagazynSklepNazwa, p.pdm_Id AS DostawcaId, p.pdm_IdZewn AS DostawcaIdZewn, p.pdm_Nazwa AS DostawcaNazwa, p.pdm_Pracownik AS PracownikPodst, m.mag_Id AS MagazynZrodlowyDocelowyId, m.mag_Symbol AS MagazynZrodlowyDocelowySymbol, m.mag_Nazwa AS MagazynZrodlowyDocelowyNazwa, d.typ AS Typ, d.uwagi AS Uwagi FROM dokumenty_magazynowe d LEFT JOIN kategorie_dokumentow k ON k.id = d.idkategorii LEFT JOIN pdm_Uzytkownicy z ON z.uzt_Id = d.zatwierdzil LEFT JOIN mag__Magazyny s ON s.mag_Id = d.magazynsklep LEFT JOIN mag__Magazyny m ON m.mag_Id = d.magazynzrodlowydocelowy LEFT JOIN pdm__Podmioty p ON p.pdm_Id = d.dostawcaid WHERE d.status = 1 AND d.typ NOT IN (4, 5, 9) ORDER BY d.id', 1),
('SynchroForest', 'przesortydosynchronizacji',
 'SELECT k.id AS IdKategorii, k.nazwa AS NazwaKategorii, d.id AS Id, d.idzewnetrzneprzychod AS IdZewnetrznePrzychod, d.idzewnetrznerozchod AS IdZewnetrzneRozchod, d.numerprzychod AS NumerPrzychod, d.numerrozchod AS NumerRozchod, d.nrrozprzychod AS NrRozPrzychod, d.nrrozrozchod AS NrRozRozchod, d.nrprzychod AS NrPrzychod, d.nrrozchod AS NrRozchod, d.datautworzenia AS DataUtworzenia, d.datazatwierdzenia AS DataZatwierdzenia, d.utworzyl AS Utworzyl, d.status AS Status, z.uzt_Id AS ZatwierdzilId, z.uzt_Imie AS ZatwierdzilImie, z.uzt_Nazwisko AS ZatwierdzilNazwisko, d.wlasny AS Wlasny, s.mag_Id AS MagazynSklepId, s.mag_Symbol AS MagazynSklepSymbol, s.mag_Nazwa AS MagazynSklepNazwa, p.pdm_Id AS DostawcaId, p.pdm_IdZewn AS DostawcaIdZewn, p.pdm_Nazwa AS DostawcaNazwa, m.mag_Id AS MagazynZrodlowyDocelowyId, m.mag_Symbol AS MagazynZrodlowyDocelowySymbol, m.mag_Nazwa AS MagazynZrodlowyDocelowyNazwa, d.typ AS Typ, d.uwagi AS Uwagi FROM dokumenty_magazynowe d LEFT JOIN kategorie_dokumentow k ON k.id = d.idkategorii LEFT JOIN pdm_Uzytkownicy z ON z.uzt_Id = d.zatwierdzil LEFT JOIN mag__Magazyny s ON s.mag_Id = d.magazynsklep LEFT JOIN mag__Magazyny m ON m.mag_Id = d.magazynzrodlowydocelowy LEFT JOIN pdm__Podmioty p ON p.pdm_Id = d.dostawcaid WHERE d.status = 1 AND d.typ = 9 ORDER BY d.id', 1),
('SynchroForest', 'inwentaryzacjedosynchronizacji',
 'SELECT k.id AS IdKategorii, k.nazwa AS NazwaKategorii, d.id AS Id, d.idzewnetrzneprzychod AS IdZewnetrznePrzychod, d.idzewnetrznerozchod AS IdZewnetrzneRozchod, d.numerprzychod AS NumerPrzychod, d.numerrozchod AS NumerRozchod, d.nrrozprzychod AS NrRozPrzychod, d.nrrozrozchod AS NrRozRozchod, d.nrprzychod AS NrPrzychod, d.nrrozchod AS NrRozchod, d.datautworzenia AS DataUtworzenia, d.datazatwierdzenia AS DataZatwierdzenia, d.utworzyl AS Utworzyl, d.status AS Status, z.uzt_Id AS ZatwierdzilId, z.uzt_Imie AS ZatwierdzilImie, z.uzt_Nazwisko AS ZatwierdzilNazwisko, d.wlasny AS Wlasny, s.mag_Id AS MagazynSklepId, s.mag_Symbol AS MagazynSklepSymbol, s.mag_Nazwa AS MagazynSklepNazwa, p.pdm_Id AS DostawcaId, p.pdm_IdZewn AS DostawcaIdZewn, p.pdm_Nazwa AS DostawcaNazwa, m.mag_Id AS MagazynZrodlowyDocelowyId, m.mag_Symbol AS MagazynZrodlowyDocelowySymbol, m.mag_Nazwa AS MagazynZrodlowyDocelowyNazwa, d.typ AS Typ, d.uwagi AS Uwagi FROM dokumenty_magazynowe d LEFT JOIN kategorie_dokumentow k ON k.id = d.idkategorii LEFT JOIN pdm_Uzytkownicy z ON z.uzt_Id = d.zatwierdzil LEFT JOIN mag__Magazyny s ON s.mag_Id = d.magazynsklep LEFT JOIN mag__Magazyny m ON m.mag_Id = d.magazynzrodlowydocelowy LEFT JOIN pdm__Podmioty p ON p.pdm_Id = d.dostawcaid WHERE d.status = 1 AND d.typ IN (4, 5) ORDER BY d.id', 1),
('SynchroForest', 'danepozycjidokmag',
 'SELECT p.id AS Id, p.towarid AS TowarId, t.twr_Nazwa AS nazwaTowaru, t.twr_Symbol AS SymbolTowaru, p.jednostkamiary AS JednostkaMiary, p.iloscspodziewana AS IloscSpodziewana, p.iloscfaktyczna AS IloscFaktyczna, p.uwagi AS Uwagi FROM dokumenty_magazynowe_pozycje p JOIN twr__Towary t ON t.twr_Id = p.towarid WHERE p.dokumentid = @dokId ORDER BY p.id', 1),
('SynchroForest', 'ustawdokumentzsynchronizowanymag', 'UPDATE dokumenty_magazynowe SET idzewnetrzneprzychod = @idPrzychod, idzewnetrznerozchod = @idRozchod, status = @status, syncinfo = @info WHERE id = @id', 1),
-- Documents brought in that wait for approval are approved as they came (automatic approval).
('SynchroForest', 'zatwierdzdokumentymagazynowe', 'zatwierdzdokumentymagazynowe', 2),
('SynchroForest', 'sprawdzpz', 'SELECT numerprzychod AS NumerPelny, nrprzychod AS Nr, nrrozprzychod AS NrRoz FROM dokumenty_magazynowe WHERE idzewnetrzneprzychod = @pzIdSysZewn ORDER BY id', 1),
('SynchroForest', 'idzewndokmagazynowych', 'SELECT idzewnetrzneprzychod AS Id FROM dokumenty_magazynowe WHERE idzewnetrzneprzychod IS NOT NULL ORDER BY 1', 1),
('SynchroForest', 'idzewndokmagazynowych2', 'SELECT idzewnetrznerozchod AS Id FROM dokumenty_magazynowe WHERE idzewnetrznerozchod IS NOT NULL ORDER BY 1', 1),
('SynchroForest', 'wybierzsynchromagazynow', 'SELECT syn_magazyn AS syn_Magazyn, syn_czysynchro AS syn_CzySynchro FROM harmonogramy_magazyny WHERE syn_id = @idSynchro ORDER BY syn_magazyn', 1),
('SynchroForest', 'ustawmagazyny', 'INSERT INTO harmonogramy_magazyny (syn_id, syn_magazyn, syn_czysynchro) VALUES (@idSyn, @idMag, @Synchro) ON CONFLICT (syn_id, syn_magazyn) DO UPDATE SET syn_czysynchro = EXCLUDED.syn_czysynchro', 1),
('SynchroForest', 'usunsynchromagazynow', 'DELETE FROM harmonogramy_magazyny WHERE syn_id = @idSyn', 1),
-- The shop's stock is levelled to the external system's.
('SynchroForest', 'wyrownajstany', 'UPDATE twr__Towary SET twr_Stan = twr_StanZewn WHERE twr_StanZewn IS NOT NULL', 1),
('SynchroForest', 'ustawparametrkontrolinip', 'UPDATE fst_Parametry SET prm_KontrolaNIP = @KontrNip WHERE prm_Id = 1', 1),
('SynchroForest', 'ustawparametrkontrahencifsu', 'UPDATE fst_Parametry SET prm_KontrahenciFSu = @khFsu WHERE prm_Id = 1', 1),
('SynchroForest', 'zakonczedycjekontrahenta', 'UPDATE pdm__Podmioty SET pdm_Synchro = LOCALTIMESTAMP WHERE pdm_Id = @idKontrahenta', 1),
('SynchroForest', 'podmienidkh', 'SELECT pdm_Id AS IdKontrahenta FROM pdm__Podmioty WHERE pdm_IdZewn = @Kh ORDER BY pdm_Id', 1)
ON CONFLICT DO NOTHING;
CREATE OR REPLACE FUNCTION zatwierdzdokumentymagazynowe() RETURNS void LANGUAGE sql AS $$
    UPDATE dokumenty_magazynowe_pozycje p SET iloscfaktyczna = p.iloscspodziewana
    FROM dokumenty_magazynowe d WHERE d.id = p.dokumentid AND d.status = 0 AND NOT d.wlasny AND p.iloscfaktyczna IS NULL;
    UPDATE dokumenty_magazynowe SET status = 1, datazatwierdzenia = LOCALTIMESTAMP WHERE status = 0 AND NOT wlasny;
$$;

-- Promotions of the external system (by its ids): a discount for a time, on some price list, for
-- goods or goods groups (czygrupa) and customers or customer groups, or any (czydowgrtw, czydowgrkh);
-- when it holds: from-to, on given days or by a repeating cycle.
CREATE TABLE IF NOT EXISTS promocje (
    id int PRIMARY KEY,
    nazwa text,
    rabat numeric(18, 4) NOT NULL DEFAULT 0,
    od timestamp, "do" timestamp,
    nieaktywna boolean NOT NULL DEFAULT false,
    czydowgrtw boolean NOT NULL DEFAULT false, czydowgrkh boolean NOT NULL DEFAULT false,
    cennikid int, cenniknazwa text,
    ograniczonaczasowo boolean NOT NULL DEFAULT false, interwal int NOT NULL DEFAULT 0,
    calydzien boolean NOT NULL DEFAULT true, robocze boolean NOT NULL DEFAULT false,
    poczatekzcyklu timestamp, coile int NOT NULL DEFAULT 0, dnitygodnia int NOT NULL DEFAULT 0,
    dzienmiesiaca int NOT NULL DEFAULT 0, definicjazlozona boolean NOT NULL DEFAULT false,
    dzienporzadek int NOT NULL DEFAULT 0, dzienrodzaj int NOT NULL DEFAULT 0, miesiac int NOT NULL DEFAULT 0,
    rodzajpowtorzen int NOT NULL DEFAULT 0, ilepowtorzen int NOT NULL DEFAULT 0, koniecpowtorzen timestamp
);
CREATE TABLE IF NOT EXISTS promocje_towary (
    idpromocja int NOT NULL REFERENCES promocje ON DELETE CASCADE, idtowar int NOT NULL, czygrupa boolean NOT NULL,
    PRIMARY KEY (idpromocja, idtowar, czygrupa)
);
CREATE TABLE IF NOT EXISTS promocje_kontrahenci (
    idpromocja int NOT NULL REFERENCES promocje ON DELETE CASCADE, idkontrahent int NOT NULL, czygrupa boolean NOT NULL,
    PRIMARY KEY (idpromocja, idkontrahent, czygrupa)
);
-- aktualizujwstawnowepromocje(@IdPromocja, @cel, @czyTow, @czyGr): the goods (@czyTow) or customer,
-- a group of them (@czyGr), joins the promotion.
CREATE OR REPLACE FUNCTION aktualizujwstawnowepromocje(idpromocja int DEFAULT NULL, cel int DEFAULT NULL, czytow boolean DEFAULT NULL,
    czygr boolean DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    IF czytow THEN
        INSERT INTO promocje_towary VALUES (idpromocja, cel, coalesce(czygr, false)) ON CONFLICT DO NOTHING;
    ELSE
        INSERT INTO promocje_kontrahenci VALUES (idpromocja, cel, coalesce(czygr, false)) ON CONFLICT DO NOTHING;
    END IF;
END $$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'zapiszpromocje',
 'INSERT INTO promocje (id, nazwa, rabat, od, "do", nieaktywna, czydowgrtw, czydowgrkh, cennikid, cenniknazwa, ograniczonaczasowo, interwal, calydzien, robocze, poczatekzcyklu, coile, dnitygodnia, dzienmiesiaca, definicjazlozona, dzienporzadek, dzienrodzaj, miesiac, rodzajpowtorzen, ilepowtorzen, koniecpowtorzen) VALUES (@Id, @Nazwa, @Rabat, @Od, @Do, @Nieaktywna, @CzyDowGrTw, @CzyDowGrKh, @CennikId, @CennikNazwa, @OgraniczonaCzasowo, @Interwal, @CalyDzien, @Robocze, @PoczatekZCyklu, @CoIle, @DniTygodnia, @DzienMiesiaca, @DefinicjaZlozona, @DzienPorzadek, @DzienRodzaj, @Miesiac, @RodzajPowtorzen, @IlePowtorzen, @KoniecPowtorzen)', 1),
('SynchroForest', 'zapisztwpromocji', 'INSERT INTO promocje_towary (idpromocja, idtowar, czygrupa) VALUES (@IdPromocja, @IdTowar, @CzyGrupa) ON CONFLICT DO NOTHING', 1),
('SynchroForest', 'zapiszkhpromocji', 'INSERT INTO promocje_kontrahenci (idpromocja, idkontrahent, czygrupa) VALUES (@IdPromocja, @IdKontrahent, @CzyGrupa) ON CONFLICT DO NOTHING', 1),
('SynchroForest', 'aktualizujnowepromocje',
 'UPDATE promocje SET nazwa = @Nazwa, rabat = @Rabat, od = @Od, "do" = @Do, czydowgrtw = @CzyDowGrTw, czydowgrkh = @CzyDowGrKh, cennikid = @CennikId, cenniknazwa = @CennikNazwa, ograniczonaczasowo = @OgraniczonaCzasowo, interwal = @Interwal, calydzien = @CalyDzien, robocze = @Robocze, poczatekzcyklu = @PoczatekZCyklu, coile = @CoIle, dnitygodnia = @DniTygodnia, dzienmiesiaca = @DzienMiesiaca, definicjazlozona = @DefinicjaZlozona, dzienporzadek = @DzienPorzadek, dzienrodzaj = @DzienRodzaj, miesiac = @Miesiac, rodzajpowtorzen = @RodzajPowtorzen, ilepowtorzen = @IlePowtorzen, koniecpowtorzen = @KoniecPowtorzen WHERE id = @IdPromocja', 1),
('SynchroForest', 'aktualizujwstawnowepromocje', 'aktualizujwstawnowepromocje', 2),
('SynchroForest', 'usunnowepromocje', 'DELETE FROM promocje WHERE id = @IdPromocja', 1),
('SynchroForest', 'wyczyscnowepromocje', 'DELETE FROM promocje', 1),
('SynchroForest', 'pobierznowepromocje',
 'SELECT id AS Id, nazwa AS Nazwa, rabat AS Rabat, od AS Od, "do" AS "Do", nieaktywna AS Nieaktywna, cennikid AS CennikId, cenniknazwa AS CennikNazwa, ograniczonaczasowo AS OgraniczonaCzasowo, interwal AS Interwal, calydzien AS CalyDzien, robocze AS Robocze, poczatekzcyklu AS PoczatekZCyklu, coile AS CoIle, dnitygodnia AS DniTygodnia, dzienmiesiaca AS DzienMiesiaca, definicjazlozona AS DefinicjaZlozona, dzienporzadek AS DzienPorzadek, dzienrodzaj AS DzienRodzaj, miesiac AS Miesiac, rodzajpowtorzen AS RodzajPowtorzen, ilepowtorzen AS IlePowtorzen, koniecpowtorzen AS KoniecPowtorzen, czydowgrkh AS CzyDowolnaGrKh, czydowgrtw AS CzyDowolnaGrTw FROM promocje ORDER BY id', 1),
('SynchroForest', 'pobierztowarypromocji', 'SELECT idpromocja AS IdPromocja, idtowar AS IdTowar, czygrupa AS CzyGrupa FROM promocje_towary ORDER BY idpromocja, idtowar', 1),
('SynchroForest', 'pobierzkontrahentowpromocji', 'SELECT idpromocja AS IdPromocja, idkontrahent AS IdKontrahent, czygrupa AS CzyGrupa FROM promocje_kontrahenci ORDER BY idpromocja, idkontrahent', 1)
ON CONFLICT DO NOTHING;

-- The shop's identity, by which the synchronisation manager (019) knows it: zwrocdanesklepu gives
-- the shop as v_DaneSklepu does, its company's name second and the shop's GUID 49th (018 F_zwrocGuidSklepu).
ALTER TABLE pdm_sklepy ADD COLUMN IF NOT EXISTS skl_guid uuid NOT NULL DEFAULT gen_random_uuid();
-- slownikizainicjalizowane(@ok OUTPUT): the dictionaries that sales need were brought in.
CREATE OR REPLACE FUNCTION slownikizainicjalizowane(OUT ok boolean) LANGUAGE sql AS $$
    SELECT EXISTS (SELECT 1 FROM stawki_vat) AND EXISTS (SELECT 1 FROM jednostki_miary) AND EXISTS (SELECT 1 FROM mag__magazyny)
$$;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'zwrocdanesklepu',
 'SELECT v.*, p.pdm_Akronim AS AkronimPodmiotu, p.pdm_Symbol AS SymbolPodmiotu, p.pdm_Www AS WwwPodmiotu, p.pdm_IdZewn AS IdZewnPodmiotu, s.skl_AdresId AS AdresSklepuId, s.skl_MagazynId AS MagazynSklepuId, s.skl_Guid AS GuidSklepu FROM v_DaneSklepu v JOIN pdm_Sklepy s ON s.skl_Id = v."SklepId" JOIN pdm__Podmioty p ON p.pdm_Id = s.skl_PodmiotId ORDER BY v."SklepId" LIMIT 1', 1),
('SynchroForest', 'slownikizainicjalizowane', 'slownikizainicjalizowane', 2)
ON CONFLICT DO NOTHING;

-- ============================================================================================
-- The external trade system's database as the synchroniser reads it (018 GtNavireoDbHandler: the
-- named queries of v_ZapytaniaSqlSynchroSysZewn and its own inline SQL, run on the connection that
-- parametrygt names), written from those callers: what the external system keeps, filled by its
-- stand-in or by a test. The tables that the inline SQL names keep those names (tw__Towar,
-- tw_ZmianaTw, pd_Uzytkownik, kh__Kontrahent, adr__Ewid, dok__Dokument, su_Parametr); the rest
-- are in the schema syszewn. Goods types: 1 goods, 2 set, 4 service, 8 extra service, 16 recycling
-- charge; warehouse document kinds (dok_Typ, dok_Podtyp): 9 MM, 10/1 PW, 10/2 WZ, 11/1 PZ,
-- 11/2 PZ aprowizacja, 11/3 PZ with VAT, 12 dependent PW, 13 dependent RW, 35 RW; sales corrections
-- and returns: dok_Typ 4 and 2.
-- The markers of the external system's database, which SQLServerBrowser.SprawdzPoprawnoscWersjiBazySystemuZewnetrznego
-- reads (fn_listextendedproperty): inspdm, a database of that system, and its version wer (at least 1.2000;
-- 1.4800, the version of the GT stand-in, stubs/ZenleZa).
INSERT INTO sys.extended_properties VALUES ('inspdm', ''), ('wer', '1.4800') ON CONFLICT DO NOTHING;
CREATE SCHEMA IF NOT EXISTS syszewn;
CREATE TABLE IF NOT EXISTS syszewn.parametry (id int PRIMARY KEY CHECK (id = 1), wersja text NOT NULL DEFAULT '1.0',
    kontrahencifsu int NOT NULL DEFAULT 0, kontrolanip int NOT NULL DEFAULT 0, wymusrozszerzenie boolean NOT NULL DEFAULT false);
INSERT INTO syszewn.parametry (id) VALUES (1) ON CONFLICT DO NOTHING;
-- Which payments sales may use: trade credit, instalments (and its institution), card (and its
-- authorisation centre), transfer.
CREATE TABLE IF NOT EXISTS su_parametr (su_id int PRIMARY KEY CHECK (su_id = 1), su_platodr boolean NOT NULL DEFAULT false,
    su_kredytspr boolean NOT NULL DEFAULT false, su_kredytsprid int, su_kartaspr boolean NOT NULL DEFAULT false, su_kartasprid int,
    su_przelewspr boolean NOT NULL DEFAULT false);
INSERT INTO su_parametr (su_id) VALUES (1) ON CONFLICT DO NOTHING;
CREATE TABLE IF NOT EXISTS syszewn.numeracja (typ int PRIMARY KEY, lamprzezmagazyn boolean NOT NULL DEFAULT false,
    lamprzezmiesiac boolean NOT NULL DEFAULT false);
CREATE TABLE IF NOT EXISTS syszewn.waluty (symbol text PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS syszewn.kursy (symbol text NOT NULL, data timestamp NOT NULL, kurs numeric(18, 4) NOT NULL, PRIMARY KEY (symbol, data));
CREATE TABLE IF NOT EXISTS syszewn.jednostki (symbol text PRIMARY KEY, nazwa text NOT NULL, kwantyfikacja int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS syszewn.stawki_vat (id int PRIMARY KEY, symbol text NOT NULL, nazwa text NOT NULL, procent numeric(5, 2), priorytet int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS syszewn.grupy_towarow (id int PRIMARY KEY, nazwa text NOT NULL, priorytet int NOT NULL DEFAULT 0, zdjecie bytea);
CREATE TABLE IF NOT EXISTS syszewn.grupy_kontrahentow (id int PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS syszewn.cechy_towarow (id int PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS syszewn.cechy_kontrahentow (id int PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS syszewn.kategorie (id int PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE IF NOT EXISTS syszewn.formy_platnosci (id int PRIMARY KEY, nazwa text NOT NULL, termin int NOT NULL DEFAULT 0, typ int NOT NULL DEFAULT 0, instytucja int);
-- posident: the shop (its GUID) that took the warehouse over; znacznik: marked as a shop's.
CREATE TABLE IF NOT EXISTS syszewn.magazyny (id int PRIMARY KEY, symbol text NOT NULL, nazwa text NOT NULL, opis text,
    pos boolean NOT NULL DEFAULT false, glowny boolean NOT NULL DEFAULT false, posident uuid, znacznik boolean NOT NULL DEFAULT false,
    telefon text, faks text, ulica text, nrdomu text, nrlokalu text, kod text, miejscowosc text, wojewodztwo int, poczta text, gmina text,
    powiat text, skrytka text);
CREATE TABLE IF NOT EXISTS syszewn.kasy (id int PRIMARY KEY, symbol text NOT NULL, nazwa text NOT NULL, opis text);
CREATE TABLE IF NOT EXISTS syszewn.poziomy_cen (nr int PRIMARY KEY CHECK (nr BETWEEN 1 AND 10), nazwa text NOT NULL, waluta text NOT NULL DEFAULT 'PLN');
-- The external system has its ten price levels from the start, named as the shop's levels are.
INSERT INTO syszewn.poziomy_cen (nr, nazwa) SELECT n, 'Cennik ' || n FROM generate_series(1, 10) n ON CONFLICT DO NOTHING;
-- Each good's price at each level (018 F_pobierzDaneCen asks for it under the level's name, Cennik1..Cennik10).
CREATE TABLE IF NOT EXISTS syszewn.ceny (towar int NOT NULL, poziom int NOT NULL CHECK (poziom BETWEEN 1 AND 10), netto numeric(18, 2) NOT NULL,
    brutto numeric(18, 2) NOT NULL, rabat numeric(18, 4) NOT NULL DEFAULT 0, PRIMARY KEY (towar, poziom));
CREATE TABLE IF NOT EXISTS pd_uzytkownik (uz_id int PRIMARY KEY, uz_identyfikator text NOT NULL, uz_imie text, uz_nazwisko text,
    uz_status boolean NOT NULL DEFAULT true, uz_login text, uz_haslo text, uz_kasa int);
CREATE TABLE IF NOT EXISTS syszewn.uzytkownicy_uprawnienia (uzytkownik int NOT NULL, uprawnienie int NOT NULL, PRIMARY KEY (uzytkownik, uprawnienie));
CREATE TABLE IF NOT EXISTS syszewn.podmiot_glowny (id int PRIMARY KEY CHECK (id = 1), idzewn int, symbol text, akronim text, nazwa text, nip text,
    regon text, bank text, rachunek text, email text, www text, telefon text, faks text, ulica text, nrdomu text, nrlokalu text, kod text,
    miejscowosc text, wojewodztwo int, poczta text, gmina text, powiat text, skrytka text);
-- Customers; their NIP and address in adr__Ewid (adr_TypAdresu 1: the customer's main address).
CREATE TABLE IF NOT EXISTS kh__kontrahent (kh_id int PRIMARY KEY, kh_symbol text, kh_akronim text NOT NULL, kh_nazwa text NOT NULL,
    kh_regon text, kh_pesel text, kh_bank text, kh_rachunek text, kh_email text, kh_www text, kh_opis text, kh_nrdowodu text, kh_organ text,
    kh_datawyd timestamp, kh_pracownik text, kh_rabat numeric(5, 2), kh_grupa int, kh_aktywny boolean NOT NULL DEFAULT true,
    kh_detaliczny boolean NOT NULL DEFAULT false, kh_indywidualny boolean NOT NULL DEFAULT false, kh_centrumkarty boolean NOT NULL DEFAULT false,
    kh_centrumraty boolean NOT NULL DEFAULT false, kh_platodroczone boolean NOT NULL DEFAULT false, kh_uproszczony boolean NOT NULL DEFAULT false,
    kh_kodkarty text, kh_zdjecie bytea);
CREATE TABLE IF NOT EXISTS adr__ewid (adr_id serial PRIMARY KEY, adr_idobiektu int NOT NULL, adr_typadresu int NOT NULL DEFAULT 1, adr_nip text,
    adr_telefon text, adr_faks text, adr_ulica text, adr_nrdomu text, adr_nrlokalu text, adr_kod text, adr_miejscowosc text, adr_wojewodztwo int,
    adr_poczta text, adr_gmina text, adr_powiat text, adr_skrytka text);
CREATE TABLE IF NOT EXISTS syszewn.kontrahenci_cechy (kontrahent int NOT NULL, cecha int NOT NULL, PRIMARY KEY (kontrahent, cecha));
-- Goods; tw_ZmianaTw: the change number of each (raised when it changes) and when it changed.
CREATE TABLE IF NOT EXISTS tw__towar (tw_id int PRIMARY KEY, tw_typ int NOT NULL DEFAULT 1, tw_symbol text NOT NULL, tw_grupa int,
    tw_powiazany int, tw_nazwa text NOT NULL, tw_nazwafiskalna text, tw_opis text, tw_kodkresk text, tw_zdjecie bytea, tw_zdjecieid int,
    tw_aktywny boolean NOT NULL DEFAULT true, tw_vat int, tw_jednostka text NOT NULL DEFAULT 'szt.', tw_pkwiu text, tw_plu text,
    tw_cenaotwarta boolean NOT NULL DEFAULT false, tw_dowazenia boolean NOT NULL DEFAULT false, tw_oplataid int);
CREATE TABLE IF NOT EXISTS tw_zmianatw (twz_towarid int PRIMARY KEY, twz_nrzmiany int NOT NULL DEFAULT 0, twz_czasmodyf timestamp NOT NULL DEFAULT LOCALTIMESTAMP);
CREATE TABLE IF NOT EXISTS syszewn.towary_cechy (towar int NOT NULL, cecha int NOT NULL, PRIMARY KEY (towar, cecha));
CREATE TABLE IF NOT EXISTS syszewn.kody_kreskowe (kod text PRIMARY KEY, towar int NOT NULL, ilosc numeric(18, 4));
CREATE TABLE IF NOT EXISTS syszewn.stany (towar int NOT NULL, magazyn int NOT NULL, stan numeric(18, 4) NOT NULL, PRIMARY KEY (towar, magazyn));
CREATE TABLE IF NOT EXISTS dok__dokument (dok_id int PRIMARY KEY, dok_typ int NOT NULL, dok_podtyp int NOT NULL DEFAULT 0, dok_nr int NOT NULL,
    dok_nrpelny text NOT NULL, dok_datawyst timestamp NOT NULL, dok_magid int, dok_zrodlo int, dok_zwrotmm int NOT NULL DEFAULT 0, dok_uwagi text,
    dok_wystawil text, dok_kategoria int, dok_kontrahent int, dok_personel int, dok_koryguje int, dok_dodok int, dok_dodoknrpelny text,
    dok_dodokdata timestamp, dok_netto numeric(18, 2) NOT NULL DEFAULT 0, dok_brutto numeric(18, 2) NOT NULL DEFAULT 0,
    dok_opakowaniaprzyj numeric(18, 2) NOT NULL DEFAULT 0, dok_opakowaniawyd numeric(18, 2) NOT NULL DEFAULT 0,
    dok_calk numeric(18, 2) NOT NULL DEFAULT 0, dok_waluta text NOT NULL DEFAULT 'PLN', dok_cenniknb boolean NOT NULL DEFAULT false);
CREATE TABLE IF NOT EXISTS syszewn.dokumenty_pozycje (dokument int NOT NULL REFERENCES dok__dokument ON DELETE CASCADE, lp int NOT NULL,
    towar int NOT NULL, ilosc numeric(18, 4) NOT NULL, procentvat numeric(5, 2) NOT NULL DEFAULT 0, vat int, cenanetto numeric(18, 2) NOT NULL DEFAULT 0,
    cenabrutto numeric(18, 2) NOT NULL DEFAULT 0, wartnetto numeric(18, 2) NOT NULL DEFAULT 0, wartbrutto numeric(18, 2) NOT NULL DEFAULT 0,
    wartvat numeric(18, 2) NOT NULL DEFAULT 0, korygujelp int NOT NULL DEFAULT 0, opis text, jednostka text NOT NULL DEFAULT 'szt.',
    jednostkawyb text, przelicznik numeric(18, 4) NOT NULL DEFAULT 1, przelicznikwyb numeric(18, 4), PRIMARY KEY (dokument, lp));
-- Promotions (of a price level nr 1..10, a discount, when they hold), their goods and customers.
CREATE TABLE IF NOT EXISTS syszewn.promocje (pc_id int PRIMARY KEY, pc_nazwa text NOT NULL, pc_rabat numeric(18, 4) NOT NULL DEFAULT 0,
    pc_od timestamp, pc_do timestamp, pc_nieaktywna boolean NOT NULL DEFAULT false, pc_cenypoziom int, pc_ograniczonaczasowo boolean NOT NULL DEFAULT false,
    pc_interwal int NOT NULL DEFAULT 0, pc_calydzien boolean NOT NULL DEFAULT true, pc_robocze boolean NOT NULL DEFAULT false, pc_poczatekzcyklu timestamp,
    pc_coile int NOT NULL DEFAULT 0, pc_dnitygodnia int NOT NULL DEFAULT 0, pc_dzienmiesiaca int NOT NULL DEFAULT 0,
    pc_definicjazlozona boolean NOT NULL DEFAULT false, pc_dzienporzadek int NOT NULL DEFAULT 0, pc_dzienrodzaj int NOT NULL DEFAULT 0,
    pc_miesiac int NOT NULL DEFAULT 0, pc_rodzajpowtorzen int NOT NULL DEFAULT 0, pc_ilepowtorzen int NOT NULL DEFAULT 0, pc_koniecpowtorzen timestamp,
    pc_khgrid int, pc_wyborkh int NOT NULL DEFAULT 0, pc_twgrid int, pc_wybortw int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS syszewn.promocje_towary (promocja int NOT NULL REFERENCES syszewn.promocje ON DELETE CASCADE, towar int NOT NULL, PRIMARY KEY (promocja, towar));
CREATE TABLE IF NOT EXISTS syszewn.promocje_kontrahenci (promocja int NOT NULL REFERENCES syszewn.promocje ON DELETE CASCADE, kontrahent int NOT NULL, PRIMARY KEY (promocja, kontrahent));

-- The other external system's (018 MoriaDbHandler, MoriaSferaApi) tables that its inline SQL names:
-- the customers' memberships of loyalty programmes, and whether a customer's NIP must be unique (1).
CREATE SCHEMA IF NOT EXISTS modeldanychcontainer;
CREATE TABLE IF NOT EXISTS modeldanychcontainer.uczestnictwaprogramowlojalnosciowych (id serial PRIMARY KEY, numerkarty text, punkty numeric(18, 2) NOT NULL DEFAULT 0,
    podmiot_id int NOT NULL, programlojalnosciowy_id int NOT NULL, UNIQUE (podmiot_id, programlojalnosciowy_id));
CREATE TABLE IF NOT EXISTS modeldanychcontainer.parametrypodmiotow (id int PRIMARY KEY CHECK (id = 1), przestrzegajunikalnoscinipu int NOT NULL DEFAULT 0);
INSERT INTO modeldanychcontainer.parametrypodmiotow (id) VALUES (1) ON CONFLICT DO NOTHING;

-- The shop database's objects that 018's inline SQL names: the warehouse document kinds' number
-- extensions (v_TypyDokMagazynowych: [Typ] 5 the PW of a stock-taking) and sp_UstawParametrySync,
-- which makes sure the synchronisation's settings row is there.
CREATE OR REPLACE VIEW v_typydokmagazynowych AS SELECT typ, symbol, rozszerzenie FROM numeracje WHERE magazynowy;
CREATE OR REPLACE FUNCTION sp_ustawparametrysync() RETURNS void LANGUAGE sql AS $$
    INSERT INTO ustawienia_synchronizacji (id) VALUES (1) ON CONFLICT DO NOTHING;
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroSysZewn', 'wersjabazy', 'SELECT wersja FROM syszewn.parametry WHERE id = 1', 1),
('SynchroSysZewn', 'metadane - waluty', 'SELECT symbol AS Symbol, nazwa AS Nazwa FROM syszewn.waluty ORDER BY symbol', 1),
('SynchroSysZewn', 'pokrewne - kursy', 'SELECT DISTINCT ON (symbol) symbol AS Symbol, kurs AS Kurs, data AS Data FROM syszewn.kursy ORDER BY symbol, data DESC', 1),
('SynchroSysZewn', 'metadane - jednostkimiary', 'SELECT symbol AS Symbol, nazwa AS Nazwa, kwantyfikacja AS Kwantyfikacja FROM syszewn.jednostki ORDER BY symbol', 1),
('SynchroSysZewn', 'metadane - stawkivat', 'SELECT id AS Id, nazwa AS Nazwa, procent AS Procent, symbol AS Symbol, priorytet AS Priorytet FROM syszewn.stawki_vat ORDER BY id', 1),
('SynchroSysZewn', 'metadane - grupytw', 'SELECT id AS Id, nazwa AS Nazwa, zdjecie AS Zdjecie, priorytet AS Priorytet FROM syszewn.grupy_towarow ORDER BY id', 1),
('SynchroSysZewn', 'metadane - grupykh', 'SELECT id AS Id, nazwa AS Nazwa FROM syszewn.grupy_kontrahentow ORDER BY id', 1),
('SynchroSysZewn', 'metadane - cechytw', 'SELECT id AS Id, nazwa AS Nazwa FROM syszewn.cechy_towarow ORDER BY id', 1),
('SynchroSysZewn', 'metadane - cechykh', 'SELECT id AS Id, nazwa AS Nazwa FROM syszewn.cechy_kontrahentow ORDER BY id', 1),
('SynchroSysZewn', 'metadane - kategorie', 'SELECT id AS Id, nazwa AS Nazwa FROM syszewn.kategorie ORDER BY id', 1),
('SynchroSysZewn', 'metadane - formyplatnosci', 'SELECT id AS Id, nazwa AS Nazwa, termin AS Termin, typ AS Typ, instytucja AS Instytucja FROM syszewn.formy_platnosci ORDER BY id', 1),
('SynchroSysZewn', 'metadane - magazyny', 'SELECT m.id AS Id, m.nazwa AS Nazwa, m.symbol AS Symbol, m.opis AS Opis, m.pos AS czyPOS, m.glowny AS czyGlowny, m.ulica AS Ulica, m.nrdomu AS NrDomu, m.nrlokalu AS NrLokalu, m.kod AS Kod, m.miejscowosc AS Miejscowosc, NULL::int AS adrId FROM syszewn.magazyny m ORDER BY m.id', 1),
('SynchroSysZewn', 'listakas', 'SELECT id AS Id, nazwa AS Nazwa, symbol AS Symbol, opis AS Opis FROM syszewn.kasy ORDER BY id', 1),
('SynchroSysZewn', 'metadane - poziomycengt', 'SELECT max(nazwa) FILTER (WHERE nr = 1) AS Cennik1, max(waluta) FILTER (WHERE nr = 1) AS Waluta1, max(nazwa) FILTER (WHERE nr = 2) AS Cennik2, max(waluta) FILTER (WHERE nr = 2) AS Waluta2, max(nazwa) FILTER (WHERE nr = 3) AS Cennik3, max(waluta) FILTER (WHERE nr = 3) AS Waluta3, max(nazwa) FILTER (WHERE nr = 4) AS Cennik4, max(waluta) FILTER (WHERE nr = 4) AS Waluta4, max(nazwa) FILTER (WHERE nr = 5) AS Cennik5, max(waluta) FILTER (WHERE nr = 5) AS Waluta5, max(nazwa) FILTER (WHERE nr = 6) AS Cennik6, max(waluta) FILTER (WHERE nr = 6) AS Waluta6, max(nazwa) FILTER (WHERE nr = 7) AS Cennik7, max(waluta) FILTER (WHERE nr = 7) AS Waluta7, max(nazwa) FILTER (WHERE nr = 8) AS Cennik8, max(waluta) FILTER (WHERE nr = 8) AS Waluta8, max(nazwa) FILTER (WHERE nr = 9) AS Cennik9, max(waluta) FILTER (WHERE nr = 9) AS Waluta9, max(nazwa) FILTER (WHERE nr = 10) AS Cennik10, max(waluta) FILTER (WHERE nr = 10) AS Waluta10 FROM syszewn.poziomy_cen', 1),
('SynchroSysZewn', 'uzytkownicy', 'SELECT uz_Id AS Id, uz_Identyfikator AS Identyfikator, uz_Nazwisko AS Nazwisko, uz_Imie AS Imie, uz_Status AS status, uz_Login AS Login, uz_Haslo AS Haslo, uz_Haslo AS HasloFST, uz_Kasa AS IdKasy FROM pd_Uzytkownik ORDER BY uz_Id', 1),
('SynchroSysZewn', 'uzytkownicyuprawnienia', 'SELECT uzytkownik AS UzytkownikId, uprawnienie AS UprawnienieId FROM syszewn.uzytkownicy_uprawnienia ORDER BY 1, 2', 1),
('SynchroSysZewn', 'metadane - podmiotglowny', 'SELECT akronim, idzewn AS IdZewn, regon, rachunek AS Rachbankowy, www, email, nazwa, nip AS Nip, symbol, bank FROM syszewn.podmiot_glowny WHERE id = 1', 1),
('SynchroSysZewn', 'metadane - adrescentrali', 'SELECT p.telefon, p.faks, p.ulica, p.nrdomu AS nrDomu, p.nrlokalu AS nrLokalu, p.poczta, p.powiat, p.wojewodztwo AS Wojewodztwo, p.kod, p.gmina, p.miejscowosc, p.skrytka FROM syszewn.podmiot_glowny p WHERE p.id = 1', 1),
('SynchroSysZewn', 'metadane - adressklepu', 'SELECT m.telefon, m.faks, m.ulica, m.nrdomu AS nrDomu, m.nrlokalu AS nrLokalu, m.poczta, m.powiat, m.wojewodztwo AS Wojewodztwo, m.kod, m.gmina, m.miejscowosc, m.skrytka FROM syszewn.magazyny m WHERE m.id = @magazyn', 1),
('SynchroSysZewn', 'aktywni kontrahenci', 'SELECT k.kh_Id AS id, k.kh_Akronim AS akronim, k.kh_Bank AS bank, k.kh_Detaliczny AS detaliczny, k.kh_Aktywny AS dostepnosc, k.kh_Email AS email, k.kh_Nazwa AS nazwa, a.adr_NIP AS nip, k.kh_Rachunek AS nrRachunku, k.kh_Opis AS opis, k.kh_Pesel AS pesel, k.kh_Regon AS regon, k.kh_Symbol AS symbol, k.kh_NrDowodu AS nrDowodu, k.kh_Organ AS organ, k.kh_Pracownik AS pracownik, k.kh_Rabat AS Rabat, k.kh_DataWyd AS dataWyd, k.kh_Grupa AS Grupa, k.kh_Indywidualny AS Indywidualny, k.kh_CentrumKarty AS CentrumKarty, k.kh_CentrumRaty AS CentrumRaty, k.kh_Www AS www, k.kh_Zdjecie AS Zdjecie, k.kh_Id AS IdSysZewn, a.adr_Faks AS faks, a.adr_Telefon AS telefon, a.adr_Gmina AS gmina, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrlokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_Skrytka AS skrytka, a.adr_Ulica AS ulica, a.adr_Wojewodztwo AS wojewodztwo, k.kh_PlatOdroczone AS KredytKupiecki, k.kh_Uproszczony AS CzyUproszczony, k.kh_KodKarty AS KodKarty FROM kh__Kontrahent k LEFT JOIN adr__Ewid a ON a.adr_IdObiektu = k.kh_Id AND a.adr_TypAdresu = 1 WHERE k.kh_Aktywny ORDER BY k.kh_Id', 1),
('SynchroSysZewn', 'kontrahenci z cechami', 'SELECT k.kh_Id AS id, k.kh_Akronim AS akronim, k.kh_Bank AS bank, k.kh_Detaliczny AS detaliczny, k.kh_Aktywny AS dostepnosc, k.kh_Email AS email, k.kh_Nazwa AS nazwa, a.adr_NIP AS nip, k.kh_Rachunek AS nrRachunku, k.kh_Opis AS opis, k.kh_Pesel AS pesel, k.kh_Regon AS regon, k.kh_Symbol AS symbol, k.kh_NrDowodu AS nrDowodu, k.kh_Organ AS organ, k.kh_Pracownik AS pracownik, k.kh_Rabat AS Rabat, k.kh_DataWyd AS dataWyd, k.kh_Grupa AS Grupa, k.kh_Indywidualny AS Indywidualny, k.kh_CentrumKarty AS CentrumKarty, k.kh_CentrumRaty AS CentrumRaty, k.kh_Www AS www, k.kh_Zdjecie AS Zdjecie, k.kh_Id AS IdSysZewn, a.adr_Faks AS faks, a.adr_Telefon AS telefon, a.adr_Gmina AS gmina, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrlokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_Skrytka AS skrytka, a.adr_Ulica AS ulica, a.adr_Wojewodztwo AS wojewodztwo, k.kh_PlatOdroczone AS KredytKupiecki, k.kh_Uproszczony AS CzyUproszczony, k.kh_KodKarty AS KodKarty FROM kh__Kontrahent k LEFT JOIN adr__Ewid a ON a.adr_IdObiektu = k.kh_Id AND a.adr_TypAdresu = 1 WHERE k.kh_Aktywny AND EXISTS (SELECT 1 FROM syszewn.kontrahenci_cechy c WHERE c.kontrahent = k.kh_Id AND c.cecha::text IN (SELECT unnest(string_to_array(replace(podmiotparam, '' '', ''''), '','')) FROM ustawienia_synchronizacji WHERE id = 1)) ORDER BY k.kh_Id', 1),
('SynchroSysZewn', 'kontrahenci z grup', 'SELECT k.kh_Id AS id, k.kh_Akronim AS akronim, k.kh_Bank AS bank, k.kh_Detaliczny AS detaliczny, k.kh_Aktywny AS dostepnosc, k.kh_Email AS email, k.kh_Nazwa AS nazwa, a.adr_NIP AS nip, k.kh_Rachunek AS nrRachunku, k.kh_Opis AS opis, k.kh_Pesel AS pesel, k.kh_Regon AS regon, k.kh_Symbol AS symbol, k.kh_NrDowodu AS nrDowodu, k.kh_Organ AS organ, k.kh_Pracownik AS pracownik, k.kh_Rabat AS Rabat, k.kh_DataWyd AS dataWyd, k.kh_Grupa AS Grupa, k.kh_Indywidualny AS Indywidualny, k.kh_CentrumKarty AS CentrumKarty, k.kh_CentrumRaty AS CentrumRaty, k.kh_Www AS www, k.kh_Zdjecie AS Zdjecie, k.kh_Id AS IdSysZewn, a.adr_Faks AS faks, a.adr_Telefon AS telefon, a.adr_Gmina AS gmina, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_NrDomu AS nrDomu, a.adr_NrLokalu AS nrlokalu, a.adr_Poczta AS poczta, a.adr_Powiat AS powiat, a.adr_Skrytka AS skrytka, a.adr_Ulica AS ulica, a.adr_Wojewodztwo AS wojewodztwo, k.kh_PlatOdroczone AS KredytKupiecki, k.kh_Uproszczony AS CzyUproszczony, k.kh_KodKarty AS KodKarty FROM kh__Kontrahent k LEFT JOIN adr__Ewid a ON a.adr_IdObiektu = k.kh_Id AND a.adr_TypAdresu = 1 WHERE k.kh_Aktywny AND k.kh_Grupa::text IN (SELECT unnest(string_to_array(replace(podmiotparam, '' '', ''''), '','')) FROM ustawienia_synchronizacji WHERE id = 1) ORDER BY k.kh_Id', 1),
('SynchroSysZewn', 'idaktywnychkontrahentow', 'SELECT kh_Id AS Id FROM kh__Kontrahent WHERE kh_Aktywny ORDER BY kh_Id', 1),
('SynchroSysZewn', 'pokrewne - kontrahencicechy', 'SELECT cecha AS cechaId, kontrahent AS podmiotId FROM syszewn.kontrahenci_cechy ORDER BY 2, 1', 1),
('SynchroSysZewn', 'aktywne towary 1.20', 'SELECT T.tw_Id AS ID, CASE T.tw_Typ WHEN 2 THEN 4 WHEN 4 THEN 3 WHEN 8 THEN 3 WHEN 16 THEN 5 ELSE 1 END AS Typ, T.tw_Symbol AS Symbol, T.tw_Grupa AS grupaId, T.tw_Powiazany AS powiazany, T.tw_Nazwa AS nazwa, T.tw_NazwaFiskalna AS nazwafiskalna, T.tw_Opis AS Opis, T.tw_KodKresk AS Kodkresk, T.tw_Zdjecie AS Zdjecie, T.tw_Aktywny AS Dostepnosc, T.tw_Vat AS vatId, T.tw_Jednostka AS jednostka, T.tw_PKWiU AS pkwiu, T.tw_PLU AS plu, T.tw_CenaOtwarta AS cenaotwarta, T.tw_DoWazenia AS dowazenia, T.tw_Typ = 16 AS OplataDodatkowa, T.tw_OplataId AS PowiazanaOplataDodatkowa FROM tw__Towar T WHERE T.tw_Aktywny ORDER BY T.tw_Id', 1),
('SynchroSysZewn', 'towary z cechami 1.20', 'SELECT T.tw_Id AS ID, CASE T.tw_Typ WHEN 2 THEN 4 WHEN 4 THEN 3 WHEN 8 THEN 3 WHEN 16 THEN 5 ELSE 1 END AS Typ, T.tw_Symbol AS Symbol, T.tw_Grupa AS grupaId, T.tw_Powiazany AS powiazany, T.tw_Nazwa AS nazwa, T.tw_NazwaFiskalna AS nazwafiskalna, T.tw_Opis AS Opis, T.tw_KodKresk AS Kodkresk, T.tw_Zdjecie AS Zdjecie, T.tw_Aktywny AS Dostepnosc, T.tw_Vat AS vatId, T.tw_Jednostka AS jednostka, T.tw_PKWiU AS pkwiu, T.tw_PLU AS plu, T.tw_CenaOtwarta AS cenaotwarta, T.tw_DoWazenia AS dowazenia, T.tw_Typ = 16 AS OplataDodatkowa, T.tw_OplataId AS PowiazanaOplataDodatkowa FROM tw__Towar T WHERE T.tw_Aktywny AND EXISTS (SELECT 1 FROM syszewn.towary_cechy c WHERE c.towar = T.tw_Id AND c.cecha::text IN (SELECT unnest(string_to_array(replace(towarparam, '' '', ''''), '','')) FROM ustawienia_synchronizacji WHERE id = 1)) ORDER BY T.tw_Id', 1),
('SynchroSysZewn', 'towary z grup 1.20', 'SELECT T.tw_Id AS ID, CASE T.tw_Typ WHEN 2 THEN 4 WHEN 4 THEN 3 WHEN 8 THEN 3 WHEN 16 THEN 5 ELSE 1 END AS Typ, T.tw_Symbol AS Symbol, T.tw_Grupa AS grupaId, T.tw_Powiazany AS powiazany, T.tw_Nazwa AS nazwa, T.tw_NazwaFiskalna AS nazwafiskalna, T.tw_Opis AS Opis, T.tw_KodKresk AS Kodkresk, T.tw_Zdjecie AS Zdjecie, T.tw_Aktywny AS Dostepnosc, T.tw_Vat AS vatId, T.tw_Jednostka AS jednostka, T.tw_PKWiU AS pkwiu, T.tw_PLU AS plu, T.tw_CenaOtwarta AS cenaotwarta, T.tw_DoWazenia AS dowazenia, T.tw_Typ = 16 AS OplataDodatkowa, T.tw_OplataId AS PowiazanaOplataDodatkowa FROM tw__Towar T WHERE T.tw_Aktywny AND T.tw_Grupa::text IN (SELECT unnest(string_to_array(replace(towarparam, '' '', ''''), '','')) FROM ustawienia_synchronizacji WHERE id = 1) ORDER BY T.tw_Id', 1),
('SynchroSysZewn', 'wszystkie towary 1.20', 'SELECT T.tw_Id AS ID, CASE T.tw_Typ WHEN 2 THEN 4 WHEN 4 THEN 3 WHEN 8 THEN 3 WHEN 16 THEN 5 ELSE 1 END AS Typ, T.tw_Symbol AS Symbol, T.tw_Grupa AS grupaId, T.tw_Powiazany AS powiazany, T.tw_Nazwa AS nazwa, T.tw_NazwaFiskalna AS nazwafiskalna, T.tw_Opis AS Opis, T.tw_KodKresk AS Kodkresk, T.tw_Zdjecie AS Zdjecie, T.tw_Aktywny AS Dostepnosc, T.tw_Vat AS vatId, T.tw_Jednostka AS jednostka, T.tw_PKWiU AS pkwiu, T.tw_PLU AS plu, T.tw_CenaOtwarta AS cenaotwarta, T.tw_DoWazenia AS dowazenia, T.tw_Typ = 16 AS OplataDodatkowa, T.tw_OplataId AS PowiazanaOplataDodatkowa FROM tw__Towar T', 1),
('SynchroSysZewn', 'dane towarow', 'SELECT T.tw_Id AS ID, CASE T.tw_Typ WHEN 2 THEN 4 WHEN 4 THEN 3 WHEN 8 THEN 3 WHEN 16 THEN 5 ELSE 1 END AS Typ, T.tw_Symbol AS Symbol, T.tw_Grupa AS grupaId, T.tw_Powiazany AS powiazany, T.tw_Nazwa AS nazwa, T.tw_NazwaFiskalna AS nazwafiskalna, T.tw_Opis AS Opis, T.tw_KodKresk AS Kodkresk, T.tw_Aktywny AS Dostepnosc, T.tw_Vat AS vatId, T.tw_Jednostka AS jednostka, T.tw_PKWiU AS pkwiu, T.tw_PLU AS plu, T.tw_CenaOtwarta AS cenaotwarta, T.tw_DoWazenia AS dowazenia, T.tw_Typ = 16 AS OplataDodatkowa, T.tw_OplataId AS PowiazanaOplataDodatkowa FROM tw__Towar T', 1),
('SynchroSysZewn', 'wszystkie towary', 'SELECT * FROM (SELECT T.tw_Id AS TowarId, coalesce(z.twz_NrZmiany, 0) AS ZmianaNR, T.tw_ZdjecieId AS ZdjecieIdZewn, T.tw_Powiazany AS powiazany, T.tw_Aktywny AS Dostepnosc, z.twz_CzasModyf AS DataModyfikacji, T.tw_Id AS twz_TowarId FROM tw__Towar T LEFT JOIN tw_ZmianaTw z ON z.twz_TowarId = T.tw_Id) x', 1),
('SynchroSysZewn', 'aktywne towary', 'SELECT * FROM (SELECT T.tw_Id AS TowarId, coalesce(z.twz_NrZmiany, 0) AS ZmianaNR, T.tw_ZdjecieId AS ZdjecieIdZewn, T.tw_Powiazany AS powiazany, T.tw_Aktywny AS Dostepnosc, z.twz_CzasModyf AS DataModyfikacji, T.tw_Id AS twz_TowarId FROM tw__Towar T LEFT JOIN tw_ZmianaTw z ON z.twz_TowarId = T.tw_Id WHERE T.tw_Aktywny) x', 1),
('SynchroSysZewn', 'towary z cechami', 'SELECT * FROM (SELECT T.tw_Id AS TowarId, coalesce(z.twz_NrZmiany, 0) AS ZmianaNR, T.tw_ZdjecieId AS ZdjecieIdZewn, T.tw_Powiazany AS powiazany, T.tw_Aktywny AS Dostepnosc, z.twz_CzasModyf AS DataModyfikacji, T.tw_Id AS twz_TowarId FROM tw__Towar T LEFT JOIN tw_ZmianaTw z ON z.twz_TowarId = T.tw_Id WHERE T.tw_Aktywny AND EXISTS (SELECT 1 FROM syszewn.towary_cechy c WHERE c.towar = T.tw_Id AND c.cecha::text IN (SELECT unnest(string_to_array(replace(towarparam, '' '', ''''), '','')) FROM ustawienia_synchronizacji WHERE id = 1))) x', 1),
('SynchroSysZewn', 'towary z grup', 'SELECT * FROM (SELECT T.tw_Id AS TowarId, coalesce(z.twz_NrZmiany, 0) AS ZmianaNR, T.tw_ZdjecieId AS ZdjecieIdZewn, T.tw_Powiazany AS powiazany, T.tw_Aktywny AS Dostepnosc, z.twz_CzasModyf AS DataModyfikacji, T.tw_Id AS twz_TowarId FROM tw__Towar T LEFT JOIN tw_ZmianaTw z ON z.twz_TowarId = T.tw_Id WHERE T.tw_Aktywny AND T.tw_Grupa::text IN (SELECT unnest(string_to_array(replace(towarparam, '' '', ''''), '','')) FROM ustawienia_synchronizacji WHERE id = 1)) x', 1),
('SynchroSysZewn', 'zdjecie towaru', 'SELECT tw_Zdjecie AS Zdjecie FROM tw__Towar WHERE tw_Id = @towarId', 1),
('SynchroSysZewn', 'pokrewne - towarycechy', 'SELECT towar AS towarId, cecha AS cechaId FROM syszewn.towary_cechy ORDER BY 1, 2', 1),
('SynchroSysZewn', 'pokrewne - kodykresk', 'SELECT kod AS Kod, towar AS TowarId, ilosc AS Ilosc FROM syszewn.kody_kreskowe ORDER BY towar, kod', 1),
('SynchroSysZewn', 'pokrewne - kodykresk - stary', 'SELECT kod AS Kod, towar AS TowarId FROM syszewn.kody_kreskowe ORDER BY towar, kod', 1),
('SynchroSysZewn', 'pokrewne - stanymagzewn', 'SELECT s.towar, s.stan, t.tw_Symbol AS Symbol FROM syszewn.stany s JOIN tw__Towar t ON t.tw_Id = s.towar WHERE s.magazyn = @magazyn ORDER BY s.towar', 1),
('SynchroSysZewn', 'stanytowarowdlapw', 'SELECT stan, towar AS towarid FROM syszewn.stany WHERE magazyn::text = @magazyn ORDER BY towar', 1),
('SynchroSysZewn', 'pobierztabelestanow', 'SELECT towar AS st_TowId, magazyn AS st_MagId, stan AS st_Stan FROM syszewn.stany WHERE magazyn = @magId AND magazyn <> @magGlowny ORDER BY towar', 1),
('SynchroSysZewn', 'pokrewne - promocje', 'SELECT p.pc_rabat AS RabatProcentowy, p.pc_nazwa AS nazwa, coalesce(p.pc_khgrid, 0) AS GrupaKh, p.pc_od AS DataOd, p.pc_wybortw = 1 AS CzyListaTw, p.pc_twgrid AS GrupaTw FROM syszewn.promocje p WHERE NOT p.pc_nieaktywna AND p.pc_cenypoziom::text = @poziomCeny ORDER BY p.pc_id', 1),
('SynchroSysZewn', 'dokumentykorygujace', 'SELECT d.dok_Id AS Id, d.dok_Nr AS numer, d.dok_NrPelny AS numerpelny, d.dok_DataWyst AS Data, d.dok_Typ AS Typ, d.dok_Brutto AS WartBrutto, d.dok_Netto AS WartNetto, d.dok_OpakowaniaPrzyj AS OpakowaniaPrzyj, d.dok_OpakowaniaWyd AS OpakowaniaWyd, d.dok_Calk AS WartCalk, d.dok_Waluta AS waluta, d.dok_Personel AS Wystawil, d.dok_CennikNB AS CennikNB, d.dok_Koryguje AS koryguje FROM dok__Dokument d WHERE d.dok_Typ IN (2, 4) AND d.dok_MagId = @magazyn ORDER BY d.dok_Id', 1),
('SynchroSysZewn', 'pozycjedoksprzedazy', 'SELECT t.tw_Typ AS Typ, p.lp AS Lp, p.towar AS Towar, p.ilosc AS Ilosc, p.procentvat AS ProcentVAt, p.cenanetto AS CenaNetto, p.cenabrutto AS CenaBrutto, p.wartnetto AS WartNetto, p.wartbrutto AS WartBrutto, p.wartvat AS WartVat, p.vat AS vatID, p.korygujelp AS KorygujeLp, p.opis AS Opis, p.jednostka AS JednostkaSprz, p.jednostkawyb AS JednostkaWyb, p.przelicznik AS przelicznikJednSprz, p.przelicznikwyb AS przelicznikJednWyb FROM syszewn.dokumenty_pozycje p LEFT JOIN tw__Towar t ON t.tw_Id = p.towar WHERE p.dokument = @dokument ORDER BY p.lp', 1),
('SynchroSysZewn', 'dokumentymagazynowe', 'SELECT d.dok_Typ AS Typ, d.dok_Podtyp AS PodTyp, d.dok_DataWyst AS DataUtworzenia, d.dok_Zrodlo AS Zrodlo, d.dok_ZwrotMM AS ZwrotMM, d.dok_Id AS Id, d.dok_NrPelny AS nrPelny, d.dok_Nr AS numer, d.dok_Uwagi AS Uwagi, d.dok_Wystawil AS Wystawil, d.dok_Kategoria AS KategoriaId, d.dok_DoDok AS DoDokId FROM dok__Dokument d WHERE d.dok_MagId = @magazyn AND ((d.dok_Typ = 11 AND d.dok_Podtyp = 1 AND @pz = 1) OR (d.dok_Typ = 11 AND d.dok_Podtyp = 2 AND @pza = 1) OR (d.dok_Typ = 11 AND d.dok_Podtyp = 3 AND @pzv = 1) OR (d.dok_Typ = 9 AND @mm = 1) OR (d.dok_DataWyst >= @PWRWWZaWystawionePo AND ((d.dok_Typ = 10 AND d.dok_Podtyp = 2 AND @wza = 1) OR (d.dok_Typ IN (10, 12) AND d.dok_Podtyp <> 2 AND @pw = 1) OR (d.dok_Typ IN (13, 35) AND @rw = 1)))) ORDER BY d.dok_Id', 1),
('SynchroSysZewn', 'pozycjedokmagazynowych', 'SELECT p.towar AS Towar, p.jednostka AS JednostkaSprz, p.ilosc AS IloscSpodziewana, p.jednostkawyb AS JednostkaWyb, t.tw_Typ AS Typ, p.przelicznik AS przelicznikJednSprz, p.przelicznikwyb AS przelicznikJednWyb, t.tw_Typ = 16 AS OplataDodatkowa FROM syszewn.dokumenty_pozycje p LEFT JOIN tw__Towar t ON t.tw_Id = p.towar WHERE p.dokument = @dokument ORDER BY p.lp', 1),
('SynchroSysZewn', 'aktualizujadresmagazynu', 'UPDATE syszewn.magazyny SET telefon = @telefon, faks = @faks, ulica = @ulica, nrdomu = @nrDomu, nrlokalu = @nrLokalu, kod = @kod, miejscowosc = @miejscowosc, wojewodztwo = @wojewodztwoId, poczta = @poczta, gmina = @gmina, powiat = @powiat, skrytka = @skrytka WHERE id = @magazyn', 1),
('SynchroSysZewn', 'aktualizujznacznikmagazynu', 'UPDATE syszewn.magazyny SET znacznik = true WHERE id = @Id', 1),
('SynchroSysZewn', 'idkasy', 'SELECT uz_Kasa FROM pd_Uzytkownik WHERE uz_Id = @userId', 1),
('SynchroSysZewn', 'kontrahencifsu', 'SELECT kontrahencifsu FROM syszewn.parametry WHERE id = 1', 1),
('SynchroSysZewn', 'nip', 'SELECT kontrolanip FROM syszewn.parametry WHERE id = 1', 1),
('SynchroSysZewn', 'updatepersonelid', 'UPDATE dok__Dokument SET dok_Personel = @personelId WHERE dok_Id = @dokumentId', 1),
('SynchroSysZewn', 'updatepowiazanydokument', 'UPDATE dok__Dokument SET dok_DoDok = @doDokId, dok_DoDokNrPelny = @doDokNrPelny, dok_DoDokData = @doDokDataWystawienia WHERE dok_Id = @dokumentId', 1),
('SynchroSysZewn', 'czyistniejekolumnaposident', 'SELECT count(*) FROM information_schema.columns WHERE table_schema = ''syszewn'' AND table_name = ''magazyny'' AND column_name = ''posident''', 1),
('SynchroSysZewn', 'czymoznazablokowacmagazyn', 'SELECT count(*) FROM syszewn.magazyny WHERE id = @magId AND posident IS NOT NULL AND posident <> @posIdent', 1),
('SynchroSysZewn', 'znajdzidzablokowanegomagazynu', 'SELECT m.id, m.nazwa, m.symbol FROM syszewn.magazyny m WHERE m.posident = @posIdent ORDER BY m.id', 1),
('SynchroSysZewn', 'pobierznazwycennikowsyszewn', 'SELECT max(nazwa) FILTER (WHERE nr = 1) AS twp_NazwaCeny1, max(nazwa) FILTER (WHERE nr = 2) AS twp_NazwaCeny2, max(nazwa) FILTER (WHERE nr = 3) AS twp_NazwaCeny3, max(nazwa) FILTER (WHERE nr = 4) AS twp_NazwaCeny4, max(nazwa) FILTER (WHERE nr = 5) AS twp_NazwaCeny5, max(nazwa) FILTER (WHERE nr = 6) AS twp_NazwaCeny6, max(nazwa) FILTER (WHERE nr = 7) AS twp_NazwaCeny7, max(nazwa) FILTER (WHERE nr = 8) AS twp_NazwaCeny8, max(nazwa) FILTER (WHERE nr = 9) AS twp_NazwaCeny9, max(nazwa) FILTER (WHERE nr = 10) AS twp_NazwaCeny10 FROM syszewn.poziomy_cen', 1),
('SynchroSysZewn', 'pobierznowepromocjesyszewn', 'SELECT pc_id AS pc_Id, pc_nazwa AS pc_Nazwa, pc_rabat AS pc_Rabat, pc_od AS pc_Od, pc_do AS pc_Do, pc_nieaktywna AS pc_Nieaktywna, pc_cenypoziom AS pc_CenyPoziom, pc_ograniczonaczasowo AS pc_OgraniczonaCzasowo, pc_interwal AS pc_Interwal, pc_calydzien AS pc_CalyDzien, pc_robocze AS pc_Robocze, pc_poczatekzcyklu AS pc_PoczatekZCyklu, pc_coile AS pc_CoIle, pc_dnitygodnia AS pc_DniTygodnia, pc_dzienmiesiaca AS pc_DzienMiesiaca, pc_definicjazlozona AS pc_DefinicjaZlozona, pc_dzienporzadek AS pc_DzienPorzadek, pc_dzienrodzaj AS pc_DzienRodzaj, pc_miesiac AS pc_Miesiac, pc_rodzajpowtorzen AS pc_RodzajPowtorzen, pc_ilepowtorzen AS pc_IlePowtorzen, pc_koniecpowtorzen AS pc_KoniecPowtorzen, pc_khgrid AS pc_KhGrId, pc_wyborkh AS pc_WyborKh, pc_twgrid AS pc_TwGrId, pc_wybortw AS pc_WyborTw FROM syszewn.promocje ORDER BY pc_id', 1),
('SynchroSysZewn', 'pobierztwkhpromocjisyszewn', 'SELECT promocja AS IdPromocja, towar AS IdTowar, NULL::int AS IdKontrahent FROM syszewn.promocje_towary UNION ALL SELECT promocja, NULL, kontrahent FROM syszewn.promocje_kontrahenci ORDER BY 1', 1),
('SynchroSysZewn', 'pobierzparametrynumeracji', 'SELECT typ, lamprzezmagazyn, lamprzezmiesiac FROM syszewn.numeracja ORDER BY typ', 1),
('SynchroSysZewn', 'wymusroznrdokumentow', 'UPDATE syszewn.parametry SET wymusrozszerzenie = true WHERE id = 1', 1)
ON CONFLICT DO NOTHING;
-- The prices of one price level, named as the level (018 F_pobierzDaneCen: towarId, Symbol, brutto, netto, rabat).
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ)
SELECT 'SynchroSysZewn', 'Cennik' || n, 'SELECT t.tw_id AS towarId, t.tw_symbol AS Symbol, c.brutto, c.netto, c.rabat FROM syszewn.ceny c JOIN tw__towar t ON t.tw_id = c.towar WHERE c.poziom = ' || n, 1
FROM generate_series(1, 10) n ON CONFLICT DO NOTHING;
