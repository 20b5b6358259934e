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
