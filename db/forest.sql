-- The shop database in PostgreSQL's dialect, as the SQL Server stand-in (stubs/SqlServer) runs it.
-- Load into an empty database as its owner: psql -v ON_ERROR_STOP=1 -h 127.0.0.1 -U forest -d forest -f db/forest.sql
-- Tables that the programs' inline SQL names keep those names and column prefixes (pdm_Stanowiska
-- pos_, pdm_Uzytkownicy uzt_, fst_Parametry prm_, dok__Dokumenty dok_, ...); PostgreSQL folds them
-- to lower case, and the stand-in gives column names back as the SQL spelled them.
-- Named queries: table zapytania_sql, read through the views v_ZapytaniaSql (the till, the management
-- logic), v_ZapytaniaSqlSynchroForest and v_ZapytaniaSqlSynchroSysZewn (the synchroniser):
-- nazwa, tresc, typ (1 text, 2 stored procedure: a function of that name, its parameters by name).

-- What T-SQL has and PostgreSQL lacks, as the inline SQL uses it.
CREATE SCHEMA sys;
CREATE TABLE sys.extended_properties (name text PRIMARY KEY, value text);
-- The server's databases (master..sysdatabases, sys.sysdatabases).
CREATE VIEW sysdatabases AS SELECT datname::text AS name FROM pg_database WHERE NOT datistemplate;
CREATE VIEW sys.sysdatabases AS SELECT name FROM sysdatabases;
-- sys.objects and OBJECT_ID(N'[dbo].[name]'): the tables (U) and views (V) of the database.
CREATE VIEW sys.objects AS
SELECT c.oid::int AS object_id, c.relname::text AS name, CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END AS type
FROM pg_class c WHERE c.relnamespace = 'public'::regnamespace AND c.relkind IN ('r', 'v');
CREATE FUNCTION object_id(nazwa text) RETURNS int LANGUAGE sql STABLE AS $$
    SELECT o.object_id FROM sys.objects o WHERE o.name = lower(regexp_replace(regexp_replace(nazwa, '^(\[?dbo\]?\.)', ''), '[\[\]]', '', 'g'))
$$;
CREATE FUNCTION year(d timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(year FROM d)::int $$;

-- The version marker that the till compares with its own (010 NumerWersji.Aktualna.WersjaBazy).
INSERT INTO sys.extended_properties VALUES ('wersja insert_SubiektSprint', '2.04.11');

CREATE TABLE zapytania_sql (
    zestaw text NOT NULL CHECK (zestaw IN ('Forest', 'SynchroForest', 'SynchroSysZewn')),
    nazwa text NOT NULL,
    tresc text NOT NULL,
    typ int NOT NULL CHECK (typ IN (1, 2, 3)),
    PRIMARY KEY (zestaw, nazwa)
);
CREATE VIEW v_zapytaniasql AS SELECT nazwa, tresc, typ FROM zapytania_sql WHERE zestaw = 'Forest';
CREATE VIEW v_zapytaniasqlsynchroforest AS SELECT nazwa, tresc, typ FROM zapytania_sql WHERE zestaw = 'SynchroForest';
CREATE VIEW v_zapytaniasqlsynchrosyszewn AS SELECT nazwa, tresc, typ FROM zapytania_sql WHERE zestaw = 'SynchroSysZewn';

-- The external trade system's connection (parametrygt) and what is synchronised with it.
CREATE TABLE parametry_gt (
    id int PRIMARY KEY CHECK (id = 1),
    nazwasyszewn text NOT NULL DEFAULT '',
    serwer text NOT NULL DEFAULT '',
    podmiot text NOT NULL DEFAULT '',
    uzytkownik text NOT NULL DEFAULT '',
    haslo text NOT NULL DEFAULT '',
    autentykacjasql boolean NOT NULL DEFAULT false,
    rodzajsystemu int NOT NULL DEFAULT 0
);
INSERT INTO parametry_gt (id) VALUES (1);
-- typzestawupodmiotu: which customers the till gets; podmiotparam: the ids of their groups, comma-separated.
-- The rest is the synchroniser's definition that the management logic reads whole (ustawieniasynchronizacji):
-- cennik names the external system's price level (cenniki.nazwagt) that the main price list follows; the *cena
-- ids are the external system's purchase price kinds (named in ceny_zakupu), magazyn the warehouse synchronised.
CREATE TABLE ustawienia_synchronizacji (id int PRIMARY KEY CHECK (id = 1), typzestawupodmiotu int NOT NULL DEFAULT 0, podmiotparam text NOT NULL DEFAULT '',
    podmiotzestaw text, typzestawutowaru int NOT NULL DEFAULT 1, towarparam text NOT NULL DEFAULT '', towarzestaw text,
    towarzdjecia boolean NOT NULL DEFAULT false, cennik text, promocje boolean NOT NULL DEFAULT false,
    przyjeciapza boolean NOT NULL DEFAULT false, przyjeciawza boolean NOT NULL DEFAULT false,
    pwrwwzawystawionepo timestamp NOT NULL DEFAULT '2000-01-01', przyjeciapzv boolean NOT NULL DEFAULT false,
    przyjeciapz boolean NOT NULL DEFAULT false, importkpz int NOT NULL DEFAULT 0, przyjeciapw boolean NOT NULL DEFAULT false,
    przyjeciarw boolean NOT NULL DEFAULT false, przyjeciamm boolean NOT NULL DEFAULT false, przyjeciacena int, inwentaryzacjacena int,
    grupujparagony boolean NOT NULL DEFAULT false, grupowanieopcje int NOT NULL DEFAULT 0, fakturydetaliczne int NOT NULL DEFAULT 0,
    platkartacentrumaut int, bon int NOT NULL DEFAULT 0, platboncentrumaut int, sprzedazstanymag int NOT NULL DEFAULT 0, pwcena int,
    magazyn int, usuwanieraportow int NOT NULL DEFAULT 0, kredytkupiecki int, kredytkupieckitermin int NOT NULL DEFAULT 0,
    kredytkupieckidni int NOT NULL DEFAULT 0, eksportrozliczen boolean NOT NULL DEFAULT false,
    eksportkpkwwystpo timestamp NOT NULL DEFAULT '2000-01-01', wylacznoscmagazynu boolean NOT NULL DEFAULT false,
    automatycznedokumenty int NOT NULL DEFAULT 0);
-- The purchase prices start at 0, the external system's registration price, which the service sets
-- in place of any id out of its range (SyncObsluga).
INSERT INTO ustawienia_synchronizacji (id, przyjeciacena, inwentaryzacjacena, pwcena) VALUES (1, 0, 0, 0);
CREATE TABLE grupy_podmiotow (id serial PRIMARY KEY, nazwa text NOT NULL);

-- Provinces, addresses, customers, warehouses, the shop, tills.
CREATE TABLE sl_wojewodztwa (woj_id serial PRIMARY KEY, woj_nazwa text NOT NULL);
CREATE TABLE adr__adresy (
    adr_id serial PRIMARY KEY,
    adr_ulica text, adr_nrdomu text, adr_nrlokalu text, adr_kod text, adr_miejscowosc text, adr_poczta text,
    adr_skrytka text, adr_gmina text, adr_powiat text, adr_telefon text, adr_faks text, adr_adres text,
    adr_wojewodztwoid int REFERENCES sl_wojewodztwa
);
CREATE TABLE pdm__podmioty (
    pdm_id serial PRIMARY KEY,
    pdm_idzewn int,
    pdm_symbol text,
    pdm_akronim text NOT NULL,
    pdm_nazwa text NOT NULL,
    pdm_nip text, pdm_regon text, pdm_pesel text, pdm_bank text, pdm_rachunekbankowy text,
    pdm_email text, pdm_www text, pdm_opis text, pdm_kodkarty text,
    pdm_adresid int REFERENCES adr__adresy,
    pdm_detaliczny boolean NOT NULL DEFAULT false,
    pdm_uproszczony boolean NOT NULL DEFAULT false,
    pdm_kredytkupiecki boolean NOT NULL DEFAULT false,
    pdm_program int,
    pdm_grupaid int REFERENCES grupy_podmiotow
);
CREATE TABLE mag__magazyny (
    mag_id serial PRIMARY KEY,
    mag_symbol text NOT NULL,
    mag_nazwa text NOT NULL,
    mag_opis text,
    mag_adr_id int REFERENCES adr__adresy,
    mag_glowny boolean NOT NULL DEFAULT false,
    mag_sync_data timestamp NOT NULL DEFAULT LOCALTIMESTAMP
);
ALTER TABLE ustawienia_synchronizacji ADD FOREIGN KEY (magazyn) REFERENCES mag__magazyny;
CREATE TABLE pdm_sklepy (
    skl_id serial PRIMARY KEY,
    skl_nazwa text NOT NULL,
    skl_opis text,
    skl_adresid int REFERENCES adr__adresy,
    skl_podmiotid int NOT NULL REFERENCES pdm__podmioty,
    skl_magazynid int REFERENCES mag__magazyny
);
CREATE TABLE pdm_kasy (ks_id serial PRIMARY KEY, ks_symbol text NOT NULL, ks_nazwa text NOT NULL, ks_opis text);

-- Permissions, roles and users.
CREATE TABLE uprawnienia (
    id serial PRIMARY KEY,
    nazwa text NOT NULL UNIQUE,
    tytul text NOT NULL,
    opis text NOT NULL DEFAULT ''
);
-- The permission dictionary: the names that the till checks (F_czyJestUprawnienie compares them in lower
-- case) and the ids that the management logic checks (SprawdzUprawnienie; 17: controlling the sync service;
-- 92: issuing simplified invoices, which 015 grants and takes per role).
INSERT INTO uprawnienia (id, nazwa, tytul) VALUES
(1, 'sprzedaż', 'Sprzedaż'),
(2, 'sprzedaż:rabat', 'Udzielanie rabatu'),
(3, 'sprzedaż:zmianaCeny', 'Zmiana ceny'),
(4, 'sprzedaż:stan:ujemny', 'Sprzedaż poniżej stanu'),
(5, 'sprzedaz:paragon:rabatNaKoniec', 'Rabat na koniec paragonu'),
(6, 'sprzedaż:paragon:AnulowanieDokumentu', 'Anulowanie dokumentu'),
(7, 'sprzedaż:otwieranieSzuflady', 'Otwieranie szuflady'),
(8, 'sprzedaż:fsd', 'Faktura detaliczna'),
(9, 'sprzedaż:zwrot:1', 'Zwrot'),
(10, 'sprzedaż:nowyKlientZCennikiem', 'Nowy klient z cennikiem'),
(11, 'sprzedaż:pobranie', 'Pobranie z kasy'),
(12, 'sprzedaz:raportdobowy', 'Raport dobowy'),
(13, 'sesja:blokada:odblokowanie', 'Odblokowanie stanowiska'),
(14, 'sesja:bilans:zatwierdzanie', 'Zatwierdzanie bilansu'),
(15, 'pos.przewidywany.stan.kasy', 'Przewidywany stan kasy'),
(17, 'synchronizacja:usluga', 'Kontrola usługi synchronizacji'),
(92, 'sprzedaż:fsu', 'Faktura uproszczona');
SELECT setval('uprawnienia_id_seq', 92);
CREATE TABLE role (id serial PRIMARY KEY, nazwa text NOT NULL UNIQUE);
CREATE TABLE role_uprawnienia (
    rola_id int NOT NULL REFERENCES role,
    uprawnienie_id int NOT NULL REFERENCES uprawnienia,
    PRIMARY KEY (rola_id, uprawnienie_id)
);
CREATE TABLE pdm_uzytkownicy (
    uzt_id serial PRIMARY KEY,
    uzt_identyfikator text,
    uzt_idzewn int,
    uzt_login text NOT NULL UNIQUE,
    uzt_imie text NOT NULL DEFAULT '',
    uzt_nazwisko text NOT NULL DEFAULT '',
    uzt_haslo text NOT NULL DEFAULT '',
    uzt_pin text,
    uzt_kod text,
    uzt_zdjecie bytea,
    uzt_nazwasieciowa text,
    uzt_rolaid int REFERENCES role,
    uzt_rabatmax numeric(5, 2) NOT NULL DEFAULT 0,
    uzt_cenamax numeric(5, 2) NOT NULL DEFAULT 0,
    uzt_dokumentymaks int NOT NULL DEFAULT 1,
    uzt_sesjalogbilans boolean NOT NULL DEFAULT false,
    uzt_sesjawylogbilans boolean NOT NULL DEFAULT false,
    uzt_dokdomyslny int,                     -- NULL: none of his own (015 writes NULL for "Brak")
    uzt_domyslnydokuproszczony boolean NOT NULL DEFAULT false,
    uzt_kasaid int REFERENCES pdm_kasy
);

-- Workstations (pos_StanowiskoPOS: a till; pos_Wzorzec: the pattern new tills copy).
CREATE TABLE pdm_stanowiska (
    pos_id serial PRIMARY KEY,
    pos_nazwa text NOT NULL,
    pos_nazwasieciowa text NOT NULL,
    pos_opis text,
    pos_stanowiskopos boolean NOT NULL DEFAULT true,
    pos_wzorzec boolean NOT NULL DEFAULT false,
    pos_dokdomyslny int,
    pos_kasaid int REFERENCES pdm_kasy,
    pos_kursorukryty boolean NOT NULL DEFAULT false,
    pos_zakladkailoscwidoczna boolean NOT NULL DEFAULT true,
    pos_zakladkakodwidoczna boolean NOT NULL DEFAULT true,
    pos_zakladkarabatwidoczna boolean NOT NULL DEFAULT true,
    pos_ekranpodstawowy int NOT NULL DEFAULT 0,
    pos_ekrandotykowy boolean NOT NULL DEFAULT false,
    pos_odwroconeprzewijanie boolean NOT NULL DEFAULT false,
    pos_wracajdolistydotykowej int NOT NULL DEFAULT 0,
    pos_widokdomyslny int NOT NULL DEFAULT 0,
    pos_drukarkatekstowaid int,
    pos_wzorzecparagon int, pos_wzorzecfaktura int, pos_wzorzecparagonimienny int, pos_wzorzeczwrot int,
    pos_wzorzecfsd int, pos_wzorzecfsu int,
    pos_pelenekran boolean NOT NULL DEFAULT false,
    pos_szerokosc int NOT NULL DEFAULT 1024,
    pos_wysokosc int NOT NULL DEFAULT 768,
    pos_ekrankliencki boolean NOT NULL DEFAULT false,
    pos_kategoriafs int, pos_kategoriapa int, pos_kategoriazw int, pos_kategoriafsd int, pos_kategoriafsu int,
    pos_zwalnianiepowylogowaniu boolean NOT NULL DEFAULT false,
    pos_zwalnianieposesji boolean NOT NULL DEFAULT false,
    pos_wyswtowaryzerowe boolean NOT NULL DEFAULT true,
    pos_przenostekstfiltra int NOT NULL DEFAULT 0,
    pos_filtrid int
);
CREATE VIEW v_stanowiskasklep AS
SELECT s.pos_id AS id, s.pos_nazwa AS nazwapos, s.pos_nazwasieciowa AS sieciowapos, s.pos_opis AS opis,
       s.pos_stanowiskopos AS stanowiskopos, s.pos_wzorzec AS wzorzec, s.pos_dokdomyslny AS dokumentdomyslny,
       s.pos_kursorukryty AS kursorukryty, s.pos_zakladkailoscwidoczna AS zakladkailoscwidoczna,
       s.pos_zakladkakodwidoczna AS zakladkakodwidoczna, s.pos_zakladkarabatwidoczna AS zakladkarabatwidoczna,
       s.pos_ekranpodstawowy AS ekranpodstawowy, s.pos_ekrandotykowy AS ekrandotykowy,
       s.pos_odwroconeprzewijanie AS odwroconeprzewijanie, s.pos_wracajdolistydotykowej AS wracajdolistydotykowej,
       s.pos_widokdomyslny AS widokdomyslny, s.pos_drukarkatekstowaid AS drukarkatekstowaid,
       s.pos_wzorzecparagon AS wzorzecparagon, s.pos_wzorzecfaktura AS wzorzecfaktura,
       s.pos_wzorzecparagonimienny AS wzorzecparagonimienny, s.pos_wzorzeczwrot AS wzorzeczwrot,
       s.pos_wzorzecfsd AS wzorzecfsd, s.pos_wzorzecfsu AS wzorzecfsu, s.pos_pelenekran AS pelenekran,
       s.pos_szerokosc AS szerokosc, s.pos_wysokosc AS wysokosc, s.pos_ekrankliencki AS ekrankliencki,
       s.pos_kategoriafs AS domyslnakategoriafs, s.pos_kategoriapa AS domyslnakategoriapa, s.pos_kategoriazw AS domyslnakategoriazw,
       s.pos_kategoriafsd AS domyslnakategoriafsd, s.pos_kategoriafsu AS domyslnakategoriafsu,
       s.pos_zwalnianiepowylogowaniu AS zwalnianiestanowiskapowylogowaniu, s.pos_zwalnianieposesji AS zwalnianiestanowiskaposesji,
       s.pos_kasaid AS idkasy, k.ks_nazwa AS nazwakasy, k.ks_symbol AS symbolkasy, k.ks_opis AS opiskasy,
       s.pos_wyswtowaryzerowe AS wyswtowaryzerowe, s.pos_przenostekstfiltra AS przenostekstfiltra, s.pos_filtrid AS filtrid
FROM pdm_stanowiska s LEFT JOIN pdm_kasy k ON k.ks_id = s.pos_kasaid;

-- Synchronisation schedules: when the service runs and what each run moves.
CREATE TABLE harmonogramy (
    id serial PRIMARY KEY,
    nazwa text NOT NULL,
    aktywne boolean NOT NULL DEFAULT true,
    cykliczny boolean NOT NULL DEFAULT false,
    statusostatnio int,
    ostatnio timestamp,
    razdziennie boolean NOT NULL DEFAULT false,
    godzina timestamp NOT NULL,
    godzinado timestamp NOT NULL,
    interwal timestamp NOT NULL,
    dnitygodnia int NOT NULL DEFAULT 127,
    datapoczatek timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    ostatniocykl timestamp,
    paragony boolean NOT NULL DEFAULT false, faktury boolean NOT NULL DEFAULT false,
    fakturydetaliczne boolean NOT NULL DEFAULT false, fakturyuproszczone boolean NOT NULL DEFAULT false,
    eksportzwrotow boolean NOT NULL DEFAULT false, stanymagazynowe boolean NOT NULL DEFAULT false,
    kontrahenci boolean NOT NULL DEFAULT false, towary boolean NOT NULL DEFAULT false, slowniki boolean NOT NULL DEFAULT false,
    cenniki boolean NOT NULL DEFAULT false, uzytkownicy boolean NOT NULL DEFAULT false, przyjecia boolean NOT NULL DEFAULT false,
    waluty boolean NOT NULL DEFAULT false, zwroty boolean NOT NULL DEFAULT false,
    stanymagazynowezewnetrzne boolean NOT NULL DEFAULT false, inwentaryzacja boolean NOT NULL DEFAULT false,
    przesort boolean NOT NULL DEFAULT false, danepodmiotu boolean NOT NULL DEFAULT false,
    dokumentykasowe boolean NOT NULL DEFAULT false, stantowarow boolean NOT NULL DEFAULT false,
    zlecajacy_id int REFERENCES pdm_uzytkownicy,
    zlecajacyhaslo text
);

-- Till sessions: open from otwarcie until zamkniecie; its breaks (a cashier logged out); spid:
-- the database connection that works for it.
CREATE TABLE sesje (
    id serial PRIMARY KEY,
    uzytkownik_id int NOT NULL REFERENCES pdm_uzytkownicy,
    stanowisko text,
    otwarcie timestamp NOT NULL,
    zamkniecie timestamp,
    otwierajacy_id int REFERENCES pdm_uzytkownicy,
    zamykajacy_id int REFERENCES pdm_uzytkownicy,
    spid int
);
CREATE TABLE sesje_przerwy (
    id serial PRIMARY KEY,
    sesja_id int NOT NULL REFERENCES sesje ON DELETE CASCADE,
    wyjscie timestamp NOT NULL,
    powrot timestamp
);
-- Cash counts of a session: typ 1 opening balance, 2 closing balance, 3 cash taken out; their
-- amounts by payment form (and face value).
CREATE TABLE rozliczenia_kasowe (
    id serial PRIMARY KEY,
    sesja_id int NOT NULL REFERENCES sesje ON DELETE CASCADE,
    typ int NOT NULL CHECK (typ IN (1, 2, 3)),
    zlecajacy_id int REFERENCES pdm_uzytkownicy,
    uwagi text,
    kasa_id int,
    czas timestamp NOT NULL DEFAULT LOCALTIMESTAMP
);
CREATE TABLE rozliczenia_kasowe_pozycje (
    rozliczenie_id int NOT NULL REFERENCES rozliczenia_kasowe ON DELETE CASCADE,
    forma_id int NOT NULL,
    nominal numeric(18, 2),
    kwota numeric(18, 2) NOT NULL,
    kurs numeric(18, 4) NOT NULL DEFAULT 1
);

-- VAT rates, goods groups, goods, their extra barcodes, price lists and prices.
CREATE TABLE stawki_vat (
    id serial PRIMARY KEY,
    symbol text NOT NULL UNIQUE,
    nazwa text NOT NULL,
    stawka numeric(5, 2)
);
CREATE TABLE grupy_towarow (id serial PRIMARY KEY, nazwa text NOT NULL, priorytet int NOT NULL DEFAULT 0, zdjecie bytea);
CREATE TABLE twr__towary (
    twr_id serial PRIMARY KEY,
    twr_symbol text NOT NULL UNIQUE,
    twr_nazwa text NOT NULL,
    twr_nazwafiskalna text,
    twr_plu text,
    twr_pkwiu text,
    twr_typ int NOT NULL DEFAULT 1,          -- 1 goods, 2 packaging, 3 service, 4 set
    twr_jednostka text NOT NULL DEFAULT 'szt.',
    twr_poziomkwant int NOT NULL DEFAULT 0,  -- decimal places of the quantity
    twr_dowazenia boolean NOT NULL DEFAULT false,
    twr_cenaotwarta boolean NOT NULL DEFAULT false,
    twr_opakowanieid int REFERENCES twr__towary,
    twr_grupaid int REFERENCES grupy_towarow,
    twr_vatid int NOT NULL REFERENCES stawki_vat,
    twr_kod text,
    twr_opis text,
    twr_stan numeric(18, 4) NOT NULL DEFAULT 0,
    twr_zdjecie bytea,
    twr_oplatarecyklingowa boolean NOT NULL DEFAULT false,
    twr_oplatapodlegajacavat boolean NOT NULL DEFAULT false
);
CREATE TABLE kody_kreskowe (towar_id int NOT NULL REFERENCES twr__towary, kod text NOT NULL, ilosc numeric(18, 4) NOT NULL DEFAULT 1, PRIMARY KEY (towar_id, kod));
CREATE TABLE cenniki (id serial PRIMARY KEY, nazwa text NOT NULL, waluta text NOT NULL DEFAULT 'PLN', nazwagt text);
CREATE TABLE ceny_zakupu (id int PRIMARY KEY, nazwa text NOT NULL);
-- zmieniony: when the row last changed (set by ustaw_zmieniony), for the till's "is my copy current" checks.
CREATE FUNCTION ustaw_zmieniony() RETURNS trigger LANGUAGE plpgsql AS $$ BEGIN NEW.zmieniony := LOCALTIMESTAMP; RETURN NEW; END $$;
CREATE TABLE ceny (
    cennik_id int NOT NULL REFERENCES cenniki,
    towar_id int NOT NULL REFERENCES twr__towary,
    netto numeric(18, 2) NOT NULL,
    brutto numeric(18, 2) NOT NULL,
    zmieniony timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    PRIMARY KEY (cennik_id, towar_id)
);
CREATE TRIGGER ceny_zmienione BEFORE INSERT OR UPDATE ON ceny FOR EACH ROW EXECUTE FUNCTION ustaw_zmieniony();
-- Prices of a loyalty programme.
CREATE TABLE ceny_programow (program_id int NOT NULL, towar_id int NOT NULL REFERENCES twr__towary, cenabruttopr numeric(18, 2) NOT NULL,
    rabat numeric(18, 4) NOT NULL DEFAULT 0, PRIMARY KEY (program_id, towar_id));
-- Stock of the goods in the other warehouses.
CREATE TABLE stany_magazynowe (mag_id int NOT NULL REFERENCES mag__magazyny, towar_id int NOT NULL REFERENCES twr__towary,
    stan numeric(18, 4) NOT NULL, PRIMARY KEY (mag_id, towar_id));

-- Payment methods and their coin/note values (typ: 0 cash, 1 card, 2 voucher, 3 trade credit, 4 instalments, 5 transfer).
-- The external system's payment forms that a till's form stands for (powiazana), with their payment terms.
CREATE TABLE formy_platnosci_zewn (id serial PRIMARY KEY, nazwa text NOT NULL, typ int NOT NULL DEFAULT 0,
    termin int NOT NULL DEFAULT 0, instytucja int REFERENCES pdm__podmioty);
CREATE TABLE formy_platnosci (
    id serial PRIMARY KEY,
    priorytet int NOT NULL,
    nazwa text NOT NULL,
    skrot text NOT NULL,
    typ int NOT NULL,
    bilansotwarciawidoczna boolean NOT NULL DEFAULT true,
    bilanszamknieciawidoczna boolean NOT NULL DEFAULT true,
    mozliwaplatnosc boolean NOT NULL DEFAULT true,
    mozliwareszta boolean NOT NULL DEFAULT false,
    zdjecie bytea,
    waluta text NOT NULL DEFAULT 'PLN',
    nazwawaluty text NOT NULL DEFAULT 'złoty polski',
    kurs numeric(18, 4) NOT NULL DEFAULT 1,
    zmieniony timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    bon int NOT NULL DEFAULT 0,
    kredytforma int NOT NULL DEFAULT 0,
    kredytdni int NOT NULL DEFAULT 0,
    powiazana int REFERENCES formy_platnosci_zewn
);
CREATE TRIGGER formy_platnosci_zmienione BEFORE INSERT OR UPDATE ON formy_platnosci FOR EACH ROW EXECUTE FUNCTION ustaw_zmieniony();
CREATE TABLE nominaly (
    forma_id int NOT NULL REFERENCES formy_platnosci,
    mnoznik numeric(18, 2) NOT NULL,
    PRIMARY KEY (forma_id, mnoznik)
);

-- Departments and categories of goods on the till's screen, goods filters and search modes.
CREATE TABLE dzialy (id serial PRIMARY KEY, nazwa text NOT NULL, priorytet int NOT NULL DEFAULT 0, zdjecie bytea, kolor int NOT NULL DEFAULT -1);
CREATE TABLE kategorie (
    id serial PRIMARY KEY,
    dzial_id int NOT NULL REFERENCES dzialy,
    nazwa text NOT NULL,
    priorytet int NOT NULL DEFAULT 0,
    zdjecie bytea,
    widocznanapasku boolean NOT NULL DEFAULT true,
    domyslne int NOT NULL DEFAULT 0
);
CREATE TABLE kategorie_towary (kategoria_id int NOT NULL REFERENCES kategorie, towar_id int NOT NULL REFERENCES twr__towary, PRIMARY KEY (kategoria_id, towar_id));
-- A filter holds the goods whose name is like its pattern.
CREATE TABLE filtry_towarow (filtrid serial PRIMARY KEY, nazwa text NOT NULL, wzorzec text NOT NULL, zdjecie bytea);
-- Search modes (rodzaj 'towary' or 'podmioty'): tresc names the procedure that takes @search and gives ids
-- (szukajtowarow, szukajpodmiotow below); klasawiersza names the row control of the till that shows them.
CREATE TABLE tryby_wyszukiwania (
    id serial PRIMARY KEY,
    rodzaj text NOT NULL CHECK (rodzaj IN ('towary', 'podmioty')),
    nazwa text NOT NULL,
    tresc text NOT NULL,
    nazwaplikuwiersza text,
    klasawiersza text,
    zdjecie bytea
);
-- Quantities offered as buttons, for all tills or one.
CREATE TABLE ilosci_predefiniowane (id serial PRIMARY KEY, stanowisko_id int REFERENCES pdm_stanowiska, wartosc numeric(18, 4) NOT NULL);
-- Payment sets shown at the till: the form that gives change, the one that tops up, the one that fills.
CREATE TABLE zestawy_platnosci (
    id serial PRIMARY KEY,
    nazwa text NOT NULL,
    skrot text NOT NULL,
    reszta int REFERENCES formy_platnosci,
    dopelniana int REFERENCES formy_platnosci,
    wypelniana int REFERENCES formy_platnosci,
    walutareszty int NOT NULL DEFAULT 0,
    widoczny boolean NOT NULL DEFAULT true,
    aktywny boolean NOT NULL DEFAULT true
);
CREATE TABLE zestawy_platnosci_formy (zestaw int NOT NULL REFERENCES zestawy_platnosci, formaplatnosci int NOT NULL REFERENCES formy_platnosci, PRIMARY KEY (zestaw, formaplatnosci));
-- Text printout templates, fiscal printers and scales of a workstation, drawer openings.
CREATE TABLE wzorce_tekstowe (
    id serial PRIMARY KEY, nazwa text NOT NULL, typ int NOT NULL, tresc text NOT NULL,
    systemowy boolean NOT NULL DEFAULT false, domyslny boolean NOT NULL DEFAULT false, liczbakopii int NOT NULL DEFAULT 1
);
CREATE TABLE drukarki_fiskalne (
    iddrukarki serial PRIMARY KEY,
    stanowisko_id int NOT NULL REFERENCES pdm_stanowiska,
    adresserwisu text NOT NULL,
    nazwakonfiguracjifiskalnej text,
    protokol text,
    nazwaurzadzenia text NOT NULL,
    numersystemowy boolean NOT NULL DEFAULT false,
    typlinii1 int NOT NULL DEFAULT 0, linia1 text,
    typlinii2 int NOT NULL DEFAULT 0, linia2 text,
    drukujrabaty boolean NOT NULL DEFAULT true,
    stawkaoplatyrecyklingowej text NOT NULL DEFAULT ''
);
-- Devices on a serial port: scales (rodzaj 1) and RS readers (rodzaj 2), each given to a workstation or to none.
CREATE TABLE wagi (
    idwagi serial PRIMARY KEY,
    stanowisko_id int REFERENCES pdm_stanowiska,
    port text NOT NULL,
    predkosctransmisji int NOT NULL DEFAULT 9600,
    iloscbitowdanych int NOT NULL DEFAULT 8,
    iloscbitowstopu int NOT NULL DEFAULT 1,
    parzystosc int NOT NULL DEFAULT 0,
    rodzaj int NOT NULL DEFAULT 1,
    nazwa text NOT NULL DEFAULT '',
    opis text,
    domyslna boolean NOT NULL DEFAULT false,
    poczatekdanych int NOT NULL DEFAULT 0,
    koniecdanych int NOT NULL DEFAULT 0,
    komendawazenia text,
    wysylaniesekwencyjne boolean NOT NULL DEFAULT false
);
CREATE TABLE otwarcia_szuflady (id serial PRIMARY KEY, sesja_id int NOT NULL REFERENCES sesje ON DELETE CASCADE, czas timestamp NOT NULL DEFAULT LOCALTIMESTAMP);

-- Documents (dok_Typ: 1 receipt, 2 return, 3 invoice, 4 correction, 5 retail invoice, 6 simplified
-- invoice; dok_Stan 0: being written at a till, 1: closed), their lines, VAT summary and payments.
CREATE TABLE kategorie_dokumentow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE dok__dokumenty (
    dok_id int PRIMARY KEY,
    dok_idzewn int,
    dok_typ int NOT NULL DEFAULT 1,
    dok_stan int NOT NULL DEFAULT 0,
    dok_nr int,
    dok_nrpelny text,
    dok_nrroz text,
    dok_sesjaid int REFERENCES sesje,
    dok_pracownikid int REFERENCES pdm_uzytkownicy,
    dok_sklepid int,
    dok_kasaid int,
    dok_programid int,
    dok_podmiotid int REFERENCES pdm__podmioty,
    dok_kategoriaid int,
    dok_uproszczony boolean NOT NULL DEFAULT false,
    dok_dokumentpowiazanyid int REFERENCES dok__dokumenty,
    dok_datawyst timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    dok_wartoscnetto numeric(18, 2) NOT NULL DEFAULT 0,
    dok_wartoscbrutto numeric(18, 2) NOT NULL DEFAULT 0,
    dok_wartoscvat numeric(18, 2) NOT NULL DEFAULT 0,
    dok_wartosccalk numeric(18, 2) NOT NULL DEFAULT 0,
    dok_opakowaniawydane numeric(18, 2) NOT NULL DEFAULT 0,
    dok_opakowaniaprzyjete numeric(18, 2) NOT NULL DEFAULT 0,
    dok_zsynchronizowany int NOT NULL DEFAULT 0,
    dok_syncinfo text,
    dok_waluta text NOT NULL DEFAULT 'PLN',
    dok_fiskalizacja int NOT NULL DEFAULT 0,
    dok_statusuniewaznienia int NOT NULL DEFAULT 0,
    dok_poziomcenypolegt text,
    dok_opis text,
    dok_nridentnabywcy text,
    dok_typnridentnabywcy int NOT NULL DEFAULT 0,
    dok_imienazwiskoklienta text,
    dok_rodzajzwrotu int,
    dok_datasprzedazyzwrot timestamp,
    dok_paragondlafakturydetalicznej int REFERENCES dok__dokumenty
);
CREATE TABLE dok_pozycje (
    poz_id int PRIMARY KEY,
    poz_dokumentid int NOT NULL REFERENCES dok__dokumenty ON DELETE CASCADE,
    poz_lp int NOT NULL,
    poz_towarid int NOT NULL REFERENCES twr__towary,
    poz_typtowaru int,
    poz_symbolvat text,
    poz_stawkavat numeric(5, 2),
    poz_cenanettopr numeric(18, 2) NOT NULL,
    poz_cenabruttopr numeric(18, 2) NOT NULL,
    poz_cenanetto numeric(18, 2) NOT NULL,
    poz_cenabrutto numeric(18, 2) NOT NULL,
    poz_ilosc numeric(18, 4) NOT NULL,
    poz_wartoscrabat numeric(18, 2) NOT NULL,
    poz_wartoscnetto numeric(18, 2) NOT NULL,
    poz_wartoscbrutto numeric(18, 2) NOT NULL,
    poz_wartoscnettopr numeric(18, 2) NOT NULL,
    poz_wartoscbruttopr numeric(18, 2) NOT NULL,
    poz_wartoscvat numeric(18, 2) NOT NULL,
    poz_wartosc numeric(18, 2) NOT NULL,
    poz_procentrabatu numeric(18, 4) NOT NULL DEFAULT 0,
    poz_opis text,
    poz_korygujelp int,
    poz_korygujeid int REFERENCES dok_pozycje,
    poz_fakturadetaliczna boolean NOT NULL DEFAULT false,
    poz_koszt numeric(18, 2)
);
CREATE TABLE dokumenty_vat (
    dokument_id int NOT NULL REFERENCES dok__dokumenty ON DELETE CASCADE,
    symbol text NOT NULL,
    netto numeric(18, 2) NOT NULL,
    brutto numeric(18, 2) NOT NULL,
    vat numeric(18, 2) NOT NULL,
    PRIMARY KEY (dokument_id, symbol)
);
CREATE TABLE platnosci (
    id serial PRIMARY KEY,
    dokument_id int NOT NULL REFERENCES dok__dokumenty ON DELETE CASCADE,
    forma_id int NOT NULL REFERENCES formy_platnosci,
    kwota numeric(18, 2) NOT NULL,
    kurs numeric(18, 4) NOT NULL DEFAULT 1
);
CREATE VIEW v_dokumenty AS
SELECT d.dok_id AS id, d.dok_typ AS typ, d.dok_stan AS stan, d.dok_nr AS nr, d.dok_nrpelny AS numerpelny, d.dok_nrroz AS numerroz,
       d.dok_zsynchronizowany AS zsynchronizowany, d.dok_paragondlafakturydetalicznej AS paragondlafakturydetalicznej,
       d.dok_datawyst AS datawystawienia, d.dok_sesjaid AS sesjaid
FROM dok__dokumenty d;

-- Ids handed out by name of table (zwrocnoweid).
CREATE TABLE identyfikatory (nazwa_tabeli text PRIMARY KEY, ostatnie_id int NOT NULL);

-- The parameters: one row; v_ParametrySprzedazy gives the till's sales settings under its names.
CREATE TABLE fst_parametry (
    prm_id int PRIMARY KEY CHECK (prm_id = 1),
    prm_demo int NOT NULL DEFAULT 0,
    prm_portserwisufiskalizacji int NOT NULL DEFAULT 3542,       -- the fiscal service's port and protocol,
    prm_protokolserwisufiskalizacji text NOT NULL DEFAULT 'tcp', -- as AdresSerwisuFiskalizacji defaults them
    prm_cennikglowny int REFERENCES cenniki,
    prm_interwaldialogu int NOT NULL DEFAULT 30,
    prm_typwydruku boolean NOT NULL DEFAULT true,
    prm_typzapisudobazy boolean NOT NULL DEFAULT true,
    prm_zacheta int NOT NULL DEFAULT 0,
    prm_zachetapopozycji int NOT NULL DEFAULT 0,
    prm_kontrolastanow int NOT NULL DEFAULT 0,
    prm_ilosczaokraglanie int NOT NULL DEFAULT 3,
    prm_identyfikacjakodukresk int NOT NULL DEFAULT 0,
    prm_dokdomyslny int NOT NULL DEFAULT 1,
    prm_domyslnydokuproszczony boolean NOT NULL DEFAULT false,
    prm_naglowekdok text NOT NULL DEFAULT '',
    prm_stanwyswietlany boolean NOT NULL DEFAULT true,
    prm_typlogowania int NOT NULL DEFAULT 0,
    prm_typdologowania int NOT NULL DEFAULT 0,
    prm_ucinaniezer boolean NOT NULL DEFAULT true,
    prm_kodkreskowyucinajwiodace boolean NOT NULL DEFAULT false,
    prm_prefiksklienta text NOT NULL DEFAULT '',
    prm_sufiksklienta text NOT NULL DEFAULT '',
    prm_prefiksuzytkownika text NOT NULL DEFAULT '',
    prm_sufiksuzytkownika text NOT NULL DEFAULT '',
    prm_prefikstowaru text NOT NULL DEFAULT '',
    prm_sufikstowaru text NOT NULL DEFAULT '',
    prm_beeper boolean NOT NULL DEFAULT true,
    prm_cennikowwbuforze int NOT NULL DEFAULT 1,
    prm_walutaglowna text NOT NULL DEFAULT 'PLN',
    prm_nazwawaluty text NOT NULL DEFAULT 'złoty polski',
    prm_timeout int NOT NULL DEFAULT 30,
    prm_cenaotwarta int NOT NULL DEFAULT 0,
    prm_dowazenia boolean NOT NULL DEFAULT false,
    prm_pracazmianowa int NOT NULL DEFAULT 0,
    prm_zwolnieniestanowiskapowylogowaniu boolean NOT NULL DEFAULT false,
    prm_zwolnieniestanowiskaposesji boolean NOT NULL DEFAULT false,
    prm_momentszuflada int NOT NULL DEFAULT 0,
    prm_momentfiskalizacja int NOT NULL DEFAULT 0,
    prm_towarypowiazane int NOT NULL DEFAULT 0,
    prm_mozliwoscwydrukufaktury boolean NOT NULL DEFAULT true,
    prm_mozliwoscwydrukuparagonu boolean NOT NULL DEFAULT true,
    prm_mozliwosctekstowegowydrukuparagonu boolean NOT NULL DEFAULT true,
    prm_mozliwosctekstowegowydrukufaktury boolean NOT NULL DEFAULT true,
    prm_multidokumenty boolean NOT NULL DEFAULT false,
    prm_okreszwroty int NOT NULL DEFAULT 14,
    prm_drukujfakturyfiskalnie boolean NOT NULL DEFAULT false,
    prm_fiskalizujfaktury int NOT NULL DEFAULT 0,
    prm_fakturazopakowaniami int NOT NULL DEFAULT 0,
    prm_fiskalizujparagony boolean NOT NULL DEFAULT true,
    prm_domyslnyrabatkwotowy boolean NOT NULL DEFAULT false,
    prm_dodajwszystkofakturadet boolean NOT NULL DEFAULT true,
    prm_zezwalajnazwdlafsdet boolean NOT NULL DEFAULT false,
    prm_kontrolanip int NOT NULL DEFAULT 0,
    prm_fakturydetaliczneokres int NOT NULL DEFAULT 90,
    prm_kontrahencifsu int NOT NULL DEFAULT 0,
    prm_wydrukstornooffline boolean NOT NULL DEFAULT false,
    prm_zwdopaniefiskalnego int NOT NULL DEFAULT 0,
    prm_fsddopaniefiskalnego int NOT NULL DEFAULT 0,
    prm_ewidzwwymagana boolean NOT NULL DEFAULT false,
    prm_idnabywcyfiskalizacjapa boolean NOT NULL DEFAULT false,
    prm_idnabywcyfiskalizacjapai boolean NOT NULL DEFAULT false,
    prm_idnabywcyfiskalizacjafs boolean NOT NULL DEFAULT false,
    prm_idnabywcyfiskalizacjafsu boolean NOT NULL DEFAULT false,
    prm_obslugapromocji int NOT NULL DEFAULT 0,
    prm_strategiarabatowania int NOT NULL DEFAULT 0,
    prm_stosowaniepromocji int NOT NULL DEFAULT 0,
    prm_dodatkowekodykreskowe int NOT NULL DEFAULT 0,
    prm_obslugaoplatdodatkowych int NOT NULL DEFAULT 0,
    prm_zgodanawysylanieinformacji boolean,
    prm_sciezkaedytoraxml text,
    prm_pwautomatyczne boolean NOT NULL DEFAULT false,
    prm_typarchitektury int NOT NULL DEFAULT 0
);
INSERT INTO fst_parametry (prm_id) VALUES (1);
CREATE VIEW v_parametrysprzedazy AS
SELECT prm_cennikglowny AS cennikglowny, prm_interwaldialogu AS interwaldialogu, prm_typwydruku AS typwydruku,
       prm_typzapisudobazy AS typzapisudobazy, prm_zacheta AS zacheta, prm_zachetapopozycji AS zachetapopozycji,
       prm_kontrolastanow AS kontrolastanow, prm_ilosczaokraglanie AS ilosczaokraglanie,
       prm_identyfikacjakodukresk AS identyfikacjakodukresk, prm_dokdomyslny AS dokumentdomyslny,
       prm_domyslnydokuproszczony AS domyslnyuproszczony, prm_naglowekdok AS naglowekdok, prm_stanwyswietlany AS stanwyswietlany,
       prm_typlogowania AS typlogowania, prm_typdologowania AS typdologowania, prm_ucinaniezer AS ucinaniezer,
       prm_kodkreskowyucinajwiodace AS kodkreskowyucinajwiodace, prm_prefiksklienta AS prefiksklienta,
       prm_sufiksklienta AS sufiksklienta, prm_prefiksuzytkownika AS prefiksuzytkownika, prm_sufiksuzytkownika AS sufiksuzytkownika,
       prm_prefikstowaru AS prefikstowaru, prm_sufikstowaru AS sufikstowaru, prm_beeper AS beeper,
       prm_cennikowwbuforze AS cennikowwbuforze, prm_walutaglowna AS walutaglowna, prm_nazwawaluty AS nazwawaluty,
       prm_timeout AS timeout, prm_cenaotwarta AS cenaotwarta, prm_dowazenia AS dowazenia, prm_pracazmianowa AS pracazmianowa,
       prm_zwolnieniestanowiskapowylogowaniu AS zwolnieniestanowiskapowylogowaniu,
       prm_zwolnieniestanowiskaposesji AS zwolnieniestanowiskaposesji, prm_momentszuflada AS momentszuflada,
       prm_momentfiskalizacja AS momentfiskalizacja, prm_towarypowiazane AS towarypowiazane,
       prm_mozliwoscwydrukufaktury AS mozliwoscwydrukufaktury, prm_mozliwoscwydrukuparagonu AS mozliwoscwydrukuparagonu,
       prm_mozliwosctekstowegowydrukuparagonu AS mozliwosctekstowegowydrukuparagonu,
       prm_mozliwosctekstowegowydrukufaktury AS mozliwosctekstowegowydrukufaktury, prm_multidokumenty AS multidokumenty,
       prm_okreszwroty AS okreszwroty, prm_drukujfakturyfiskalnie AS drukujfakturyfiskalnie,
       prm_fiskalizujfaktury AS fiskalizujfaktury, prm_fakturazopakowaniami AS fakturazopakowaniami,
       prm_fiskalizujparagony AS fiskalizujparagony, prm_domyslnyrabatkwotowy AS domyslnyrabatkwotowy,
       prm_dodajwszystkofakturadet AS dodajwszystkofakturadet, prm_zezwalajnazwdlafsdet AS zezwalajnazwdlafsdet,
       prm_kontrolanip AS kontrolanip, prm_fakturydetaliczneokres AS fakturydetaliczneokres, prm_kontrahencifsu AS kontrahencifsu,
       prm_wydrukstornooffline AS wydrukstornooffline, prm_zwdopaniefiskalnego AS zwdopaniefiskalnego,
       prm_fsddopaniefiskalnego AS fsddopaniefiskalnego, prm_ewidzwwymagana AS ewidzwwymagana,
       prm_idnabywcyfiskalizacjapa AS idnabywcyfiskalizacjapa, prm_idnabywcyfiskalizacjapai AS idnabywcyfiskalizacjapai,
       prm_idnabywcyfiskalizacjafs AS idnabywcyfiskalizacjafs, prm_idnabywcyfiskalizacjafsu AS idnabywcyfiskalizacjafsu,
       prm_obslugapromocji AS obslugapromocji, prm_strategiarabatowania AS strategiarabatowania,
       prm_stosowaniepromocji AS stosowaniepromocji, prm_dodatkowekodykreskowe AS dodatkowekodykreskowe,
       prm_obslugaoplatdodatkowych AS obslugaoplatdodatkowych, prm_zgodanawysylanieinformacji AS zgodanawysylanieinformacji,
       (SELECT c.nazwa FROM cenniki c WHERE c.id = prm_cennikglowny) AS cennikglownynazwa, prm_pwautomatyczne AS pwautomatyczne,
       prm_typarchitektury AS typarchitektury, prm_sciezkaedytoraxml AS sciezkaedytoraxml,
       (SELECT g.rodzajsystemu FROM parametry_gt g WHERE g.id = 1) AS rodzajsystemuzewn
FROM fst_parametry WHERE prm_id = 1;

-- The shop as the till reads it (zwrocdanesklepu): its company, address, warehouse.
CREATE VIEW v_danesklepu AS
SELECT p.pdm_id AS "PodmiotId", p.pdm_nazwa AS "NazwaPodmiotu", p.pdm_opis AS "OpisPodmiotu", p.pdm_nip AS "NIPPodmiotu",
       p.pdm_rachunekbankowy AS "RachunekPodmiotu", p.pdm_bank AS "BankPodmiotu", p.pdm_email AS "EmailPodmiotu",
       p.pdm_regon AS "RegonPodmiotu", ap.adr_telefon AS "TelefonPodmiotu", ap.adr_faks AS "FaksPodmiotu",
       ap.adr_id AS "AdresIdPodmiotu", ap.adr_gmina AS "GminaPodmiotu", ap.adr_ulica AS "UlicaPodmiotu",
       ap.adr_nrdomu AS "DomPodmiotu", ap.adr_nrlokalu AS "LokalPodmiotu", ap.adr_kod AS "KodPoczPodmiotu",
       ap.adr_miejscowosc AS "MiejscePodmiotu", ap.adr_poczta AS "PocztaPodmiotu", ap.adr_skrytka AS "SkrytkaPodmiotu",
       ap.adr_powiat AS "PowiatPodmiotu", wp.woj_id AS "WojewodztwoIdPodmiotu", wp.woj_nazwa AS "WojewodztwoNazwaPodmiotu",
       s.skl_id AS "SklepId", s.skl_nazwa AS "NazwaSklepu", s.skl_opis AS "OpisSklepu",
       m.mag_id AS "MagazynId", m.mag_nazwa AS "MagazynNazwa", m.mag_symbol AS "MagazynSymbol",
       a.adr_id AS "AdresIdSklepu", a.adr_telefon AS "TelefonSklepu", a.adr_faks AS "FaksSklepu", a.adr_gmina AS "GminaSklepu",
       a.adr_ulica AS "UlicaSklepu", a.adr_nrdomu AS "DomSklepu", a.adr_nrlokalu AS "LokalSklepu", a.adr_kod AS "KodPoczSklepu",
       a.adr_miejscowosc AS "MiejsceSklepu", a.adr_poczta AS "PocztaSklepu", a.adr_skrytka AS "SkrytkaSklepu",
       a.adr_powiat AS "PowiatSklepu", w.woj_id AS "WojewodztwoIdSklepu", w.woj_nazwa AS "WojewodztwoNazwaSklepu"
FROM pdm_sklepy s
JOIN pdm__podmioty p ON p.pdm_id = s.skl_podmiotid
LEFT JOIN adr__adresy ap ON ap.adr_id = p.pdm_adresid
LEFT JOIN sl_wojewodztwa wp ON wp.woj_id = ap.adr_wojewodztwoid
LEFT JOIN adr__adresy a ON a.adr_id = s.skl_adresid
LEFT JOIN sl_wojewodztwa w ON w.woj_id = a.adr_wojewodztwoid
LEFT JOIN mag__magazyny m ON m.mag_id = s.skl_magazynid;

-- zwrocnoweid(@nazwaTabeli, @id OUTPUT): the next id for that table.
CREATE FUNCTION zwrocnoweid(nazwatabeli text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    INSERT INTO identyfikatory VALUES (lower(nazwatabeli), 1)
    ON CONFLICT (nazwa_tabeli) DO UPDATE SET ostatnie_id = identyfikatory.ostatnie_id + 1
    RETURNING ostatnie_id
$$;

-- Sessions.
-- otworzsesje(@login, @stanowisko, @czas, @sesja OUTPUT): opens a session for the user.
CREATE FUNCTION otworzsesje(login text DEFAULT NULL, stanowisko text DEFAULT NULL, czas timestamp DEFAULT NULL, OUT sesja int) LANGUAGE sql AS $$
    INSERT INTO sesje (uzytkownik_id, stanowisko, otwarcie)
    SELECT u.uzt_id, otworzsesje.stanowisko, coalesce(czas, LOCALTIMESTAMP) FROM pdm_uzytkownicy u WHERE u.uzt_login = otworzsesje.login
    RETURNING id
$$;

-- stansesji(@login, @stanowisko, @stan, @dataotwarcia, @komunikat, @sesja OUTPUT): the user's open
-- session: stan 0 none, 1 opened today, -1 opened on an earlier day.
CREATE FUNCTION stansesji(login text DEFAULT NULL, stanowisko int DEFAULT NULL, OUT stan int, OUT dataotwarcia timestamp, OUT komunikat text,
    OUT sesja int)
LANGUAGE sql AS $$
    SELECT CASE WHEN s.id IS NULL THEN 0 WHEN s.otwarcie::date = current_date THEN 1 ELSE -1 END, s.otwarcie, ''::text, s.id
    FROM (SELECT 1) x
    LEFT JOIN LATERAL (SELECT s.* FROM sesje s JOIN pdm_uzytkownicy u ON u.uzt_id = s.uzytkownik_id
                       WHERE u.uzt_login = stansesji.login AND s.zamkniecie IS NULL ORDER BY s.otwarcie DESC LIMIT 1) s ON true
$$;

-- logujdosesji(@stanowisko, @login, @czas, @sesja OUTPUT): the user's open session, its open break
-- ended; a new session when there is none; the session is at the station where the user logs in.
CREATE FUNCTION logujdosesji(stanowisko int DEFAULT NULL, login text DEFAULT NULL, czas timestamp DEFAULT NULL, OUT sesja int) LANGUAGE plpgsql AS $$
BEGIN
    SELECT s.id INTO sesja FROM sesje s JOIN pdm_uzytkownicy u ON u.uzt_id = s.uzytkownik_id
    WHERE u.uzt_login = logujdosesji.login AND s.zamkniecie IS NULL ORDER BY s.otwarcie DESC LIMIT 1;
    IF sesja IS NULL THEN
        sesja := otworzsesje(login, stanowisko::text, czas);
    ELSE
        UPDATE sesje_przerwy SET powrot = coalesce(czas, LOCALTIMESTAMP) WHERE sesja_id = sesja AND powrot IS NULL;
    END IF;
    UPDATE sesje SET stanowisko = logujdosesji.stanowisko::text WHERE id = sesja;
END $$;

-- wylogujzsesji(@czas, @sesja): the cashier leaves; the session stays open with a break.
CREATE FUNCTION wylogujzsesji(czas timestamp DEFAULT NULL, sesja int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO sesje_przerwy (sesja_id, wyjscie) SELECT sesja, coalesce(czas, LOCALTIMESTAMP)
    WHERE NOT EXISTS (SELECT 1 FROM sesje_przerwy WHERE sesja_id = sesja AND powrot IS NULL);
$$;

-- przerwysesji(@sesja): the session's breaks.
CREATE FUNCTION przerwysesji(sesja int DEFAULT NULL) RETURNS TABLE (wyjscie timestamp, powrot timestamp) LANGUAGE sql AS $$
    SELECT p.wyjscie, p.powrot FROM sesje_przerwy p WHERE p.sesja_id = sesja ORDER BY p.wyjscie
$$;

-- zakonczsesje(@czas, @sesja) and zakonczsesjeuzytkownika(@uzytkownik, @czas, @zamykajacy).
CREATE FUNCTION zakonczsesje(czas timestamp DEFAULT NULL, sesja int DEFAULT NULL, zamykajacy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje_przerwy SET powrot = coalesce(czas, LOCALTIMESTAMP) WHERE sesja_id = sesja AND powrot IS NULL;
    UPDATE sesje SET zamkniecie = coalesce(czas, LOCALTIMESTAMP), zamykajacy_id = coalesce(zamykajacy, zamykajacy_id)
    WHERE id = sesja AND zamkniecie IS NULL;
$$;
CREATE FUNCTION zakonczsesjeuzytkownika(uzytkownik int DEFAULT NULL, czas timestamp DEFAULT NULL, zamykajacy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje_przerwy p SET powrot = coalesce(czas, LOCALTIMESTAMP) FROM sesje s
    WHERE s.id = p.sesja_id AND s.uzytkownik_id = uzytkownik AND s.zamkniecie IS NULL AND p.powrot IS NULL;
    UPDATE sesje SET zamkniecie = coalesce(czas, LOCALTIMESTAMP), zamykajacy_id = zamykajacy
    WHERE uzytkownik_id = uzytkownik AND zamkniecie IS NULL;
$$;

-- naprawsesje(@pracownik, @czas): a break the employee's open sessions were left in is ended.
CREATE FUNCTION naprawsesje(pracownik int DEFAULT NULL, czas timestamp DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje_przerwy p SET powrot = coalesce(czas, LOCALTIMESTAMP) FROM sesje s
    WHERE s.id = p.sesja_id AND s.uzytkownik_id = pracownik AND s.zamkniecie IS NULL AND p.powrot IS NULL;
$$;

-- anulujotwarciesesji(@login, @sesja): a session opened by mistake is removed while it has no documents.
CREATE FUNCTION anulujotwarciesesji(login text DEFAULT NULL, sesja int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM sesje s USING pdm_uzytkownicy u
    WHERE s.id = sesja AND u.uzt_id = s.uzytkownik_id AND u.uzt_login = anulujotwarciesesji.login
      AND NOT EXISTS (SELECT 1 FROM dok__dokumenty d WHERE d.dok_sesjaid = s.id);
$$;

CREATE FUNCTION otwierajacysesji(sesja int DEFAULT NULL, otwierajacy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje SET otwierajacy_id = otwierajacy WHERE id = sesja;
$$;
CREATE FUNCTION zamykajacysesji(sesja int DEFAULT NULL, zamykajacy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje SET zamykajacy_id = zamykajacy WHERE id = sesja;
$$;

-- aktualizujspidpos(@sesja): the connection that now works for the session.
CREATE FUNCTION aktualizujspidpos(sesja int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje SET spid = pg_backend_pid() WHERE id = sesja;
$$;

-- zwrocoperatorowsesji(@sesja): the session's seller (its owner), opener and closer (rodzaj);
-- 015 reads by position (0 imie, 1 nazwisko, 2 id, 4 rodzaj), the till by name.
CREATE FUNCTION zwrocoperatorowsesji(sesja int DEFAULT NULL) RETURNS TABLE (imie text, nazwisko text, id int, nazwa text, rodzaj text) LANGUAGE sql AS $$
    SELECT u.uzt_imie, u.uzt_nazwisko, u.uzt_id, u.uzt_login, o.rodzaj
    FROM sesje s
    CROSS JOIN LATERAL (VALUES ('sprzedawca', s.uzytkownik_id), ('otwierajacy', s.otwierajacy_id), ('zamykajacy', s.zamykajacy_id)) o (rodzaj, uzytkownik_id)
    JOIN pdm_uzytkownicy u ON u.uzt_id = o.uzytkownik_id
    WHERE s.id = sesja
$$;

-- Cash counts, given as <Rozliczenie|Pobranie><elem forma="" [nominal=""] kwota="" kurs=""/>...</...>.
CREATE FUNCTION rozliczenie_z_xml(sesja int, typ int, xml_tekst text, zlecajacy int DEFAULT NULL, uwagi text DEFAULT NULL, kasa int DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    WITH r AS (INSERT INTO rozliczenia_kasowe (sesja_id, typ, zlecajacy_id, uwagi, kasa_id) VALUES (sesja, typ, zlecajacy, uwagi, kasa) RETURNING id)
    INSERT INTO rozliczenia_kasowe_pozycje (rozliczenie_id, forma_id, nominal, kwota, kurs)
    SELECT r.id, (xpath('/elem/@forma', e))[1]::text::int,
           replace((xpath('/elem/@nominal', e))[1]::text, ',', '.')::numeric,
           replace((xpath('/elem/@kwota', e))[1]::text, ',', '.')::numeric,
           coalesce(replace((xpath('/elem/@kurs', e))[1]::text, ',', '.')::numeric, 1)
    FROM r, unnest(xpath('/*/elem', regexp_replace(xml_tekst, '^<\?xml[^>]*\?>', '')::xml)) e;
$$;
-- bilansotwarcianominaly / bilanszamkniecianominaly(@sesja, @rozliczeniaXML, @typ): the count replaces an earlier one of that type.
CREATE FUNCTION bilansnominaly(sesja int DEFAULT NULL, rozliczeniaxml text DEFAULT NULL, typ int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM rozliczenia_kasowe r WHERE r.sesja_id = sesja AND r.typ = bilansnominaly.typ;
    SELECT rozliczenie_z_xml(sesja, typ, rozliczeniaxml);
$$;
-- pobraniekasowenominaly(@sesja, @zlecajacy, @uwagi, @pobraniaXML[, @idKasy]): cash paid in or taken out.
CREATE FUNCTION pobraniekasowenominaly(sesja int, zlecajacy int, uwagi text DEFAULT NULL, pobraniaxml text DEFAULT NULL, idkasy int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT rozliczenie_z_xml(sesja, 3, pobraniaxml, zlecajacy, uwagi, idkasy);
$$;

-- Balances of a session by payment form, also in the main currency.
CREATE FUNCTION bilans_kwoty(sesja int)
RETURNS TABLE (rodzaj text, forma_id int, kwota numeric, kurs numeric) LANGUAGE sql AS $$
    SELECT CASE r.typ WHEN 1 THEN 'poczatkowy' WHEN 2 THEN 'koncowy' ELSE 'pobrania' END, p.forma_id, p.kwota, p.kurs
    FROM rozliczenia_kasowe r JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id WHERE r.sesja_id = sesja
    UNION ALL
    SELECT 'platnosci', p.forma_id, p.kwota, p.kurs
    FROM dok__dokumenty d JOIN platnosci p ON p.dokument_id = d.dok_id WHERE d.dok_sesjaid = sesja AND d.dok_stan <> 0
$$;
CREATE FUNCTION bilans(sesja int, rodzaje text[], znaki int[])
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT f.id, f.nazwa, sum(b.kwota * z.znak), f.waluta, round(sum(b.kwota * b.kurs * z.znak), 2),
           (SELECT prm_walutaglowna FROM fst_parametry WHERE prm_id = 1)
    FROM bilans_kwoty(sesja) b
    JOIN unnest(rodzaje, znaki) z (rodzaj, znak) ON z.rodzaj = b.rodzaj
    JOIN formy_platnosci f ON f.id = b.forma_id
    GROUP BY f.id ORDER BY f.priorytet, f.id
$$;
CREATE FUNCTION bilanspoczatkowy(sesja int DEFAULT NULL)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{poczatkowy}', '{1}') $$;
CREATE FUNCTION bilanskoncowy(sesja int DEFAULT NULL)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{koncowy}', '{1}') $$;
-- bilansplatnosci(@sesja): the payments of the session's closed documents, one row per document type and form.
CREATE FUNCTION bilansplatnosci(sesja int DEFAULT NULL)
RETURNS TABLE ("Typ" int, "FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT d.dok_typ, f.id, f.nazwa, sum(p.kwota), f.waluta, round(sum(p.kwota * p.kurs), 2),
           (SELECT prm_walutaglowna FROM fst_parametry WHERE prm_id = 1)
    FROM dok__dokumenty d JOIN platnosci p ON p.dokument_id = d.dok_id JOIN formy_platnosci f ON f.id = p.forma_id
    WHERE d.dok_sesjaid = sesja AND d.dok_stan <> 0
    GROUP BY d.dok_typ, f.id ORDER BY d.dok_typ, f.priorytet, f.id
$$;
CREATE FUNCTION bilanspobran(sesja int DEFAULT NULL)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{pobrania}', '{1}') $$;
-- The difference: counted at closing less what should be there (opening + payments - taken out).
CREATE FUNCTION bilansroznicowy(sesja int DEFAULT NULL)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{koncowy,poczatkowy,platnosci,pobrania}', '{1,-1,-1,1}') $$;
-- przewidywanystankasy(@idSesji): what should be in the till by payment form.
CREATE FUNCTION przewidywanystankasy(idsesji int DEFAULT NULL) RETURNS TABLE ("NazwaFormy" text, "KwotaPlatnosci" numeric, "Waluta" text) LANGUAGE sql AS $$
    SELECT b."FormaPl", b."Kwota", b."Waluta" FROM bilans(idsesji, '{poczatkowy,platnosci,pobrania}', '{1,1,-1}') b
$$;
-- bilanssprzedazy(@sesja): the session's closed documents by type.
CREATE FUNCTION bilanssprzedazy(sesja int DEFAULT NULL)
RETURNS TABLE (typ int, nazwa text, liczbadok int, wartosc numeric, waluta text, wartoscgl numeric, walutagl text) LANGUAGE sql AS $$
    SELECT d.dok_typ, CASE d.dok_typ WHEN 1 THEN 'Paragon' WHEN 2 THEN 'Zwrot' WHEN 3 THEN 'Faktura' WHEN 4 THEN 'Korekta'
                                     WHEN 5 THEN 'Faktura VAT detaliczna' WHEN 6 THEN 'Faktura uproszczona' END,
           count(*)::int, sum(d.dok_wartoscbrutto), d.dok_waluta, sum(d.dok_wartoscbrutto),
           (SELECT prm_walutaglowna FROM fst_parametry WHERE prm_id = 1)
    FROM dok__dokumenty d WHERE d.dok_sesjaid = sesja AND d.dok_stan <> 0
    GROUP BY d.dok_typ, d.dok_waluta ORDER BY d.dok_typ
$$;

-- Documents.
-- stworznowydokumentsprzedazy(@dokumentId, @pracownikId, @sesjaId, @sklepId, [@idKasy], @programId):
-- the document under the id that zwrocnoweid gave, being written (stan 0), a receipt until its type is set.
CREATE FUNCTION stworznowydokumentsprzedazy(dokumentid int DEFAULT NULL, pracownikid int DEFAULT NULL, sesjaid int DEFAULT NULL,
    sklepid int DEFAULT NULL, programid int DEFAULT NULL, idkasy int DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO dok__dokumenty (dok_id, dok_pracownikid, dok_sesjaid, dok_sklepid, dok_kasaid, dok_programid)
    VALUES (dokumentid, pracownikid, sesjaid, sklepid, idkasy, programid)
$$;

-- The document's totals follow its lines.
CREATE FUNCTION przelicz_dokument(dokument int) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty d SET dok_wartoscnetto = s.netto, dok_wartoscbrutto = s.brutto, dok_wartoscvat = s.vat, dok_wartosccalk = s.brutto
    FROM (SELECT coalesce(sum(poz_wartoscnetto), 0) netto, coalesce(sum(poz_wartoscbrutto), 0) brutto, coalesce(sum(poz_wartoscvat), 0) vat
          FROM dok_pozycje WHERE poz_dokumentid = dokument) s
    WHERE d.dok_id = dokument;
$$;

-- dodajpozycje(@pozycjaId, @towarId, @dokumentId, ...): one line of the document.
CREATE FUNCTION dodajpozycje(pozycjaid int DEFAULT NULL, towarid int DEFAULT NULL, dokumentid int DEFAULT NULL, symbolvat text DEFAULT NULL,
    stawkavat numeric DEFAULT NULL, lp int DEFAULT NULL, typtwr int DEFAULT NULL, cenanpr numeric DEFAULT NULL, cenabpr numeric DEFAULT NULL,
    cenan numeric DEFAULT NULL, cenab numeric DEFAULT NULL, ilosc numeric DEFAULT NULL, wartoscrabat numeric DEFAULT NULL,
    wartoscn numeric DEFAULT NULL, wartoscb numeric DEFAULT NULL, wartoscnpr numeric DEFAULT NULL, wartoscbpr numeric DEFAULT NULL,
    wartoscvat numeric DEFAULT NULL, wartosc numeric DEFAULT NULL, rabat numeric DEFAULT NULL, opis text DEFAULT NULL, korygujelp int DEFAULT NULL,
    korygujeid int DEFAULT NULL, fakturadetaliczna int DEFAULT 0)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_typtowaru, poz_symbolvat, poz_stawkavat, poz_cenanettopr,
        poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto,
        poz_wartoscnettopr, poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc, poz_procentrabatu, poz_opis, poz_korygujelp,
        poz_korygujeid, poz_fakturadetaliczna)
    VALUES (pozycjaid, dokumentid, lp, towarid, typtwr, symbolvat, stawkavat, cenanpr, cenabpr, cenan, cenab, ilosc, wartoscrabat,
        wartoscn, wartoscb, wartoscnpr, wartoscbpr, wartoscvat, wartosc, coalesce(rabat, 0) * 100, opis, korygujelp, korygujeid,
        fakturadetaliczna <> 0);
    SELECT przelicz_dokument(dokumentid);
$$;

-- usunpozycjezbazy(@id): removes a line; usunpozycjezwrotu(@dokumentId, @lp): removes the return's
-- lines that correct line lp.
CREATE FUNCTION usunpozycjezbazy(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    WITH u AS (DELETE FROM dok_pozycje p WHERE p.poz_id = usunpozycjezbazy.id RETURNING p.poz_dokumentid)
    SELECT przelicz_dokument(poz_dokumentid) FROM u;
$$;
CREATE FUNCTION usunpozycjezwrotu(dokumentid int DEFAULT NULL, lp int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM dok_pozycje WHERE poz_dokumentid = dokumentid AND poz_korygujelp = lp;
    SELECT przelicz_dokument(dokumentid);
$$;

-- pozycjedokumentu(@dokumentId, @doZwrotu, [@pokazKorygujace]): the document's lines; for a return, each with the
-- quantity not yet returned (returns are lines with poz_KorygujeId, their quantities negative; a void on the receipt itself
-- corrects its line by poz_KorygujeLp alone), and only those with some left. Without @pokazKorygujace (015, balancing the lines) the lines that correct
-- another line of the document are left out and their quantities count in the line that they correct.
CREATE FUNCTION pozycjedokumentu(dokumentid int DEFAULT NULL, dozwrotu boolean DEFAULT false, pokazkorygujace boolean DEFAULT true)
RETURNS TABLE ("Lp" int, "Id" int, "TowarTyp" int, "TowarId" int, "TowarNazwa" text, "TowarNazwaFiskalna" text, "JednostkaMiary" text,
    "PoziomKwantyzacji" int, "SymbolVAT" text, "StawkaVAT" numeric, "VATNazwa" text, "kodKreskowy" text, "Ilosc" numeric,
    "WartoscRabat" numeric, "CenaNettoPR" numeric, "CenaBruttoPR" numeric, "CenaNetto" numeric, "CenaBrutto" numeric,
    "WartoscNettoPR" numeric, "WartoscBruttoPR" numeric, "WartoscBrutto" numeric, "WartoscNetto" numeric, "WartoscVAT" numeric,
    "ProcentRabatu" numeric, "Opis" text, "Koryguje" int, "Koszt" numeric, "KorygujeLp" int, "PKWiU" text, "CenaOtwarta" boolean,
    "StanowiOplateDodatkowa" boolean, "OplataPodlegajacaVat" boolean)
LANGUAGE sql AS $$
    SELECT * FROM (
        SELECT p.poz_lp AS lp, p.poz_id, t.twr_typ, t.twr_id, t.twr_nazwa, t.twr_nazwafiskalna, t.twr_jednostka, t.twr_poziomkwant,
               p.poz_symbolvat, p.poz_stawkavat, v.nazwa, t.twr_kod,
               p.poz_ilosc + CASE WHEN dozwrotu THEN coalesce((SELECT sum(k.poz_ilosc) FROM dok_pozycje k WHERE k.poz_korygujeid = p.poz_id
                                       OR (k.poz_dokumentid = p.poz_dokumentid AND k.poz_korygujeid IS NULL AND k.poz_korygujelp = p.poz_lp)), 0)
                                  WHEN NOT pokazkorygujace THEN coalesce((SELECT sum(k.poz_ilosc) FROM dok_pozycje k
                                       WHERE k.poz_korygujeid = p.poz_id AND k.poz_dokumentid = p.poz_dokumentid), 0)
                                  ELSE 0 END AS ilosc,
               p.poz_wartoscrabat, p.poz_cenanettopr, p.poz_cenabruttopr, p.poz_cenanetto, p.poz_cenabrutto, p.poz_wartoscnettopr,
               p.poz_wartoscbruttopr, p.poz_wartoscbrutto, p.poz_wartoscnetto, p.poz_wartoscvat, p.poz_procentrabatu, p.poz_opis,
               p.poz_korygujeid, p.poz_koszt, p.poz_korygujelp, t.twr_pkwiu, t.twr_cenaotwarta, t.twr_oplatarecyklingowa, t.twr_oplatapodlegajacavat
        FROM dok_pozycje p JOIN twr__towary t ON t.twr_id = p.poz_towarid LEFT JOIN stawki_vat v ON v.symbol = p.poz_symbolvat
        WHERE p.poz_dokumentid = dokumentid
          AND (pokazkorygujace OR p.poz_korygujeid IS NULL OR NOT EXISTS (SELECT 1 FROM dok_pozycje o WHERE o.poz_id = p.poz_korygujeid AND o.poz_dokumentid = dokumentid))) x
    WHERE NOT dozwrotu OR x.ilosc > 0
    ORDER BY x.lp
$$;

-- przyjmijplatnosc(@dokument, @rozliczeniaXML): the document's payments, given whole as
-- <Platnosci><elem forma="" kurs="" kwota=""/>...</Platnosci>.
CREATE FUNCTION przyjmijplatnosc(dokument int, rozliczeniaxml text) RETURNS void LANGUAGE sql AS $$
    DELETE FROM platnosci WHERE dokument_id = dokument;
    INSERT INTO platnosci (dokument_id, forma_id, kurs, kwota)
    SELECT dokument, (xpath('/elem/@forma', e))[1]::text::int, replace((xpath('/elem/@kurs', e))[1]::text, ',', '.')::numeric,
           replace((xpath('/elem/@kwota', e))[1]::text, ',', '.')::numeric
    FROM unnest(xpath('/Platnosci/elem', regexp_replace(rozliczeniaxml, '^<\?xml[^>]*\?>', '')::xml)) e;
$$;

-- przyjmijplatnosc(@dokument, @formaId, @kwota, [@kurs]): one payment of the document.
CREATE FUNCTION przyjmijplatnosc(dokument int, formaid int, kwota numeric, kurs numeric DEFAULT 1) RETURNS void LANGUAGE sql AS $$
    INSERT INTO platnosci (dokument_id, forma_id, kwota, kurs) VALUES (dokument, formaid, kwota, coalesce(kurs, 1));
$$;

-- platnoscidokumentu / platnoscidokumentu2(@dokumentId): the document's payments by form, with the
-- form's voucher export, trade credit and the external form that it stands for.
CREATE FUNCTION platnoscidokumentu(dokumentid int DEFAULT NULL)
RETURNS TABLE (id int, priorytet int, nazwa text, zdjecie bytea, typ int, waluta text, kurs numeric, kwota numeric,
    "Bon" int, "KredytForma" int, "KredytDni" int, "Powiazana" int, "PowiazanaTermin" int) LANGUAGE sql AS $$
    SELECT f.id, f.priorytet, f.nazwa, f.zdjecie, f.typ, f.waluta, max(p.kurs), sum(p.kwota), f.bon, f.kredytforma, f.kredytdni, f.powiazana, z.termin
    FROM platnosci p JOIN formy_platnosci f ON f.id = p.forma_id LEFT JOIN formy_platnosci_zewn z ON z.id = f.powiazana
    WHERE p.dokument_id = dokumentid
    GROUP BY f.id, z.id ORDER BY f.priorytet, f.id
$$;

-- zmientypiodbiorcedokumentu(@dokumentId, @typ, [@kategoriaId], @czyUproszczona, @nrPelny OUTPUT,
-- [@dokumentPowiazanyId], [@opis], [@kontrahentId]): type, buyer and description; the document gets
-- the next number of its type in the year, shown as SYMBOL nr/year.
CREATE FUNCTION zmientypiodbiorcedokumentu(dokumentid int DEFAULT NULL, typ int DEFAULT NULL, czyuproszczona int DEFAULT NULL,
    kategoriaid int DEFAULT NULL, dokumentpowiazanyid int DEFAULT NULL, opis text DEFAULT NULL, kontrahentid int DEFAULT NULL, OUT nrpelny text)
LANGUAGE plpgsql AS $$
DECLARE
    nr int;
BEGIN
    SELECT coalesce(max(d.dok_nr), 0) + 1 INTO nr FROM dok__dokumenty d
    WHERE d.dok_typ = zmientypiodbiorcedokumentu.typ AND d.dok_id <> dokumentid AND d.dok_nr IS NOT NULL
      AND year(d.dok_datawyst) = year(LOCALTIMESTAMP);
    nrpelny := CASE typ WHEN 1 THEN 'PA' WHEN 2 THEN 'ZW' WHEN 3 THEN 'FS' WHEN 4 THEN 'KFS' WHEN 5 THEN 'FSD' WHEN 6 THEN 'FSU' END
               || ' ' || nr || '/' || year(LOCALTIMESTAMP);
    UPDATE dok__dokumenty SET dok_typ = typ, dok_kategoriaid = kategoriaid, dok_uproszczony = czyuproszczona <> 0,
           dok_dokumentpowiazanyid = dokumentpowiazanyid, dok_opis = opis, dok_podmiotid = kontrahentid,
           dok_paragondlafakturydetalicznej = CASE WHEN typ = 5 THEN dokumentpowiazanyid END,
           dok_nr = nr, dok_nrpelny = nrpelny
    WHERE dok_id = dokumentid;
END $$;

-- aktualizujkontrahentadokumentu(@dokId, @khId).
CREATE FUNCTION aktualizujkontrahentadokumentu(dokid int DEFAULT NULL, khid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_podmiotid = khid WHERE dok_id = dokid;
$$;

-- zmienstandokumentu(@dokumentId, @stan); zmienstanfiskalnydokumentu(@dokumentId, @stanFiskalny).
CREATE FUNCTION zmienstandokumentu(dokumentid int DEFAULT NULL, stan int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_stan = stan WHERE dok_id = dokumentid;
$$;
CREATE FUNCTION zmienstanfiskalnydokumentu(dokumentid int DEFAULT NULL, stanfiskalny int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_fiskalizacja = stanfiskalny WHERE dok_id = dokumentid;
$$;

-- podsumowaniedokumentu(@dokument, @netto, @brutto, @vat, @opWyd, @opPrzyj, @calkowita): the totals
-- the till worked out; podsumowanievat(@dokument, @symbolVAT, @netto, @brutto, @vat): by VAT rate.
CREATE FUNCTION podsumowaniedokumentu(dokument int DEFAULT NULL, netto numeric DEFAULT NULL, brutto numeric DEFAULT NULL, vat numeric DEFAULT NULL,
    opwyd numeric DEFAULT NULL, opprzyj numeric DEFAULT NULL, calkowita numeric DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_wartoscnetto = netto, dok_wartoscbrutto = brutto, dok_wartoscvat = vat, dok_opakowaniawydane = opwyd,
           dok_opakowaniaprzyjete = opprzyj, dok_wartosccalk = calkowita
    WHERE dok_id = dokument;
$$;
CREATE FUNCTION podsumowanievat(dokument int DEFAULT NULL, symbolvat text DEFAULT NULL, netto numeric DEFAULT NULL, brutto numeric DEFAULT NULL,
    vat numeric DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO dokumenty_vat VALUES (dokument, symbolvat, netto, brutto, vat)
    ON CONFLICT (dokument_id, symbol) DO UPDATE SET netto = excluded.netto, brutto = excluded.brutto, vat = excluded.vat;
$$;

-- zapisdanychzwrotu(@dokument, [@rodzajZwrotu, @imieNazwiskoZwrot,] @datSprzedazyZwrot);
-- zapisidnabywcyparagonu(@dokument, @typNrIdent, @idNabywcy).
CREATE FUNCTION zapisdanychzwrotu(dokument int DEFAULT NULL, datsprzedazyzwrot timestamp DEFAULT NULL, rodzajzwrotu int DEFAULT NULL,
    imienazwiskozwrot text DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_datasprzedazyzwrot = datsprzedazyzwrot, dok_rodzajzwrotu = coalesce(rodzajzwrotu, dok_rodzajzwrotu),
           dok_imienazwiskoklienta = coalesce(imienazwiskozwrot, dok_imienazwiskoklienta)
    WHERE dok_id = dokument;
$$;
CREATE FUNCTION zapisidnabywcyparagonu(dokument int DEFAULT NULL, typnrident int DEFAULT NULL, idnabywcy text DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE dok__dokumenty SET dok_typnridentnabywcy = typnrident, dok_nridentnabywcy = idnabywcy WHERE dok_id = dokument;
$$;

-- anulujdokumentsprzedazy(@dokumentId), anulujodzyskiwaniedokumentu(@dokId): a document still being
-- written is dropped with its lines and payments.
CREATE FUNCTION anulujdokumentsprzedazy(dokumentid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM dok__dokumenty WHERE dok_id = dokumentid AND dok_stan = 0;
$$;
CREATE FUNCTION anulujodzyskiwaniedokumentu(dokid int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT anulujdokumentsprzedazy(dokid);
$$;

-- dokumentyfiltrowane(@typ, @dataOd, @dataDo, @sync, [@kategoria, @statUniewaznienia, @rodzajZwrotu, @czyUproszczone,
-- @czyImienny, @wierszPoczatkowy, @wierszKoncowy]): closed documents of a type issued in the period, of that
-- synchronisation state, category, invalidation status (3: either kind), kind of return, simplified or not,
-- naming the customer's person or not (any when NULL), rows numbered newest first from 1; with the amounts
-- paid by kind of payment. 015 reads the columns by position, the till by name.
CREATE FUNCTION dokumentyfiltrowane(typ int DEFAULT NULL, dataod timestamp DEFAULT NULL, datado timestamp DEFAULT NULL, sync int DEFAULT NULL,
    kategoria int DEFAULT NULL, statuniewaznienia int DEFAULT NULL, rodzajzwrotu int DEFAULT NULL, czyuproszczone boolean DEFAULT NULL,
    czyimienny boolean DEFAULT NULL, wierszpoczatkowy int DEFAULT NULL, wierszkoncowy int DEFAULT NULL)
RETURNS TABLE ("Id" int, "IdZewn" int, "Nr" int, "NumerPelny" text, "PracownikId" int, "PracownikImie" text, "PracownikNazwisko" text,
    "PodmiotId" int, "PodmiotIdZewn" int, "PodmiotNazwa" text, "PodmiotAkronim" text, "PodmiotSymbol" text, "PodmiotNip" text,
    "PodmiotKodKarty" text, "Typ" int, "DataWystawienia" timestamp, "WartoscNetto" numeric, "WartoscBrutto" numeric,
    "WartoscVAT" numeric, "OpakowaniaWydane" numeric, "OpakowaniaPrzyjete" numeric, "WartoscCalk" numeric, "Waluta" text,
    "Stan" int, "SesjaId" int, "SklepId" int, "KasaId" int, "ProgramId" int, "Zsynchronizowany" int, "SyncInfo" text,
    "ParagonDlaFakturyDetalicznej" int, "NumerRoz" text, "Fiskalizacja" int, "PoziomCenyPoleGT" text, "Opis" text,
    "PowiazanyId" int, "PowiazanyIdZewn" int, "PowiazanyNumerPelny" text, "KategoriaId" int, "KategoriaNazwa" text,
    "Uproszczony" boolean, "Imienny" boolean, "StatusUniewaznienia" int, "RodzajZwrotu" int, "ImieNazwiskoKlienta" text,
    "DataSprzedazyPowiazanego" timestamp, "TypNrIdentNabywcy" int, "NrIdentNabywcy" text,
    "KwotaGotowka" numeric, "KwotaKarta" numeric, "KwotaBon" numeric, "KwotaKredyt" numeric, "KwotaRaty" numeric, "KwotaPrzelew" numeric)
LANGUAGE sql AS $$
    SELECT "Id", "IdZewn", "Nr", "NumerPelny", "PracownikId", "PracownikImie", "PracownikNazwisko", "PodmiotId", "PodmiotIdZewn",
           "PodmiotNazwa", "PodmiotAkronim", "PodmiotSymbol", "PodmiotNip", "PodmiotKodKarty", "Typ", "DataWystawienia", "WartoscNetto",
           "WartoscBrutto", "WartoscVAT", "OpakowaniaWydane", "OpakowaniaPrzyjete", "WartoscCalk", "Waluta", "Stan", "SesjaId", "SklepId",
           "KasaId", "ProgramId", "Zsynchronizowany", "SyncInfo", "ParagonDlaFakturyDetalicznej", "NumerRoz", "Fiskalizacja",
           "PoziomCenyPoleGT", "Opis", "PowiazanyId", "PowiazanyIdZewn", "PowiazanyNumerPelny", "KategoriaId", "KategoriaNazwa",
           "Uproszczony", "Imienny", "StatusUniewaznienia", "RodzajZwrotu", "ImieNazwiskoKlienta", "DataSprzedazyPowiazanego",
           "TypNrIdentNabywcy", "NrIdentNabywcy", "KwotaGotowka", "KwotaKarta", "KwotaBon", "KwotaKredyt", "KwotaRaty", "KwotaPrzelew"
    FROM (
        SELECT d.dok_id AS "Id", d.dok_idzewn AS "IdZewn", d.dok_nr AS "Nr", d.dok_nrpelny AS "NumerPelny", u.uzt_id AS "PracownikId",
               u.uzt_imie AS "PracownikImie", u.uzt_nazwisko AS "PracownikNazwisko", k.pdm_id AS "PodmiotId", k.pdm_idzewn AS "PodmiotIdZewn",
               k.pdm_nazwa AS "PodmiotNazwa", k.pdm_akronim AS "PodmiotAkronim", k.pdm_symbol AS "PodmiotSymbol", k.pdm_nip AS "PodmiotNip",
               k.pdm_kodkarty AS "PodmiotKodKarty", d.dok_typ AS "Typ", d.dok_datawyst AS "DataWystawienia", d.dok_wartoscnetto AS "WartoscNetto",
               d.dok_wartoscbrutto AS "WartoscBrutto", d.dok_wartoscvat AS "WartoscVAT", d.dok_opakowaniawydane AS "OpakowaniaWydane",
               d.dok_opakowaniaprzyjete AS "OpakowaniaPrzyjete", d.dok_wartosccalk AS "WartoscCalk", d.dok_waluta AS "Waluta",
               d.dok_stan AS "Stan", d.dok_sesjaid AS "SesjaId", d.dok_sklepid AS "SklepId", d.dok_kasaid AS "KasaId",
               d.dok_programid AS "ProgramId", d.dok_zsynchronizowany AS "Zsynchronizowany", d.dok_syncinfo AS "SyncInfo",
               d.dok_paragondlafakturydetalicznej AS "ParagonDlaFakturyDetalicznej", d.dok_nrroz AS "NumerRoz",
               d.dok_fiskalizacja AS "Fiskalizacja", d.dok_poziomcenypolegt AS "PoziomCenyPoleGT", d.dok_opis AS "Opis",
               w.dok_id AS "PowiazanyId", w.dok_idzewn AS "PowiazanyIdZewn", w.dok_nrpelny AS "PowiazanyNumerPelny",
               c.id AS "KategoriaId", c.nazwa AS "KategoriaNazwa", d.dok_uproszczony AS "Uproszczony",
               coalesce(d.dok_imienazwiskoklienta, '') <> '' AS "Imienny", d.dok_statusuniewaznienia AS "StatusUniewaznienia",
               coalesce(d.dok_rodzajzwrotu, 0) AS "RodzajZwrotu", coalesce(d.dok_imienazwiskoklienta, '') AS "ImieNazwiskoKlienta",
               coalesce(d.dok_datasprzedazyzwrot, w.dok_datawyst) AS "DataSprzedazyPowiazanego",
               d.dok_typnridentnabywcy AS "TypNrIdentNabywcy", d.dok_nridentnabywcy AS "NrIdentNabywcy",
               sum(p.kwota) FILTER (WHERE f.typ = 0) AS "KwotaGotowka", sum(p.kwota) FILTER (WHERE f.typ = 1) AS "KwotaKarta",
               sum(p.kwota) FILTER (WHERE f.typ = 2) AS "KwotaBon", sum(p.kwota) FILTER (WHERE f.typ = 3) AS "KwotaKredyt",
               sum(p.kwota) FILTER (WHERE f.typ = 4) AS "KwotaRaty", sum(p.kwota) FILTER (WHERE f.typ = 5) AS "KwotaPrzelew",
               row_number() OVER (ORDER BY d.dok_datawyst DESC, d.dok_id DESC) AS wiersz
        FROM dok__dokumenty d
        JOIN pdm_uzytkownicy u ON u.uzt_id = d.dok_pracownikid
        LEFT JOIN pdm__podmioty k ON k.pdm_id = d.dok_podmiotid
        LEFT JOIN dok__dokumenty w ON w.dok_id = d.dok_dokumentpowiazanyid
        LEFT JOIN kategorie_dokumentow c ON c.id = d.dok_kategoriaid
        LEFT JOIN platnosci p ON p.dokument_id = d.dok_id
        LEFT JOIN formy_platnosci f ON f.id = p.forma_id
        WHERE d.dok_stan <> 0 AND (dokumentyfiltrowane.typ IS NULL OR d.dok_typ = dokumentyfiltrowane.typ)
          AND (dataod IS NULL OR d.dok_datawyst >= dataod) AND (datado IS NULL OR d.dok_datawyst <= datado)
          AND (dokumentyfiltrowane.sync IS NULL OR d.dok_zsynchronizowany = dokumentyfiltrowane.sync)
          AND (kategoria IS NULL OR d.dok_kategoriaid = kategoria)
          AND (statuniewaznienia IS NULL OR CASE WHEN statuniewaznienia = 3 THEN d.dok_statusuniewaznienia IN (1, 2)
                                                 ELSE d.dok_statusuniewaznienia = statuniewaznienia END)
          AND (dokumentyfiltrowane.rodzajzwrotu IS NULL OR d.dok_rodzajzwrotu = dokumentyfiltrowane.rodzajzwrotu)
          AND (czyuproszczone IS NULL OR d.dok_uproszczony = czyuproszczone)
          AND (czyimienny IS NULL OR (coalesce(d.dok_imienazwiskoklienta, '') <> '') = czyimienny)
        GROUP BY d.dok_id, u.uzt_id, k.pdm_id, w.dok_id, c.id
    ) x
    WHERE (wierszpoczatkowy IS NULL OR wiersz >= wierszpoczatkowy) AND (wierszkoncowy IS NULL OR wiersz <= wierszkoncowy)
    ORDER BY "DataWystawienia", "Id"
$$;

-- Goods of a category, of a filter; searches.
CREATE FUNCTION pobierztowaryzkategorii(kategoriaid int DEFAULT NULL) RETURNS TABLE (id int) LANGUAGE sql AS $$
    SELECT towar_id FROM kategorie_towary WHERE kategoria_id = kategoriaid ORDER BY towar_id
$$;
CREATE FUNCTION pobierztowaryzfiltra(filtrid int DEFAULT NULL) RETURNS TABLE (id int) LANGUAGE sql AS $$
    SELECT t.twr_id FROM twr__towary t JOIN filtry_towarow f ON t.twr_nazwa ILIKE f.wzorzec WHERE f.filtrid = pobierztowaryzfiltra.filtrid ORDER BY t.twr_id
$$;
CREATE FUNCTION szukajtowarow(search text DEFAULT NULL) RETURNS TABLE (id int) LANGUAGE sql AS $$
    SELECT t.twr_id FROM twr__towary t
    WHERE t.twr_nazwa ILIKE '%' || search || '%' OR t.twr_symbol ILIKE '%' || search || '%' OR t.twr_kod = search
       OR EXISTS (SELECT 1 FROM kody_kreskowe k WHERE k.towar_id = t.twr_id AND k.kod = search)
    ORDER BY t.twr_nazwa
$$;
CREATE FUNCTION szukajpodmiotow(search text DEFAULT NULL) RETURNS TABLE (id int) LANGUAGE sql AS $$
    SELECT p.pdm_id FROM pdm__podmioty p
    WHERE p.pdm_nazwa ILIKE '%' || search || '%' OR p.pdm_akronim ILIKE '%' || search || '%' OR p.pdm_nip = search OR p.pdm_kodkarty = search
    ORDER BY p.pdm_nazwa
$$;

-- zdjecietowaru(@idtowaru): the picture of the goods.
CREATE FUNCTION zdjecietowaru(idtowaru int DEFAULT NULL) RETURNS TABLE (zdjecie bytea) LANGUAGE sql AS $$
    SELECT twr_zdjecie FROM twr__towary WHERE twr_id = idtowaru
$$;

-- Workstations: wstawstanowisko(@nazwa, @nazwaSieciowa, @stanowiskoPOS, @id OUTPUT), copying the
-- settings and default printouts of the pattern workstation if there is one; nazwazalogowanegostanowiska(@sesjaId).
CREATE FUNCTION wstawstanowisko(nazwa text, nazwasieciowa text, stanowiskopos boolean, OUT id int) LANGUAGE plpgsql AS $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pdm_stanowiska w WHERE w.pos_wzorzec) THEN
        INSERT INTO pdm_stanowiska (pos_nazwa, pos_nazwasieciowa, pos_stanowiskopos) VALUES (nazwa, nazwasieciowa, stanowiskopos)
        RETURNING pos_id INTO id;
        RETURN;
    END IF;
    INSERT INTO pdm_stanowiska SELECT (jsonb_populate_record(null::pdm_stanowiska,
        coalesce((SELECT to_jsonb(w) FROM pdm_stanowiska w WHERE w.pos_wzorzec LIMIT 1), '{}'::jsonb)
        || jsonb_build_object('pos_id', nextval('pdm_stanowiska_pos_id_seq'), 'pos_nazwa', nazwa, 'pos_nazwasieciowa', nazwasieciowa,
                              'pos_stanowiskopos', stanowiskopos, 'pos_wzorzec', false))).*
    RETURNING pos_id INTO id;
    PERFORM wydrukiwzorca(id);
END $$;
CREATE FUNCTION nazwazalogowanegostanowiska(sesjaid int DEFAULT NULL) RETURNS TABLE (nazwa text) LANGUAGE sql AS $$
    SELECT coalesce(p.pos_nazwa, s.stanowisko) FROM sesje s LEFT JOIN pdm_stanowiska p ON p.pos_id::text = s.stanowisko WHERE s.id = sesjaid
$$;

-- sp_stanTowaru(@towarId, @stan OUTPUT): the good's stock.
CREATE FUNCTION sp_stantowaru(towarid int DEFAULT NULL, OUT stan numeric(18, 3)) LANGUAGE sql AS $$
    SELECT twr_stan FROM twr__towary WHERE twr_id = towarid
$$;

-- otwarcieszuflady(@sesja): the drawer was opened.
CREATE FUNCTION otwarcieszuflady(sesja int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    INSERT INTO otwarcia_szuflady (sesja_id) VALUES (sesja);
$$;

-- drukarkafiskalnastanowiska(@posid), czytnikirslista(@posid): the workstation's devices.
CREATE FUNCTION drukarkafiskalnastanowiska(posid int)
RETURNS TABLE (iddrukarki int, adresserwisu text, nazwakonfiguracjifiskalnej text, "Protokol" text, nazwaurzadzenia text,
    "NumerSystemowy" boolean, "TypLinii1" int, "Linia1" text, "TypLinii2" int, "Linia2" text, "DrukujRabaty" boolean,
    "StawkaOplatyRecyklingowej" text) LANGUAGE sql AS $$
    SELECT d.iddrukarki, d.adresserwisu, d.nazwakonfiguracjifiskalnej, d.protokol, d.nazwaurzadzenia, d.numersystemowy, d.typlinii1,
           d.linia1, d.typlinii2, d.linia2, d.drukujrabaty, d.stawkaoplatyrecyklingowej
    FROM drukarki_fiskalne d WHERE d.stanowisko_id = posid
$$;

-- Is the till's copy current: czyaktualnycennik(@glowny, @dataPobrania, @odp OUTPUT),
-- czyaktualnekursy(@data, @odp OUTPUT), 1 when nothing changed since; czyparagonpowiazanyzfdetaliczna(@paragonId,
-- @odp OUTPUT), 1 when a retail invoice was made for the receipt.
CREATE FUNCTION czyaktualnycennik(glowny int DEFAULT NULL, datapobrania timestamp DEFAULT NULL, OUT odp int) LANGUAGE sql AS $$
    SELECT CASE WHEN (SELECT prm_cennikglowny FROM fst_parametry WHERE prm_id = 1) IS DISTINCT FROM glowny THEN 0
                WHEN EXISTS (SELECT 1 FROM ceny c WHERE c.cennik_id = glowny AND c.zmieniony > datapobrania) THEN 0 ELSE 1 END
$$;
CREATE FUNCTION czyaktualnekursy(data timestamp DEFAULT NULL, OUT odp int) LANGUAGE sql AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM formy_platnosci f WHERE f.zmieniony > data) THEN 0 ELSE 1 END
$$;
CREATE FUNCTION czyparagonpowiazanyzfdetaliczna(paragonid int DEFAULT NULL, OUT odp int) LANGUAGE sql AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM dok__dokumenty d WHERE d.dok_paragondlafakturydetalicznej = paragonid) THEN 1 ELSE 0 END
$$;

-- ustawpolaczenie(@sesja): the connection that works for the session, as aktualizujspidpos.
CREATE FUNCTION ustawpolaczenie(sesja int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    SELECT aktualizujspidpos(sesja);
$$;

-- zwrocnazwyzid(@typobiektu, @typZestawu, @idy): the names of the customer groups whose ids are listed.
CREATE FUNCTION zwrocnazwyzid(typobiektu int DEFAULT NULL, typzestawu int DEFAULT NULL, idy text DEFAULT NULL) RETURNS TABLE ("Id" int, "Nazwa" text) LANGUAGE sql AS $$
    SELECT g.id, g.nazwa FROM grupy_podmiotow g WHERE g.id::text = ANY (string_to_array(replace(idy, ' ', ''), ',')) ORDER BY g.id
$$;

-- zwroccenyprogramu(@programId): the programme's prices.
CREATE FUNCTION zwroccenyprogramu(programid int DEFAULT NULL) RETURNS TABLE (towarid int, cenabruttopr numeric, rabat numeric) LANGUAGE sql AS $$
    SELECT towar_id, cenabruttopr, rabat FROM ceny_programow WHERE program_id = programid ORDER BY towar_id
$$;

-- Customers: wstawpodmiot(..., @id OUTPUT) adds one with its address; zmienpodmiot and poprawpodmiot(@idPdm, ...) change one.
-- SqlClient does not send a parameter whose value is null (an unset NIP, province...), so those default to NULL.
CREATE FUNCTION wstawpodmiot(nazwa text DEFAULT NULL, akronim text DEFAULT NULL, nip text DEFAULT NULL, ulica text DEFAULT NULL,
    nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, kod text DEFAULT NULL, miejscowosc text DEFAULT NULL, wojewodztwo int DEFAULT NULL,
    kodkarty text DEFAULT NULL, program int DEFAULT NULL, detaliczny boolean DEFAULT NULL, pesel text DEFAULT NULL, telefon text DEFAULT NULL,
    www text DEFAULT NULL, email text DEFAULT NULL, kredytkupiecki boolean DEFAULT NULL, czyuproszczony boolean DEFAULT NULL,
    symbol text DEFAULT NULL, OUT id int) LANGUAGE sql AS $$
    WITH a AS (INSERT INTO adr__adresy (adr_ulica, adr_nrdomu, adr_nrlokalu, adr_kod, adr_miejscowosc, adr_wojewodztwoid, adr_telefon)
               VALUES (ulica, nrdomu, nrlokalu, kod, miejscowosc, wojewodztwo, telefon) RETURNING adr_id)
    INSERT INTO pdm__podmioty (pdm_nazwa, pdm_akronim, pdm_symbol, pdm_nip, pdm_kodkarty, pdm_program, pdm_detaliczny, pdm_pesel, pdm_www,
        pdm_email, pdm_kredytkupiecki, pdm_uproszczony, pdm_adresid)
    SELECT nazwa, akronim, symbol, nip, kodkarty, program, coalesce(detaliczny, false), pesel, www, email, coalesce(kredytkupiecki, false),
        coalesce(czyuproszczony, false), a.adr_id FROM a
    RETURNING pdm_id
$$;
CREATE FUNCTION zmienpodmiot(idpdm int DEFAULT NULL, nazwa text DEFAULT NULL, akronim text DEFAULT NULL, nip text DEFAULT NULL,
    ulica text DEFAULT NULL, nrdomu text DEFAULT NULL, nrlokalu text DEFAULT NULL, kod text DEFAULT NULL, miejscowosc text DEFAULT NULL,
    wojewodztwo int DEFAULT NULL, program int DEFAULT NULL, detaliczny boolean DEFAULT NULL, pesel text DEFAULT NULL, telefon text DEFAULT NULL,
    kodkarty text DEFAULT NULL, czyuproszczony boolean DEFAULT NULL, www text DEFAULT NULL, email text DEFAULT NULL, symbol text DEFAULT NULL,
    kredytkupiecki boolean DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    UPDATE pdm__podmioty SET pdm_nazwa = nazwa, pdm_akronim = akronim, pdm_symbol = coalesce(symbol, pdm_symbol), pdm_nip = nip,
           pdm_kodkarty = kodkarty, pdm_program = program, pdm_detaliczny = coalesce(detaliczny, false), pdm_pesel = pesel, pdm_www = www,
           pdm_email = email, pdm_uproszczony = coalesce(czyuproszczony, false), pdm_kredytkupiecki = coalesce(kredytkupiecki, pdm_kredytkupiecki)
    WHERE pdm_id = idpdm;
    UPDATE adr__adresy SET adr_ulica = ulica, adr_nrdomu = nrdomu, adr_nrlokalu = nrlokalu, adr_kod = kod, adr_miejscowosc = miejscowosc,
           adr_wojewodztwoid = wojewodztwo, adr_telefon = telefon
    WHERE adr_id = (SELECT pdm_adresid FROM pdm__podmioty WHERE pdm_id = idpdm);
$$;

-- Schedules: dodajharmonogram(..., @id OUTPUT), poprawharmonogram(@id, ...), usunharmonogram(@id).
CREATE FUNCTION dodajharmonogram(nazwa text DEFAULT NULL, aktywne boolean DEFAULT true, cykliczny boolean DEFAULT false,
    razdziennie boolean DEFAULT false, godzina timestamp DEFAULT NULL, godzinado timestamp DEFAULT NULL, interwal timestamp DEFAULT NULL,
    dnitygodnia int DEFAULT 127, datapoczatek timestamp DEFAULT NULL, ostatniocykldata timestamp DEFAULT NULL, ostatniodata timestamp DEFAULT NULL,
    paragony boolean DEFAULT false, faktury boolean DEFAULT false, fakturydetaliczne boolean DEFAULT false, fakturyuproszczone boolean DEFAULT false,
    eksportzwrotow boolean DEFAULT false, stanymagazynowe boolean DEFAULT false, kontrahenci boolean DEFAULT false, towary boolean DEFAULT false,
    slowniki boolean DEFAULT false, cenniki boolean DEFAULT false, uzytkownicy boolean DEFAULT false, przyjecia boolean DEFAULT false,
    waluty boolean DEFAULT false, zwroty boolean DEFAULT false, stanymagazynowezewn boolean DEFAULT false, inwentaryzacja boolean DEFAULT false,
    przesort boolean DEFAULT false, danepodmiotu boolean DEFAULT false, dokumentykasowe boolean DEFAULT false, zlecajacy int DEFAULT NULL,
    zlecajacyhaslo text DEFAULT NULL, stanytowarow boolean DEFAULT false, OUT id int) LANGUAGE sql AS $$
    INSERT INTO harmonogramy (nazwa, aktywne, cykliczny, razdziennie, godzina, godzinado, interwal, dnitygodnia, datapoczatek, ostatniocykl,
        ostatnio, paragony, faktury, fakturydetaliczne, fakturyuproszczone, eksportzwrotow, stanymagazynowe, kontrahenci, towary, slowniki,
        cenniki, uzytkownicy, przyjecia, waluty, zwroty, stanymagazynowezewnetrzne, inwentaryzacja, przesort, danepodmiotu,
        dokumentykasowe, zlecajacy_id, zlecajacyhaslo, stantowarow)
    VALUES (nazwa, coalesce(aktywne, true), coalesce(cykliczny, false), coalesce(razdziennie, false),
        coalesce(godzina, LOCALTIMESTAMP), coalesce(godzinado, LOCALTIMESTAMP), coalesce(interwal, LOCALTIMESTAMP), coalesce(dnitygodnia, 127),
        coalesce(datapoczatek, LOCALTIMESTAMP), ostatniocykldata, ostatniodata, coalesce(paragony, false), coalesce(faktury, false),
        coalesce(fakturydetaliczne, false), coalesce(fakturyuproszczone, false), coalesce(eksportzwrotow, false),
        coalesce(stanymagazynowe, false), coalesce(kontrahenci, false), coalesce(towary, false), coalesce(slowniki, false),
        coalesce(cenniki, false), coalesce(uzytkownicy, false), coalesce(przyjecia, false), coalesce(waluty, false),
        coalesce(zwroty, false), coalesce(stanymagazynowezewn, false), coalesce(inwentaryzacja, false), coalesce(przesort, false),
        coalesce(danepodmiotu, false), coalesce(dokumentykasowe, false), zlecajacy, zlecajacyhaslo, coalesce(stanytowarow, false))
    RETURNING id
$$;
CREATE FUNCTION poprawharmonogram(id int DEFAULT NULL, nazwa text DEFAULT NULL, aktywne boolean DEFAULT true, cykliczny boolean DEFAULT false,
    statusostatnio int DEFAULT NULL, razdziennie boolean DEFAULT false, godzina timestamp DEFAULT NULL, godzinado timestamp DEFAULT NULL,
    interwal timestamp DEFAULT NULL, dnitygodnia int DEFAULT 127, datapoczatek timestamp DEFAULT NULL, ostatniocykldata timestamp DEFAULT NULL,
    ostatniodata timestamp DEFAULT NULL, paragony boolean DEFAULT false, faktury boolean DEFAULT false, fakturydetaliczne boolean DEFAULT false,
    fakturyuproszczone boolean DEFAULT false, eksportzwrotow boolean DEFAULT false, stanymagazynowe boolean DEFAULT false,
    kontrahenci boolean DEFAULT false, towary boolean DEFAULT false, slowniki boolean DEFAULT false, cenniki boolean DEFAULT false,
    uzytkownicy boolean DEFAULT false, przyjecia boolean DEFAULT false, waluty boolean DEFAULT false, zwroty boolean DEFAULT false,
    stanymagazynowezewn boolean DEFAULT false, inwentaryzacja boolean DEFAULT false, przesort boolean DEFAULT false,
    danepodmiotu boolean DEFAULT false, dokumentykasowe boolean DEFAULT false, zlecajacy int DEFAULT NULL, zlecajacyhaslo text DEFAULT NULL,
    stanytowarow boolean DEFAULT false) RETURNS void LANGUAGE sql AS $$
    UPDATE harmonogramy h SET nazwa = poprawharmonogram.nazwa, aktywne = coalesce(poprawharmonogram.aktywne, true),
        cykliczny = coalesce(poprawharmonogram.cykliczny, false), statusostatnio = poprawharmonogram.statusostatnio,
        razdziennie = coalesce(poprawharmonogram.razdziennie, false), godzina = coalesce(poprawharmonogram.godzina, h.godzina),
        godzinado = coalesce(poprawharmonogram.godzinado, h.godzinado), interwal = coalesce(poprawharmonogram.interwal, h.interwal),
        dnitygodnia = coalesce(poprawharmonogram.dnitygodnia, 127), datapoczatek = coalesce(poprawharmonogram.datapoczatek, h.datapoczatek),
        ostatniocykl = ostatniocykldata, ostatnio = coalesce(ostatniodata, h.ostatnio),
        paragony = coalesce(poprawharmonogram.paragony, false), faktury = coalesce(poprawharmonogram.faktury, false),
        fakturydetaliczne = coalesce(poprawharmonogram.fakturydetaliczne, false),
        fakturyuproszczone = coalesce(poprawharmonogram.fakturyuproszczone, false),
        eksportzwrotow = coalesce(poprawharmonogram.eksportzwrotow, false), stanymagazynowe = coalesce(poprawharmonogram.stanymagazynowe, false),
        kontrahenci = coalesce(poprawharmonogram.kontrahenci, false), towary = coalesce(poprawharmonogram.towary, false),
        slowniki = coalesce(poprawharmonogram.slowniki, false), cenniki = coalesce(poprawharmonogram.cenniki, false),
        uzytkownicy = coalesce(poprawharmonogram.uzytkownicy, false), przyjecia = coalesce(poprawharmonogram.przyjecia, false),
        waluty = coalesce(poprawharmonogram.waluty, false), zwroty = coalesce(poprawharmonogram.zwroty, false),
        stanymagazynowezewnetrzne = coalesce(stanymagazynowezewn, false), inwentaryzacja = coalesce(poprawharmonogram.inwentaryzacja, false),
        przesort = coalesce(poprawharmonogram.przesort, false), danepodmiotu = coalesce(poprawharmonogram.danepodmiotu, false),
        dokumentykasowe = coalesce(poprawharmonogram.dokumentykasowe, false), zlecajacy_id = zlecajacy,
        zlecajacyhaslo = poprawharmonogram.zlecajacyhaslo, stantowarow = coalesce(stanytowarow, false)
    WHERE h.id = poprawharmonogram.id;
$$;
CREATE FUNCTION usunharmonogram(id int DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
    DELETE FROM harmonogramy h WHERE h.id = usunharmonogram.id;
$$;

-- The named queries of the till (and the management logic), and of the synchroniser.
INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'uprawnienia', 'SELECT id, nazwa, opis, tytul FROM uprawnienia ORDER BY id', 1),
('Forest', 'zwrocuprawnienia',
 'SELECT p.nazwa AS uprawnienie, p.opis, p.tytul FROM pdm_Uzytkownicy u JOIN role_uprawnienia r ON r.rola_id = u.uzt_RolaId JOIN uprawnienia p ON p.id = r.uprawnienie_id WHERE u.uzt_Login = @nazwaUzytkownika ORDER BY p.id', 1),
('Forest', 'listauzytkownikow',
 'SELECT u.uzt_Id AS id, u.uzt_Login AS login, u.uzt_Imie AS imie, u.uzt_Nazwisko AS nazwisko, u.uzt_Haslo AS haslo, u.uzt_Pin AS pin, u.uzt_Kod AS kod, u.uzt_Zdjecie AS zdjecie, u.uzt_NazwaSieciowa AS nazwasieciowa, u.uzt_SesjaLogBilans AS sesjalogbilans, u.uzt_SesjaWylogBilans AS sesjawylogbilans, u.uzt_DokumentyMaks AS dokumentymaks, r.id AS rolaid, r.nazwa AS rolanazwa, u.uzt_RabatMax AS rabatmax, u.uzt_CenaMax AS cenamax, u.uzt_DokDomyslny AS dokumentdomyslny, u.uzt_DomyslnyDokUproszczony AS DomyslnyUproszczony, k.ks_Id AS IdKasy, k.ks_Nazwa AS NazwaKasy, k.ks_Symbol AS SymbolKasy FROM pdm_Uzytkownicy u JOIN role r ON r.id = u.uzt_RolaId LEFT JOIN pdm_Kasy k ON k.ks_Id = u.uzt_KasaId ORDER BY u.uzt_Id', 1),
('Forest', 'naprawdokumenty',
 'DELETE FROM dok__Dokumenty d WHERE d.dok_Stan = 0 AND NOT EXISTS (SELECT 1 FROM dok_Pozycje p WHERE p.poz_DokumentId = d.dok_Id)', 1),
('Forest', 'parametrysprzedazy', 'SELECT * FROM v_ParametrySprzedazy', 1),
('Forest', 'zwrocdanesklepu', 'SELECT * FROM v_DaneSklepu ORDER BY "SklepId" LIMIT 1', 1),
('Forest', 'zwrocdanestanowiska', 'SELECT * FROM v_StanowiskaSklep WHERE SieciowaPOS = @nazwaSieciowa AND StanowiskoPOS ORDER BY id', 1),
('Forest', 'danewojewodztw', 'SELECT woj_Id AS Id, woj_Nazwa AS Nazwa FROM sl_Wojewodztwa ORDER BY woj_Id', 1),
('Forest', 'magazynglowny', 'SELECT mag_Id AS Id, mag_Symbol AS Symbol, mag_Nazwa AS Nazwa, mag_Opis AS Opis, mag_Glowny AS Glowny FROM mag__Magazyny WHERE mag_Glowny', 1),
('Forest', 'danemagazynow',
 'SELECT m.mag_Id AS Id, m.mag_Symbol AS Symbol, m.mag_Nazwa AS Nazwa, m.mag_Opis AS Opis, m.mag_Glowny AS Glowny, m.mag_sync_Data AS Data, a.adr_Ulica AS Ulica, a.adr_NrDomu AS NrDomu, a.adr_NrLokalu AS NrLokalu, a.adr_Miejscowosc AS Miejscowosc, a.adr_Kod AS Kod FROM mag__Magazyny m LEFT JOIN adr__Adresy a ON a.adr_Id = m.mag_adr_Id ORDER BY m.mag_Id', 1),
('Forest', 'zwrocgrupytowarow', 'SELECT id, nazwa, priorytet, zdjecie FROM grupy_towarow ORDER BY priorytet, id', 1),
('Forest', 'zwrocformyplatnosci', 'SELECT * FROM formy_platnosci ORDER BY priorytet', 1),
('Forest', 'zwrocnominaly', 'SELECT forma_id AS formaid, mnoznik FROM nominaly ORDER BY forma_id, mnoznik', 1),
('Forest', 'zwroctowary',
 'SELECT t.twr_Id AS id, t.twr_Nazwa AS nazwa, t.twr_PLU AS plu, t.twr_PKWiU AS pkwiu, t.twr_DoWazenia AS dowazenia, t.twr_CenaOtwarta AS cenaotwarta, t.twr_NazwaFiskalna AS nazwafiskalna, t.twr_PoziomKwant AS poziomkwant, t.twr_OpakowanieId AS opakowanie, t.twr_Kod AS kod, 0 AS rabat, c.netto AS cenanettopr, c.brutto AS cenabruttopr, c.brutto AS cenabrutto, t.twr_Typ AS typ, v.symbol AS symbolvat, v.nazwa AS vatnazwa, v.stawka / 100 AS vat, t.twr_Jednostka AS jednostka, g.nazwa AS grupa, t.twr_GrupaId AS grupaid, t.twr_Opis AS opis, t.twr_Symbol AS symbol, t.twr_Stan AS stan, t.twr_Zdjecie AS zdjecie FROM twr__Towary t JOIN stawki_vat v ON v.id = t.twr_VatId LEFT JOIN grupy_towarow g ON g.id = t.twr_GrupaId LEFT JOIN ceny c ON c.towar_id = t.twr_Id AND c.cennik_id = (SELECT prm_CennikGlowny FROM fst_Parametry WHERE prm_Id = 1) ORDER BY t.twr_Id', 1),
('Forest', 'dodatkowekodykreskowe', 'SELECT towar_id AS towarid, kod FROM kody_kreskowe ORDER BY towar_id, kod', 1),
('Forest', 'harmonogramy', 'SELECT h.id AS Id, h.nazwa AS Nazwa, h.aktywne AS Aktywne, h.cykliczny AS Cykliczny, h.statusostatnio AS StatusOstatnio, h.ostatnio AS Ostatnio, h.razdziennie AS RazDziennie, h.godzina AS Godzina, h.godzinado AS GodzinaDo, h.interwal AS Interwal, h.dnitygodnia AS DniTygodnia, h.datapoczatek AS DataPoczatek, h.ostatniocykl AS OstatnioCykl, h.paragony AS Paragony, h.faktury AS Faktury, h.fakturydetaliczne AS FakturyDetaliczne, h.fakturyuproszczone AS FakturyUproszczone, h.eksportzwrotow AS EksportZwrotow, h.stanymagazynowe AS StanyMagazynowe, h.kontrahenci AS Kontrahenci, h.towary AS Towary, h.slowniki AS Slowniki, h.cenniki AS Cenniki, h.uzytkownicy AS Uzytkownicy, h.przyjecia AS Przyjecia, h.zwroty AS Zwroty, h.stanymagazynowezewnetrzne AS StanyMagazynoweZewnetrzne, h.inwentaryzacja AS Inwentaryzacja, h.przesort AS Przesort, h.danepodmiotu AS DanePodmiotu, h.dokumentykasowe AS DokumentyKasowe, h.stantowarow AS StanTowarow, h.zlecajacyhaslo AS ZlecajacyHaslo, u.uzt_Id AS ZlecajacyId, u.uzt_IdZewn AS ZlecajacyIdZewn, u.uzt_Imie AS ZlecajacyImie, u.uzt_Nazwisko AS ZlecajacyNazwisko, u.uzt_Login AS ZlecajacyLogin FROM harmonogramy h LEFT JOIN pdm_Uzytkownicy u ON u.uzt_Id = h.zlecajacy_id ORDER BY h.id', 1),
('Forest', 'dodajharmonogram', 'dodajharmonogram', 2),
('Forest', 'poprawharmonogram', 'poprawharmonogram', 2),
('Forest', 'usunharmonogram', 'usunharmonogram', 2),
('SynchroForest', 'harmonogramy', 'SELECT h.id AS Id, h.nazwa AS Nazwa, h.aktywne AS Aktywne, h.cykliczny AS Cykliczny, h.statusostatnio AS StatusOstatnio, h.ostatnio AS Ostatnio, h.razdziennie AS RazDziennie, h.godzina AS Godzina, h.godzinado AS GodzinaDo, h.interwal AS Interwal, h.dnitygodnia AS DniTygodnia, h.datapoczatek AS DataPoczatek, h.ostatniocykl AS OstatnioCykl, h.paragony AS Paragony, h.faktury AS Faktury, h.fakturydetaliczne AS FakturyDetaliczne, h.fakturyuproszczone AS FakturyUproszczone, h.eksportzwrotow AS EksportZwrotow, h.stanymagazynowe AS StanyMagazynowe, h.kontrahenci AS Kontrahenci, h.towary AS Towary, h.slowniki AS Slowniki, h.cenniki AS Cenniki, h.uzytkownicy AS Uzytkownicy, h.przyjecia AS Przyjecia, h.zwroty AS Zwroty, h.stanymagazynowezewnetrzne AS StanyMagazynoweZewnetrzne, h.inwentaryzacja AS Inwentaryzacja, h.przesort AS Przesort, h.danepodmiotu AS DanePodmiotu, h.dokumentykasowe AS DokumentyKasowe, h.stantowarow AS StanTowarow, h.zlecajacyhaslo AS ZlecajacyHaslo, u.uzt_Id AS ZlecajacyId, u.uzt_IdZewn AS ZlecajacyIdZewn, u.uzt_Imie AS ZlecajacyImie, u.uzt_Nazwisko AS ZlecajacyNazwisko, u.uzt_Login AS ZlecajacyLogin FROM harmonogramy h LEFT JOIN pdm_Uzytkownicy u ON u.uzt_Id = h.zlecajacy_id ORDER BY h.id', 1),
('SynchroForest', 'dodajharmonogram', 'dodajharmonogram', 2),
('SynchroForest', 'poprawharmonogram', 'poprawharmonogram', 2),
('SynchroForest', 'usunharmonogram', 'usunharmonogram', 2),
('Forest', 'zwrocnoweid', 'zwrocnoweid', 2),
('Forest', 'czyaktualnycennik', 'czyaktualnycennik', 2),
('Forest', 'czyaktualnekursy', 'czyaktualnekursy', 2),
('Forest', 'czyparagonpowiazanyzfdetaliczna', 'czyparagonpowiazanyzfdetaliczna', 2),
('Forest', 'ustawpolaczenie', 'ustawpolaczenie', 2),
('Forest', 'parametrygt',
 'SELECT autentykacjasql AS autentykacjaSQL, podmiot AS Podmiot, haslo AS Haslo, serwer AS Serwer, uzytkownik AS Uzytkownik, nazwasyszewn AS NazwaSysZewn FROM parametry_gt WHERE id = 1', 1),
-- The synchroniser's definition, as 015 reads it whole; the till reads PodmiotParam and TypZestawuPodmiotu.
('Forest', 'ustawieniasynchronizacji',
 'SELECT s.promocje AS Promocje, s.wylacznoscmagazynu AS WylacznoscMagazynu, s.automatycznedokumenty AS AutomatyczneDokumenty, c.nazwa AS CennikNazwa, s.cennik AS Cennik, c.waluta AS Waluta, s.typzestawutowaru AS TypZestawuTowaru, s.towarzestaw AS TowarZestaw, s.towarzdjecia AS TowarZdjecia, s.towarparam AS TowarParam, s.typzestawupodmiotu AS TypZestawuPodmiotu, s.podmiotzestaw AS PodmiotZestaw, s.podmiotparam AS PodmiotParam, s.przyjeciapza AS PrzyjeciaPZa, s.przyjeciawza AS PrzyjeciaWZa, s.pwrwwzawystawionepo AS PWRWWZaWystawionePo, s.przyjeciapzv AS PrzyjeciaPZv, s.przyjeciapz AS PrzyjeciaPZ, s.importkpz AS ImportKPZ, s.przyjeciapw AS PrzyjeciaPW, s.przyjeciarw AS PrzyjeciaRW, s.przyjeciamm AS PrzyjeciaMM, s.przyjeciacena AS PrzyjecieCenaId, cp.nazwa AS PrzyjecieCenaNazwa, s.inwentaryzacjacena AS InwentCenaId, ci.nazwa AS InwentCenaNazwa, s.grupujparagony AS GrupujParagony, s.grupowanieopcje AS GrupowanieOpcje, s.fakturydetaliczne AS FakturyDetaliczne, s.kredytkupieckitermin AS KredytKupieckiTermin, s.kredytkupiecki AS KredytKupiecki, fk.termin AS KredytKupieckiPowiazanaTermin, s.kredytkupieckidni AS KredytKupieckiDni, s.platkartacentrumaut AS PlatKartaCentrumAutId, s.bon AS Bon, s.platboncentrumaut AS PlatBonCentrumAutId, s.pwcena AS PWCenaId, cw.nazwa AS PWCenaNazwa, m.mag_Id AS MagazynId, m.mag_Nazwa AS MagazynNazwa, m.mag_Symbol AS MagazynSymbol, s.usuwanieraportow AS UsuwanieRaportow, s.eksportrozliczen AS EksportRozliczen, s.eksportkpkwwystpo AS EksportKPKWWystPo FROM ustawienia_synchronizacji s LEFT JOIN cenniki c ON c.nazwagt = s.cennik LEFT JOIN ceny_zakupu cp ON cp.id = s.przyjeciacena LEFT JOIN ceny_zakupu ci ON ci.id = s.inwentaryzacjacena LEFT JOIN ceny_zakupu cw ON cw.id = s.pwcena LEFT JOIN formy_platnosci_zewn fk ON fk.id = s.kredytkupiecki LEFT JOIN mag__Magazyny m ON m.mag_Id = s.magazyn WHERE s.id = 1', 1),
('Forest', 'grupypodmiot', 'SELECT id AS Id, nazwa AS Nazwa FROM grupy_podmiotow ORDER BY id', 1),
('Forest', 'zwrocnazwyzid', 'zwrocnazwyzid', 2),
('Forest', 'zwroccenyprogramu', 'zwroccenyprogramu', 2),
('Forest', 'pobierzstanytowaru',
 'SELECT a.adr_Ulica, a.adr_NrDomu, a.adr_NrLokalu, a.adr_Miejscowosc, a.adr_Kod, m.mag_Nazwa, m.mag_Symbol, s.stan AS twr_StanMagazynowyZewn, m.mag_sync_Data FROM stany_magazynowe s JOIN mag__Magazyny m ON m.mag_Id = s.mag_id LEFT JOIN adr__Adresy a ON a.adr_Id = m.mag_adr_Id WHERE s.towar_id = @idTowaru AND NOT m.mag_Glowny ORDER BY m.mag_Symbol', 1),
('Forest', 'pobierzdodkkzilosciami', 'SELECT kod AS kod_Kod, ilosc AS kod_Ilosc FROM kody_kreskowe WHERE towar_id = @idTowar ORDER BY kod', 1),
('Forest', 'wstawpodmiot', 'wstawpodmiot', 2),
('Forest', 'zmienpodmiot', 'zmienpodmiot', 2),
('Forest', 'poprawpodmiot', 'zmienpodmiot', 2),
('Forest', 'dzialytowarowniepuste',
 'SELECT d.id, d.nazwa AS nazwaDzialu, d.priorytet, d.zdjecie, d.kolor FROM dzialy d WHERE EXISTS (SELECT 1 FROM kategorie k JOIN kategorie_towary t ON t.kategoria_id = k.id WHERE k.dzial_id = d.id) ORDER BY d.priorytet, d.id', 1),
('Forest', 'kategoriedzialow',
 'SELECT k.id AS kategoriaid, k.nazwa, k.zdjecie, k.priorytet AS PriorytetKategoria, k.domyslne AS Domyslne, k.widocznanapasku, k.dzial_id AS DzialId FROM kategorie k ORDER BY k.dzial_id, k.priorytet, k.id', 1),
('Forest', 'pobierztowaryzkategorii', 'pobierztowaryzkategorii', 2),
-- The management reads also how a filter is defined (typzapytania: zarzadzanie.sql; its parameter is the pattern).
('Forest', 'filtrytowarow', 'SELECT filtrid, nazwa, zdjecie, typzapytania AS TypZapytania, CASE WHEN typzapytania = 3 THEN wzorzec END AS Zapytanie, wzorzec AS ParamZapytania FROM filtry_towarow ORDER BY filtrid', 1),
('Forest', 'pobierztowaryzfiltra', 'pobierztowaryzfiltra', 2),
('Forest', 'zwroctrybywyszukiwaniatowary', 'SELECT nazwa, tresc, nazwaplikuwiersza, klasawiersza, zdjecie FROM tryby_wyszukiwania WHERE rodzaj = ''towary'' ORDER BY id', 1),
('Forest', 'zwroctrybywyszukiwaniapodmioty', 'SELECT nazwa, tresc, nazwaplikuwiersza, klasawiersza, zdjecie FROM tryby_wyszukiwania WHERE rodzaj = ''podmioty'' ORDER BY id', 1),
('Forest', 'definiowaneiloscipos',
 'SELECT id, wartosc FROM ilosci_predefiniowane WHERE stanowisko_id IS NULL OR stanowisko_id = @idStanowiska ORDER BY wartosc', 1),
('Forest', 'zestawyplatnosciaktywne',
 'SELECT id, nazwa, skrot, reszta, dopelniana, wypelniana, walutareszty, widoczny FROM zestawy_platnosci WHERE aktywny ORDER BY id', 1),
('Forest', 'formyplatnoscizestawow', 'SELECT zestaw, formaplatnosci FROM zestawy_platnosci_formy ORDER BY zestaw, formaplatnosci', 1),
('Forest', 'wzorcetekstowe', 'SELECT id AS Id, nazwa AS Nazwa, typ AS Typ, tresc, systemowy AS Systemowy, domyslny AS Domyslny, liczbakopii AS LiczbaKopii FROM wzorce_tekstowe ORDER BY id', 1),
('Forest', 'drukarkafiskalnastanowiska', 'SELECT * FROM drukarkafiskalnastanowiska(@posid)', 1),
-- The RS readers: the till's workstation's (@posid), or every one for 015, which sends no @posid: PostgreSQL then
-- reads @posid as its absolute-value operator on the column posid of brak, NULL.
('Forest', 'czytnikirslista',
 'SELECT w.idwagi AS IdWagi, w.nazwa AS Nazwa, w.iloscbitowdanych AS IloscBitowDanych, w.iloscbitowstopu AS IloscBitowStopu, w.koniecdanych AS KoniecDanych, w.poczatekdanych AS PoczatekDanych, w.parzystosc AS Parzystosc, w.predkosctransmisji AS PredkoscTransmisji, w.port AS Port, w.domyslna AS Domyslna, w.opis AS Opis FROM wagi w CROSS JOIN (SELECT NULL::int AS posid) brak WHERE w.rodzaj = 2 AND (CAST(@posid AS int) IS NULL OR w.stanowisko_id = CAST(@posid AS int)) ORDER BY w.idwagi', 1),
('Forest', 'zdjecietowaru', 'zdjecietowaru', 2),
('Forest', 'wstawstanowisko', 'wstawstanowisko', 2),
('Forest', 'nazwazalogowanegostanowiska', 'nazwazalogowanegostanowiska', 2),
('Forest', 'otwarcieszuflady', 'otwarcieszuflady', 2),
('Forest', 'otworzsesje', 'otworzsesje', 2),
('Forest', 'stansesji', 'stansesji', 2),
('Forest', 'logujdosesji', 'logujdosesji', 2),
('Forest', 'wylogujzsesji', 'wylogujzsesji', 2),
('Forest', 'przerwysesji', 'przerwysesji', 2),
('Forest', 'zakonczsesje', 'zakonczsesje', 2),
('Forest', 'zakonczsesjeuzytkownika', 'zakonczsesjeuzytkownika', 2),
('Forest', 'naprawsesje', 'naprawsesje', 2),
('Forest', 'anulujotwarciesesji', 'anulujotwarciesesji', 2),
('Forest', 'otwierajacysesji', 'otwierajacysesji', 2),
('Forest', 'zamykajacysesji', 'zamykajacysesji', 2),
('Forest', 'aktualizujspidpos', 'aktualizujspidpos', 2),
('Forest', 'zwrocoperatorowsesji', 'zwrocoperatorowsesji', 2),
('Forest', 'bilansotwarcianominaly', 'bilansnominaly', 2),
('Forest', 'bilanszamkniecianominaly', 'bilansnominaly', 2),
('Forest', 'pobraniekasowenominaly', 'pobraniekasowenominaly', 2),
('Forest', 'bilanspoczatkowy', 'bilanspoczatkowy', 2),
('Forest', 'bilanskoncowy', 'bilanskoncowy', 2),
('Forest', 'bilansplatnosci', 'bilansplatnosci', 2),
('Forest', 'bilanspobran', 'bilanspobran', 2),
('Forest', 'bilansroznicowy', 'bilansroznicowy', 2),
('Forest', 'przewidywanystankasy', 'przewidywanystankasy', 2),
('Forest', 'bilanssprzedazy', 'bilanssprzedazy', 2),
('Forest', 'stworznowydokumentsprzedazy', 'stworznowydokumentsprzedazy', 2),
('Forest', 'dodajpozycje', 'dodajpozycje', 2),
('Forest', 'usunpozycjezbazy', 'usunpozycjezbazy', 2),
('Forest', 'usunpozycjezwrotu', 'usunpozycjezwrotu', 2),
('Forest', 'pozycjedokumentu', 'pozycjedokumentu', 2),
('Forest', 'przyjmijplatnosc', 'przyjmijplatnosc', 2),
('Forest', 'platnoscidokumentu', 'platnoscidokumentu', 2),
('Forest', 'platnoscidokumentu2', 'platnoscidokumentu', 2),
('Forest', 'zmientypiodbiorcedokumentu', 'zmientypiodbiorcedokumentu', 2),
('Forest', 'aktualizujkontrahentadokumentu', 'aktualizujkontrahentadokumentu', 2),
('Forest', 'zmienstandokumentu', 'zmienstandokumentu', 2),
('Forest', 'zmienstanfiskalnydokumentu', 'zmienstanfiskalnydokumentu', 2),
('Forest', 'podsumowaniedokumentu', 'podsumowaniedokumentu', 2),
('Forest', 'podsumowanievat', 'podsumowanievat', 2),
('Forest', 'zapisdanychzwrotu', 'zapisdanychzwrotu', 2),
('Forest', 'zapisidnabywcyparagonu', 'zapisidnabywcyparagonu', 2),
('Forest', 'anulujdokumentsprzedazy', 'anulujdokumentsprzedazy', 2),
('Forest', 'anulujodzyskiwaniedokumentu', 'anulujodzyskiwaniedokumentu', 2),
('Forest', 'dokumentyfiltrowane', 'dokumentyfiltrowane', 2),
-- The till's customers, all or by card code (pdm_NrKarty, pdm_Rabat, pdm_Aktywny: columns of zarzadzanie.sql).
('Forest', 'zwrocklientow', 'SELECT p.pdm_Id AS id, p.pdm_IdZewn AS idzewn, p.pdm_Symbol AS symbol, p.pdm_Nazwa AS nazwa, p.pdm_Akronim AS akronim, p.pdm_NIP AS nip, p.pdm_PESEL AS pesel, p.pdm_REGON AS regon, p.pdm_Bank AS bank, p.pdm_RachunekBankowy AS rachunek, p.pdm_Email AS email, p.pdm_WWW AS www, p.pdm_Opis AS opis, p.pdm_KodKarty AS kodkarty, p.pdm_NrKarty AS nrkarty, p.pdm_Program AS program, p.pdm_Rabat AS rabat, p.pdm_Detaliczny AS czydetaliczny, p.pdm_Uproszczony AS czyuproszczony, p.pdm_KredytKupiecki AS kredytkupiecki, p.pdm_Aktywny AS aktywny, a.adr_Ulica AS ulica, a.adr_NrDomu AS nrdomu, a.adr_NrLokalu AS nrlokalu, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_Telefon AS telefon FROM pdm__Podmioty p LEFT JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId WHERE p.pdm_Aktywny AND (@zUproszczonymi OR NOT p.pdm_Uproszczony) ORDER BY p.pdm_Nazwa', 1),
('Forest', 'zwrocklienta', 'SELECT p.pdm_Id AS id, p.pdm_IdZewn AS idzewn, p.pdm_Symbol AS symbol, p.pdm_Nazwa AS nazwa, p.pdm_Akronim AS akronim, p.pdm_NIP AS nip, p.pdm_PESEL AS pesel, p.pdm_REGON AS regon, p.pdm_Bank AS bank, p.pdm_RachunekBankowy AS rachunek, p.pdm_Email AS email, p.pdm_WWW AS www, p.pdm_Opis AS opis, p.pdm_KodKarty AS kodkarty, p.pdm_NrKarty AS nrkarty, p.pdm_Program AS program, p.pdm_Rabat AS rabat, p.pdm_Detaliczny AS czydetaliczny, p.pdm_Uproszczony AS czyuproszczony, p.pdm_KredytKupiecki AS kredytkupiecki, p.pdm_Aktywny AS aktywny, a.adr_Ulica AS ulica, a.adr_NrDomu AS nrdomu, a.adr_NrLokalu AS nrlokalu, a.adr_Kod AS kod, a.adr_Miejscowosc AS miejscowosc, a.adr_Telefon AS telefon FROM pdm__Podmioty p LEFT JOIN adr__Adresy a ON a.adr_Id = p.pdm_AdresId WHERE p.pdm_Aktywny AND (lower(p.pdm_KodKarty) = lower(@klient) OR lower(p.pdm_NrKarty) = lower(@klient)) ORDER BY p.pdm_Id LIMIT 1', 1),
-- The promotions (tables in synchronizacja.sql), read as the synchroniser reads them.
('Forest', 'pobierznowepromocje', 'SELECT id AS Id, nazwa AS Nazwa, rabat AS Rabat, od AS Od, "do" AS "Do", nieaktywna AS Nieaktywna, cennikid AS CennikId, cenniknazwa AS CennikNazwa, ograniczonaczasowo AS OgraniczonaCzasowo, interwal AS Interwal, calydzien AS CalyDzien, robocze AS Robocze, poczatekzcyklu AS PoczatekZCyklu, coile AS CoIle, dnitygodnia AS DniTygodnia, dzienmiesiaca AS DzienMiesiaca, definicjazlozona AS DefinicjaZlozona, dzienporzadek AS DzienPorzadek, dzienrodzaj AS DzienRodzaj, miesiac AS Miesiac, rodzajpowtorzen AS RodzajPowtorzen, ilepowtorzen AS IlePowtorzen, koniecpowtorzen AS KoniecPowtorzen, czydowgrkh AS CzyDowolnaGrKh, czydowgrtw AS CzyDowolnaGrTw FROM promocje ORDER BY id', 1),
('Forest', 'pobierzkontrahentowpromocji', 'SELECT idpromocja AS IdPromocja, idkontrahent AS IdKontrahent, czygrupa AS CzyGrupa FROM promocje_kontrahenci ORDER BY idpromocja, idkontrahent', 1),
('Forest', 'pobierztowarypromocji', 'SELECT idpromocja AS IdPromocja, idtowar AS IdTowar, czygrupa AS CzyGrupa FROM promocje_towary ORDER BY idpromocja, idtowar', 1);
