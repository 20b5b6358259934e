-- The synchronisation service's database objects (018 ForestDB, read through the views
-- v_ZapytaniaSqlSynchroForest and v_ZapytaniaSqlSynchroSysZewn of forest.sql), in PostgreSQL's
-- dialect as the SQL Server stand-in runs it; loaded after forest.sql, whose tables it uses where the
-- code means the same table. Conventions as in forest.sql: table and column names folded to lower
-- case; a procedure (typ 2) is the function of that name with its parameters by name (OUT parameters
-- are output parameters, a set-returning function gives a result set). Text queries (typ 1) read
-- their values from @parameters. Every object is created only when missing, so the file may be
-- loaded again, and before or after db/zarzadzanie.sql (columns that both add are added alike).

-- Columns that the synchroniser reads and the management logic (zarzadzanie.sql) adds alike.
ALTER TABLE fst_parametry ADD COLUMN IF NOT EXISTS prm_sciezkaedytoraxml text;
ALTER TABLE fst_parametry ADD COLUMN IF NOT EXISTS prm_pwautomatyczne boolean NOT NULL DEFAULT false;
ALTER TABLE fst_parametry ADD COLUMN IF NOT EXISTS prm_typarchitektury int NOT NULL DEFAULT 0;
ALTER TABLE parametry_gt ADD COLUMN IF NOT EXISTS haslo_szefa text NOT NULL DEFAULT '';
ALTER TABLE parametry_gt ADD COLUMN IF NOT EXISTS rodzajsystemu int NOT NULL DEFAULT 0;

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

CREATE OR REPLACE FUNCTION dodajraport(data timestamp, zadanieid int DEFAULT NULL, zadanienazwa text DEFAULT NULL, status int DEFAULT 1,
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
CREATE OR REPLACE FUNCTION poprawraport(id int, data timestamp DEFAULT NULL, datazakonczenia timestamp DEFAULT NULL, zadanieid int DEFAULT NULL,
    zadanienazwa text DEFAULT NULL, status int DEFAULT NULL, info text DEFAULT NULL, khstatus int DEFAULT NULL, khinfo text DEFAULT NULL,
    twstatus int DEFAULT NULL, twinfo text DEFAULT NULL, cennikistatus int DEFAULT NULL, cennikiinfo text DEFAULT NULL,
    slownikistatus int DEFAULT NULL, slownikiinfo text DEFAULT NULL, uzytkownicystatus int DEFAULT NULL, uzytkownicyinfo text DEFAULT NULL,
    kursywalutstatus int DEFAULT NULL, kursywalutinfo text DEFAULT NULL, przyjeciastatus int DEFAULT NULL, przyjeciainfo text DEFAULT NULL,
    fakturystatus int DEFAULT NULL, fakturyinfo text DEFAULT NULL, fakturydetstatus int DEFAULT NULL, fakturydetinfo text DEFAULT NULL,
    fakturyuprstatus int DEFAULT NULL, fakturyuprinfo text DEFAULT NULL, paragonystatus int DEFAULT NULL, paragonyinfo text DEFAULT NULL,
    stanymagstatus int DEFAULT NULL, stanymaginfo text DEFAULT NULL, zwrotystatus int DEFAULT NULL, eksportzwrotowstatus int DEFAULT NULL,
    zwrotyinfo text DEFAULT NULL, eksportzwrotowinfo text DEFAULT NULL, zewnstanymagstatus int DEFAULT NULL, zewnstanymaginfo text DEFAULT NULL,
    inwentaryzacjastatus int DEFAULT NULL, inwentaryzacjainfo text DEFAULT NULL, danepodmiotu int DEFAULT NULL,
    danepodmiotuinfo text DEFAULT NULL, przesortstatus int DEFAULT NULL, przesortinfo text DEFAULT NULL, dokumentykasowe int DEFAULT NULL,
    innestanymaginfo text DEFAULT NULL, innestanymagstatus int DEFAULT NULL, dokumentykasoweinfo text DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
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
CREATE OR REPLACE FUNCTION raportwpiskhdodaj(idwystapienia int, status int, info text, rodzajsync int, symbolkh text, akronimkh text,
    nazwakh text, idkh int, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('kh', NULL, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symbolkh, 'Akronim', akronimkh, 'Nazwa', nazwakh, 'Id', idkh))
$$;
CREATE OR REPLACE FUNCTION raportwpiskhpopraw(id int, idwystapienia int, status int, info text, rodzajsync int, symbolkh text, akronimkh text,
    nazwakh text, idkh int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('kh', id, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symbolkh, 'Akronim', akronimkh, 'Nazwa', nazwakh, 'Id', idkh))
$$;
CREATE OR REPLACE FUNCTION raportwpistwdodaj(idwystapienia int, status int, info text, rodzajsync int, symboltw text, nazwatw text, idtw int,
    OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('tw', NULL, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symboltw, 'Nazwa', nazwatw, 'Id', idtw))
$$;
CREATE OR REPLACE FUNCTION raportwpistwpopraw(id int, idwystapienia int, status int, info text, rodzajsync int, symboltw text, nazwatw text,
    idtw int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('tw', id, idwystapienia, status, info, rodzajsync, jsonb_build_object('Symbol', symboltw, 'Nazwa', nazwatw, 'Id', idtw))
$$;
CREATE OR REPLACE FUNCTION raportwpisuzdodaj(idwystapienia int, status int, info text, rodzajsync int, uzimienazwisko text, iduz int,
    OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('uz', NULL, idwystapienia, status, info, rodzajsync, jsonb_build_object('ImieNazwisko', uzimienazwisko, 'Id', iduz))
$$;
CREATE OR REPLACE FUNCTION raportwpisuzpopraw(id int, idwystapienia int, status int, info text, rodzajsync int, uzimienazwisko text,
    iduz int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('uz', id, idwystapienia, status, info, rodzajsync, jsonb_build_object('ImieNazwisko', uzimienazwisko, 'Id', iduz))
$$;
-- raportwpiswalutydodaj(@symbol, @nazwa, @kurs, @syncId): a currency whose rate was brought in.
CREATE OR REPLACE FUNCTION raportwpiswalutydodaj(symbol text, nazwa text, kurs numeric, syncid int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('waluty', NULL, syncid, 3, NULL, NULL, jsonb_build_object('Symbol', symbol, 'Nazwa', nazwa, 'Kurs', kurs))
$$;
CREATE OR REPLACE FUNCTION raportwpisinwentdodaj(idwystapienia int, status int, info text, pwid int, pwnumer text, rwid int, rwnumer text,
    przesort boolean, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('inwent', NULL, idwystapienia, status, info, NULL,
        jsonb_build_object('PWId', pwid, 'PWNumer', pwnumer, 'RWId', rwid, 'RWNumer', rwnumer, 'Przesort', przesort))
$$;
CREATE OR REPLACE FUNCTION raportwpisinwentpopraw(id int, idwystapienia int, status int, info text, pwid int, pwnumer text, rwid int,
    rwnumer text, przesort boolean) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('inwent', id, idwystapienia, status, info, NULL,
        jsonb_build_object('PWId', pwid, 'PWNumer', pwnumer, 'RWId', rwid, 'RWNumer', rwnumer, 'Przesort', przesort))
$$;
CREATE OR REPLACE FUNCTION raportwpiskorektydodaj(idwystapienia int, status int, info text, iddok int, numerdok text, kierunek int,
    OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('korekty', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentId', iddok, 'Numer', numerdok, 'Kierunek', kierunek))
$$;
CREATE OR REPLACE FUNCTION raportwpiskorektypopraw(id int, idwystapienia int, status int, info text, iddok int, numerdok text,
    kierunek int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('korekty', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentId', iddok, 'Numer', numerdok, 'Kierunek', kierunek))
$$;
CREATE OR REPLACE FUNCTION raportwpisprzyjeciadodaj(idwystapienia int, status int, info text, rodzajsync int, dokumentnumer text,
    zwrotnumer text, dokumentfstid int, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('przyjecia', NULL, idwystapienia, status, info, rodzajsync,
        jsonb_build_object('DokumentNumer', dokumentnumer, 'ZwrotNumer', zwrotnumer, 'DokumentId', dokumentfstid))
$$;
CREATE OR REPLACE FUNCTION raportwpisprzyjeciapopraw(id int, idwystapienia int, status int, info text, rodzajsync int, dokumentnumer text,
    zwrotnumer text, dokumentfstid int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('przyjecia', id, idwystapienia, status, info, rodzajsync,
        jsonb_build_object('DokumentNumer', dokumentnumer, 'ZwrotNumer', zwrotnumer, 'DokumentId', dokumentfstid))
$$;
-- Invoices (fs), simplified (fsu) and retail ones (fsd): the document's number and id.
CREATE OR REPLACE FUNCTION raportwpisfsdodaj(idwystapienia int, status int, info text, dokumentnumer text, dokumentid int, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('fs', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfspopraw(id int, idwystapienia int, status int, info text, dokumentnumer text, dokumentid int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('fs', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsudodaj(idwystapienia int, status int, info text, dokumentnumer text, dokumentid int, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('fsu', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsupopraw(id int, idwystapienia int, status int, info text, dokumentnumer text, dokumentid int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('fsu', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsddodaj(idwystapienia int, status int, info text, dokumentnumer text, dokumentid int, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('fsd', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpisfsdpopraw(id int, idwystapienia int, status int, info text, dokumentnumer text, dokumentid int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('fsd', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid))
$$;
CREATE OR REPLACE FUNCTION raportwpiswzdodaj(idwystapienia int, status int, info text, dokumentnumer text, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('wz', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer))
$$;
CREATE OR REPLACE FUNCTION raportwpiswzpopraw(id int, idwystapienia int, status int, info text, dokumentnumer text) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('wz', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer))
$$;
-- Receipts (pa): the document, its customer, date and whether it groups several receipts.
CREATE OR REPLACE FUNCTION raportwpispadodaj(idwystapienia int, status int, info text, dokumentnumer text, dokumentid int,
    kontrahentnazwa text, kontrahentid int, data timestamp, zbiorczy boolean, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('pa', NULL, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid,
        'KontrahentNazwa', kontrahentnazwa, 'KontrahentId', kontrahentid, 'Data', data, 'Zbiorczy', zbiorczy))
$$;
CREATE OR REPLACE FUNCTION raportwpispapopraw(id int, idwystapienia int, status int, info text, dokumentnumer text, dokumentid int,
    kontrahentnazwa text, kontrahentid int, data timestamp, zbiorczy boolean) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('pa', id, idwystapienia, status, info, NULL, jsonb_build_object('DokumentNumer', dokumentnumer, 'DokumentId', dokumentid,
        'KontrahentNazwa', kontrahentnazwa, 'KontrahentId', kontrahentid, 'Data', data, 'Zbiorczy', zbiorczy))
$$;
-- Price lists: added, removed or their percentage changed (@RodzajZmiany); a price changed.
CREATE OR REPLACE FUNCTION raportwpiscennikdodaj(idwystapienia int, status int, info text, cenniknazwa text, cennikid int,
    staryprocent numeric, nowyprocent numeric, rodzajzmiany int, OUT id int) LANGUAGE sql AS $$
    SELECT raport_wpis('cennik', NULL, idwystapienia, status, info, rodzajzmiany, jsonb_build_object('CennikNazwa', cenniknazwa,
        'CennikId', cennikid, 'StaryProcent', staryprocent, 'NowyProcent', nowyprocent))
$$;
CREATE OR REPLACE FUNCTION raportwpiscennikpopraw(id int, idwystapienia int, status int, info text, cenniknazwa text, cennikid int,
    staryprocent numeric, nowyprocent numeric, rodzajzmiany int) RETURNS void LANGUAGE sql AS $$
    SELECT raport_wpis('cennik', id, idwystapienia, status, info, rodzajzmiany, jsonb_build_object('CennikNazwa', cenniknazwa,
        'CennikId', cennikid, 'StaryProcent', staryprocent, 'NowyProcent', nowyprocent))
$$;
CREATE OR REPLACE FUNCTION raportwpiszmianacenydodaj(idwystapienia int, cenniknazwa text, cennikid int, towarnazwa text, towarid int,
    staracena numeric, nowacena numeric, OUT id int) LANGUAGE sql AS $$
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
CREATE OR REPLACE FUNCTION ustawsychroobiektowspecjalnych(typzestawupodmiotu int, paramzapytaniapodmiotu text DEFAULT '',
    typzestawutowaru int DEFAULT 1, paramzapytaniatowaru text DEFAULT '', synchronizujzdjecia boolean DEFAULT false,
    nazwazapytaniacennika text DEFAULT NULL, promocje boolean DEFAULT false, przyjeciapza boolean DEFAULT false,
    przyjeciawza boolean DEFAULT false, pwrwwzawystawionepo timestamp DEFAULT NULL, przyjeciapzv boolean DEFAULT false,
    przyjeciapz boolean DEFAULT false, importkpz int DEFAULT 0, przyjeciapw boolean DEFAULT false, przyjeciarw boolean DEFAULT false,
    przyjeciamm boolean DEFAULT false, przyjeciacena int DEFAULT NULL, inwentaryzacjacena int DEFAULT NULL, paragonygrupuj boolean DEFAULT false,
    grupowanieopcje int DEFAULT 0, fakturydetaliczne int DEFAULT 0, platnikkartacentrumaut int DEFAULT NULL, platnikbon int DEFAULT 0,
    platboncentrumaut int DEFAULT NULL, sprzedazstanymag int DEFAULT 0, pwcena int DEFAULT NULL, magazyn int DEFAULT NULL,
    usuwanieraportow int DEFAULT 0, kredytkupiecki int DEFAULT NULL, kredytkupieckitermin int DEFAULT 0, kredytkupieckidni int DEFAULT 0,
    eksportrozliczen boolean DEFAULT false, eksportkpkwwystpo timestamp DEFAULT NULL, wylacznoscmagazynu boolean DEFAULT false,
    automatycznedokumenty int DEFAULT 0) RETURNS void LANGUAGE plpgsql AS $$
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
CREATE OR REPLACE FUNCTION podmiotglownyaktualizuj(nazwa text, akronim text, symbol text, nip text, nrrachunku text, bank text,
    email text, www text, regon text, idzewn int) RETURNS void LANGUAGE plpgsql AS $$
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
CREATE OR REPLACE FUNCTION adrescentraliaktualizuj(telefon text, faks text, ulica text, nrdomu text, nrlokalu text, kod text, miejscowosc text,
    poczta text, wojewodztwo int, gmina text, skrytka text, powiat text) RETURNS void LANGUAGE plpgsql AS $$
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
CREATE OR REPLACE FUNCTION uzytkownicywstaw(id int, idzewn int, identyfikator text, imie text, nazwisko text, status boolean, haslo text,
    haslofst text, idkasy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO pdm_uzytkownicy (uzt_id, uzt_idzewn, uzt_identyfikator, uzt_login, uzt_imie, uzt_nazwisko, uzt_status, uzt_haslozewn,
        uzt_haslo, uzt_kasaid, uzt_rolaid)
    VALUES (id, idzewn, identyfikator, identyfikator, coalesce(imie, ''), coalesce(nazwisko, ''), status, haslo, coalesce(haslofst, ''), idkasy,
        (SELECT min(r.id) FROM role r));
    SELECT setval(pg_get_serial_sequence('pdm_uzytkownicy', 'uzt_id'), (SELECT max(uzt_id) FROM pdm_uzytkownicy));
$$;
CREATE OR REPLACE FUNCTION uzytkownicyaktualizacja(id int, identyfikator text, imie text, nazwisko text, status boolean, haslo text,
    haslofst text, idkasy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm_uzytkownicy SET uzt_identyfikator = $2, uzt_imie = coalesce($3, ''), uzt_nazwisko = coalesce($4, ''), uzt_status = $5,
        uzt_haslozewn = $6, uzt_haslo = coalesce($7, uzt_haslo), uzt_kasaid = $8, uzt_usuniety = false
    WHERE uzt_id = $1;
$$;
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('SynchroForest', 'ustawieniasynchronizacji',
 'SELECT s.promocje AS Promocje, s.wylacznoscmagazynu AS WylacznoscMagazynu, s.automatycznedokumenty AS AutomatyczneDokumenty, c.nazwa AS CennikNazwa, s.cennik AS Cennik, c.waluta AS Waluta, s.typzestawutowaru AS TypZestawuTowaru, s.towarzestaw AS TowarZestaw, s.towarzdjecia AS TowarZdjecia, s.towarparam AS TowarParam, s.typzestawupodmiotu AS TypZestawuPodmiotu, s.podmiotzestaw AS PodmiotZestaw, s.podmiotparam AS PodmiotParam, s.przyjeciapza AS PrzyjeciaPZa, s.przyjeciawza AS PrzyjeciaWZa, s.pwrwwzawystawionepo AS PWRWWZaWystawionePo, s.przyjeciapzv AS PrzyjeciaPZv, s.przyjeciapz AS PrzyjeciaPZ, s.importkpz AS ImportKPZ, s.przyjeciapw AS PrzyjeciaPW, s.przyjeciarw AS PrzyjeciaRW, s.przyjeciamm AS PrzyjeciaMM, s.przyjeciacena AS PrzyjecieCenaId, cp.nazwa AS PrzyjecieCenaNazwa, s.inwentaryzacjacena AS InwentCenaId, ci.nazwa AS InwentCenaNazwa, s.grupujparagony AS GrupujParagony, s.grupowanieopcje AS GrupowanieOpcje, s.fakturydetaliczne AS FakturyDetaliczne, s.kredytkupieckitermin AS KredytKupieckiTermin, s.kredytkupiecki AS KredytKupiecki, fk.termin AS KredytKupieckiPowiazanaTermin, s.kredytkupieckidni AS KredytKupieckiDni, s.platkartacentrumaut AS PlatKartaCentrumAutId, s.bon AS Bon, s.platboncentrumaut AS PlatBonCentrumAutId, s.pwcena AS PWCenaId, cw.nazwa AS PWCenaNazwa, m.mag_Id AS MagazynId, m.mag_Nazwa AS MagazynNazwa, m.mag_Symbol AS MagazynSymbol, s.usuwanieraportow AS UsuwanieRaportow, s.eksportrozliczen AS EksportRozliczen, s.eksportkpkwwystpo AS EksportKPKWWystPo FROM ustawienia_synchronizacji s LEFT JOIN cenniki c ON c.nazwagt = s.cennik LEFT JOIN ceny_zakupu cp ON cp.id = s.przyjeciacena LEFT JOIN ceny_zakupu ci ON ci.id = s.inwentaryzacjacena LEFT JOIN ceny_zakupu cw ON cw.id = s.pwcena LEFT JOIN formy_platnosci_zewn fk ON fk.id = s.kredytkupiecki LEFT JOIN mag__Magazyny m ON m.mag_Id = s.magazyn WHERE s.id = 1', 1),
('SynchroForest', 'ustawsychroobiektowspecjalnych', 'ustawsychroobiektowspecjalnych', 2),
-- The names of the goods' features (typobiektu 2, typZestawu 6) or groups (7), the customers'
-- features (1, 7) or groups (1, 8), whose ids are listed.
('SynchroForest', 'zwrocnazwyzid',
 'SELECT x.id AS Id, x.nazwa AS Nazwa FROM (SELECT 2 AS obiekt, 6 AS zestaw, id, nazwa FROM cechy_towarow UNION ALL SELECT 2, 7, id, nazwa FROM grupy_towarow UNION ALL SELECT 1, 7, id, nazwa FROM cechy_podmiotow UNION ALL SELECT 1, 8, id, nazwa FROM grupy_podmiotow) x WHERE x.obiekt = @typobiektu AND x.zestaw = @typZestawu AND x.id::text = ANY (string_to_array(replace(@idy, '' '', ''''), '','')) ORDER BY x.id', 1),
('SynchroForest', 'parametrysprzedazy',
 'SELECT v.*, c.nazwa AS cennikglownynazwa, p.prm_PWAutomatyczne AS PWautomatyczne, p.prm_TypArchitektury AS TypArchitektury, p.prm_SciezkaEdytoraXml AS SciezkaEdytoraXml FROM v_ParametrySprzedazy v CROSS JOIN fst_Parametry p LEFT JOIN cenniki c ON c.id = p.prm_CennikGlowny WHERE p.prm_Id = 1', 1),
('SynchroForest', 'waluty', 'SELECT symbol AS Symbol, nazwa AS Nazwa FROM waluty ORDER BY symbol', 1),
('SynchroForest', 'walutywstaw', 'INSERT INTO waluty (symbol, nazwa) VALUES (@symbol, @nazwa)', 1),
('SynchroForest', 'walutyaktualizuj', 'UPDATE waluty SET nazwa = @nazwa WHERE symbol = @symbol', 1),
-- The rates of the till's payment forms, by the form's name (what a cash withdrawal names).
('SynchroForest', 'kursywalut', 'SELECT nazwa AS Symbol, kurs AS Kurs, zmieniony AS Data FROM formy_platnosci ORDER BY id', 1),
('SynchroForest', 'dokumentykasowedoeksportu',
 'SELECT r.id AS Id, r.czas AS DataWystawienia, sum(p.kwota) AS Kwota, min(f.nazwa) AS IdWaluty, coalesce(r.uwagi, '''') AS Uwagi, coalesce(r.zlecajacy_id, s.uzytkownik_id) AS ZlecajacyId, r.kasa_id AS KasaId FROM rozliczenia_kasowe r JOIN sesje s ON s.id = r.sesja_id JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id JOIN formy_platnosci f ON f.id = p.forma_id WHERE r.typ = 3 AND NOT r.wyeksportowane AND @wszystkie = 1 AND r.czas >= @dataOd GROUP BY r.id, s.uzytkownik_id ORDER BY r.id', 1),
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
CREATE OR REPLACE FUNCTION kontrahentgrupowywstaw(nazwa text, symbol text, akronim text, program int, OUT id int) LANGUAGE sql AS $$
    INSERT INTO pdm__podmioty (pdm_nazwa, pdm_symbol, pdm_akronim, pdm_program) VALUES (nazwa, symbol, akronim, program) RETURNING pdm_id
$$;
