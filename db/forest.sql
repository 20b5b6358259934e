-- The shop database in PostgreSQL's dialect, as the SQL Server stand-in (stubs/SqlServer) runs it.
-- Load into an empty database as its owner: psql -v ON_ERROR_STOP=1 -h 127.0.0.1 -U forest -d forest -f db/forest.sql
-- Named queries: table zapytania_sql, read through the views v_ZapytaniaSql (the till, the management
-- logic), v_ZapytaniaSqlSynchroForest and v_ZapytaniaSqlSynchroSysZewn (the synchroniser):
-- nazwa, tresc, typ (1 text, 2 stored procedure: a function of that name, its parameters by name).

-- What T-SQL has and PostgreSQL lacks, as the inline SQL uses it.
CREATE SCHEMA sys;
CREATE TABLE sys.extended_properties (name text PRIMARY KEY, value text);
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

-- Permissions, roles and users.
CREATE TABLE uprawnienia (
    id serial PRIMARY KEY,
    nazwa text NOT NULL UNIQUE,
    tytul text NOT NULL,
    opis text NOT NULL DEFAULT ''
);
CREATE TABLE role (id serial PRIMARY KEY, nazwa text NOT NULL UNIQUE);
CREATE TABLE role_uprawnienia (
    rola_id int NOT NULL REFERENCES role,
    uprawnienie_id int NOT NULL REFERENCES uprawnienia,
    PRIMARY KEY (rola_id, uprawnienie_id)
);
CREATE TABLE uzytkownicy (
    id serial PRIMARY KEY,
    login text NOT NULL UNIQUE,
    imie text NOT NULL DEFAULT '',
    nazwisko text NOT NULL DEFAULT '',
    haslo text NOT NULL DEFAULT '',
    rola_id int REFERENCES role
);

-- Till sessions: open from otwarcie until zamkniecie.
CREATE TABLE sesje (
    id serial PRIMARY KEY,
    uzytkownik_id int NOT NULL REFERENCES uzytkownicy,
    stanowisko text,
    otwarcie timestamp NOT NULL,
    zamkniecie timestamp
);

-- VAT rates, goods groups, goods, their extra barcodes, price lists and prices.
CREATE TABLE stawki_vat (
    id serial PRIMARY KEY,
    symbol text NOT NULL UNIQUE,
    nazwa text NOT NULL,
    stawka numeric(5, 2)
);
CREATE TABLE grupy_towarow (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE towary (
    id serial PRIMARY KEY,
    symbol text NOT NULL UNIQUE,
    nazwa text NOT NULL,
    nazwafiskalna text,
    plu text,
    pkwiu text,
    typ int NOT NULL DEFAULT 1,          -- 1 goods, 2 packaging, 3 service, 4 set
    jednostka text NOT NULL DEFAULT 'szt.',
    poziomkwant int NOT NULL DEFAULT 0,  -- decimal places of the quantity
    dowazenia boolean NOT NULL DEFAULT false,
    cenaotwarta boolean NOT NULL DEFAULT false,
    opakowanie int REFERENCES towary,
    grupa_id int REFERENCES grupy_towarow,
    vat_id int NOT NULL REFERENCES stawki_vat,
    kod text,
    opis text,
    stan numeric(18, 4) NOT NULL DEFAULT 0,
    zdjecie bytea
);
CREATE TABLE kody_kreskowe (towar_id int NOT NULL REFERENCES towary, kod text NOT NULL, PRIMARY KEY (towar_id, kod));
CREATE TABLE cenniki (id serial PRIMARY KEY, nazwa text NOT NULL);
CREATE TABLE ceny (
    cennik_id int NOT NULL REFERENCES cenniki,
    towar_id int NOT NULL REFERENCES towary,
    netto numeric(18, 2) NOT NULL,
    brutto numeric(18, 2) NOT NULL,
    PRIMARY KEY (cennik_id, towar_id)
);

-- Customers.
CREATE TABLE podmioty (
    id serial PRIMARY KEY,
    idzewn int,
    akronim text NOT NULL,
    nazwa text NOT NULL,
    nip text
);

-- Documents (typ: 1 receipt, 2 return, 3 invoice, 4 correction, 5 retail invoice, 6 simplified
-- invoice; stan 0: being written at a till, 1: closed), their lines and payments.
CREATE TABLE dokumenty (
    id int PRIMARY KEY,
    typ int NOT NULL DEFAULT 1,
    stan int NOT NULL DEFAULT 0,
    nr int,
    numerpelny text,
    numerroz text,
    sesja_id int REFERENCES sesje,
    pracownik_id int REFERENCES uzytkownicy,
    sklep_id int,
    kasa_id int,
    program_id int,
    podmiot_id int REFERENCES podmioty,
    data_wystawienia timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    wartosc_netto numeric(18, 2) NOT NULL DEFAULT 0,
    wartosc_brutto numeric(18, 2) NOT NULL DEFAULT 0,
    zsynchronizowany int NOT NULL DEFAULT 0,
    syncinfo text,
    waluta text NOT NULL DEFAULT 'PLN',
    fiskalizacja int NOT NULL DEFAULT 0,
    statusuniewaznienia int NOT NULL DEFAULT 0,
    poziomcenypolegt text,
    opis text,
    nridentnabywcy text,
    typnridentnabywcy int NOT NULL DEFAULT 0,
    paragon_dla_faktury_detalicznej int REFERENCES dokumenty
);
CREATE TABLE pozycje (
    id int PRIMARY KEY,
    dokument_id int NOT NULL REFERENCES dokumenty ON DELETE CASCADE,
    lp int NOT NULL,
    towar_id int NOT NULL REFERENCES towary,
    typ_towaru int,
    symbol_vat text,
    stawka_vat numeric(5, 2),
    cena_netto_pr numeric(18, 2) NOT NULL,
    cena_brutto_pr numeric(18, 2) NOT NULL,
    cena_netto numeric(18, 2) NOT NULL,
    cena_brutto numeric(18, 2) NOT NULL,
    ilosc numeric(18, 4) NOT NULL,
    wartosc_rabat numeric(18, 2) NOT NULL,
    wartosc_netto numeric(18, 2) NOT NULL,
    wartosc_brutto numeric(18, 2) NOT NULL,
    wartosc_netto_pr numeric(18, 2) NOT NULL,
    wartosc_brutto_pr numeric(18, 2) NOT NULL,
    wartosc_vat numeric(18, 2) NOT NULL,
    wartosc numeric(18, 2) NOT NULL,
    procent_rabatu numeric(18, 4) NOT NULL DEFAULT 0,
    opis text,
    koryguje_lp int,
    koryguje_id int REFERENCES pozycje,
    faktura_detaliczna boolean NOT NULL DEFAULT false
);
CREATE TABLE platnosci (
    id serial PRIMARY KEY,
    dokument_id int NOT NULL REFERENCES dokumenty ON DELETE CASCADE,
    forma_id int NOT NULL,
    kwota numeric(18, 2) NOT NULL,
    kurs numeric(18, 4) NOT NULL DEFAULT 1
);

-- Ids handed out by name of table (zwrocnoweid).
CREATE TABLE identyfikatory (nazwa_tabeli text PRIMARY KEY, ostatnie_id int NOT NULL);

-- Payment methods and their coin/note values.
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
    kurs numeric(18, 4) NOT NULL DEFAULT 1
);
CREATE TABLE nominaly (
    forma_id int NOT NULL REFERENCES formy_platnosci,
    mnoznik numeric(18, 2) NOT NULL,
    PRIMARY KEY (forma_id, mnoznik)
);

-- The sales parameters: one row, one column per setting the till reads (parametrysprzedazy).
CREATE TABLE parametry_sprzedazy (
    id int PRIMARY KEY CHECK (id = 1),
    cennikglowny int,
    interwaldialogu int NOT NULL DEFAULT 30,
    typwydruku boolean NOT NULL DEFAULT true,
    typzapisudobazy boolean NOT NULL DEFAULT true,
    zacheta int NOT NULL DEFAULT 0,
    zachetapopozycji int NOT NULL DEFAULT 0,
    kontrolastanow int NOT NULL DEFAULT 0,
    ilosczaokraglanie int NOT NULL DEFAULT 3,
    identyfikacjakodukresk int NOT NULL DEFAULT 0,
    dokumentdomyslny int NOT NULL DEFAULT 0,
    domyslnyuproszczony boolean NOT NULL DEFAULT false,
    naglowekdok text NOT NULL DEFAULT '',
    stanwyswietlany boolean NOT NULL DEFAULT true,
    typlogowania int NOT NULL DEFAULT 0,
    typdologowania int NOT NULL DEFAULT 0,
    ucinaniezer boolean NOT NULL DEFAULT true,
    kodkreskowyucinajwiodace boolean NOT NULL DEFAULT false,
    prefiksklienta text NOT NULL DEFAULT '',
    sufiksklienta text NOT NULL DEFAULT '',
    prefiksuzytkownika text NOT NULL DEFAULT '',
    sufiksuzytkownika text NOT NULL DEFAULT '',
    prefikstowaru text NOT NULL DEFAULT '',
    sufikstowaru text NOT NULL DEFAULT '',
    beeper boolean NOT NULL DEFAULT true,
    cennikowwbuforze int NOT NULL DEFAULT 1,
    walutaglowna text NOT NULL DEFAULT 'PLN',
    nazwawaluty text NOT NULL DEFAULT 'złoty polski',
    timeout int NOT NULL DEFAULT 30,
    cenaotwarta int NOT NULL DEFAULT 0,
    dowazenia boolean NOT NULL DEFAULT false,
    pracazmianowa int NOT NULL DEFAULT 0,
    zwolnieniestanowiskapowylogowaniu boolean NOT NULL DEFAULT false,
    zwolnieniestanowiskaposesji boolean NOT NULL DEFAULT false,
    momentszuflada int NOT NULL DEFAULT 0,
    momentfiskalizacja int NOT NULL DEFAULT 0,
    towarypowiazane int NOT NULL DEFAULT 0,
    mozliwoscwydrukufaktury boolean NOT NULL DEFAULT true,
    mozliwoscwydrukuparagonu boolean NOT NULL DEFAULT true,
    mozliwosctekstowegowydrukuparagonu boolean NOT NULL DEFAULT true,
    mozliwosctekstowegowydrukufaktury boolean NOT NULL DEFAULT true,
    multidokumenty boolean NOT NULL DEFAULT false,
    okreszwroty int NOT NULL DEFAULT 14,
    drukujfakturyfiskalnie boolean NOT NULL DEFAULT false,
    fiskalizujfaktury int NOT NULL DEFAULT 0,
    fakturazopakowaniami int NOT NULL DEFAULT 0,
    fiskalizujparagony boolean NOT NULL DEFAULT true,
    domyslnyrabatkwotowy boolean NOT NULL DEFAULT false,
    dodajwszystkofakturadet boolean NOT NULL DEFAULT true,
    zezwalajnazwdlafsdet boolean NOT NULL DEFAULT false,
    kontrolanip int NOT NULL DEFAULT 0,
    fakturydetaliczneokres int NOT NULL DEFAULT 0,
    kontrahencifsu int NOT NULL DEFAULT 0,
    wydrukstornooffline boolean NOT NULL DEFAULT false,
    zwdopaniefiskalnego int NOT NULL DEFAULT 0,
    fsddopaniefiskalnego int NOT NULL DEFAULT 0,
    ewidzwwymagana boolean NOT NULL DEFAULT false,
    idnabywcyfiskalizacjapa boolean NOT NULL DEFAULT false,
    idnabywcyfiskalizacjapai boolean NOT NULL DEFAULT false,
    idnabywcyfiskalizacjafs boolean NOT NULL DEFAULT false,
    idnabywcyfiskalizacjafsu boolean NOT NULL DEFAULT false,
    obslugapromocji int NOT NULL DEFAULT 0,
    strategiarabatowania int NOT NULL DEFAULT 0,
    stosowaniepromocji int NOT NULL DEFAULT 0,
    dodatkowekodykreskowe int NOT NULL DEFAULT 0,
    obslugaoplatdodatkowych int NOT NULL DEFAULT 0,
    zgodanawysylanieinformacji boolean
);
INSERT INTO parametry_sprzedazy (id) VALUES (1);

-- zwrocnoweid(@nazwaTabeli, @id OUTPUT): the next id for that table.
CREATE FUNCTION zwrocnoweid(nazwatabeli text, OUT id int) LANGUAGE sql AS $$
    INSERT INTO identyfikatory VALUES (nazwatabeli, 1)
    ON CONFLICT (nazwa_tabeli) DO UPDATE SET ostatnie_id = identyfikatory.ostatnie_id + 1
    RETURNING ostatnie_id
$$;

-- otworzsesje(@login, @stanowisko, @czas, @sesja OUTPUT): opens a session for the user.
CREATE FUNCTION otworzsesje(login text, stanowisko text, czas timestamp, OUT sesja int) LANGUAGE sql AS $$
    INSERT INTO sesje (uzytkownik_id, stanowisko, otwarcie)
    SELECT u.id, otworzsesje.stanowisko, coalesce(czas, LOCALTIMESTAMP) FROM uzytkownicy u WHERE u.login = otworzsesje.login
    RETURNING id
$$;

-- stansesji(@login, @stanowisko, @stan, @dataotwarcia, @komunikat, @sesja OUTPUT): the user's open
-- session: stan 0 none, 1 opened today, -1 opened on an earlier day.
CREATE FUNCTION stansesji(login text, stanowisko int, OUT stan int, OUT dataotwarcia timestamp, OUT komunikat text, OUT sesja int)
LANGUAGE sql AS $$
    SELECT CASE WHEN s.id IS NULL THEN 0 WHEN s.otwarcie::date = current_date THEN 1 ELSE -1 END, s.otwarcie, ''::text, s.id
    FROM (SELECT 1) x
    LEFT JOIN LATERAL (SELECT s.* FROM sesje s JOIN uzytkownicy u ON u.id = s.uzytkownik_id
                       WHERE u.login = stansesji.login AND s.zamkniecie IS NULL ORDER BY s.otwarcie DESC LIMIT 1) s ON true
$$;

-- v_Dokumenty: documents as the inline SQL of the till reads them.
CREATE VIEW v_dokumenty AS
SELECT d.id, d.typ, d.stan, d.nr, d.numerpelny, d.numerroz, d.zsynchronizowany, d.syncinfo,
       d.paragon_dla_faktury_detalicznej AS paragondlafakturydetalicznej, d.data_wystawienia AS datawystawienia
FROM dokumenty d;

-- stworznowydokumentsprzedazy(@dokumentId, @pracownikId, @sesjaId, @sklepId, [@idKasy], @programId):
-- the document under the id that zwrocnoweid gave, being written (stan 0), a receipt until its type is set.
CREATE FUNCTION stworznowydokumentsprzedazy(dokumentid int, pracownikid int, sesjaid int, sklepid int, programid int, idkasy int DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO dokumenty (id, pracownik_id, sesja_id, sklep_id, kasa_id, program_id) VALUES (dokumentid, pracownikid, sesjaid, sklepid, idkasy, programid)
$$;

-- dodajpozycje(@pozycjaId, @towarId, @dokumentId, ...): one line of the document; the document's totals follow its lines.
CREATE FUNCTION dodajpozycje(pozycjaid int, towarid int, dokumentid int, symbolvat text, stawkavat numeric, lp int, typtwr int,
    cenanpr numeric, cenabpr numeric, cenan numeric, cenab numeric, ilosc numeric, wartoscrabat numeric, wartoscn numeric,
    wartoscb numeric, wartoscnpr numeric, wartoscbpr numeric, wartoscvat numeric, wartosc numeric, rabat numeric,
    opis text DEFAULT NULL, korygujelp int DEFAULT NULL, korygujeid int DEFAULT NULL, fakturadetaliczna int DEFAULT 0)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO pozycje (id, dokument_id, lp, towar_id, typ_towaru, symbol_vat, stawka_vat, cena_netto_pr, cena_brutto_pr, cena_netto,
        cena_brutto, ilosc, wartosc_rabat, wartosc_netto, wartosc_brutto, wartosc_netto_pr, wartosc_brutto_pr, wartosc_vat, wartosc,
        procent_rabatu, opis, koryguje_lp, koryguje_id, faktura_detaliczna)
    VALUES (pozycjaid, dokumentid, lp, towarid, typtwr, symbolvat, stawkavat, cenanpr, cenabpr, cenan, cenab, ilosc, wartoscrabat,
        wartoscn, wartoscb, wartoscnpr, wartoscbpr, wartoscvat, wartosc, coalesce(rabat, 0) * 100, opis, korygujelp, korygujeid, fakturadetaliczna <> 0);
    UPDATE dokumenty d SET wartosc_netto = s.netto, wartosc_brutto = s.brutto
    FROM (SELECT coalesce(sum(wartosc_netto), 0) netto, coalesce(sum(wartosc_brutto), 0) brutto FROM pozycje WHERE dokument_id = dokumentid) s
    WHERE d.id = dokumentid;
$$;

-- usunpozycjezbazy(@id): removes a line; the document's totals follow.
CREATE FUNCTION usunpozycjezbazy(id int) RETURNS void LANGUAGE sql AS $$
    WITH u AS (DELETE FROM pozycje p WHERE p.id = usunpozycjezbazy.id RETURNING p.dokument_id)
    UPDATE dokumenty d SET wartosc_netto = coalesce((SELECT sum(wartosc_netto) FROM pozycje p WHERE p.dokument_id = d.id AND p.id <> usunpozycjezbazy.id), 0),
                           wartosc_brutto = coalesce((SELECT sum(wartosc_brutto) FROM pozycje p WHERE p.dokument_id = d.id AND p.id <> usunpozycjezbazy.id), 0)
    FROM u WHERE d.id = u.dokument_id;
$$;

-- pozycjedokumentu(@dokumentId, @doZwrotu): the document's lines; for a return, each with the
-- quantity not yet returned (returns are lines with koryguje_id, their quantities negative), and
-- only those with some left.
CREATE FUNCTION pozycjedokumentu(dokumentid int, dozwrotu boolean DEFAULT false)
RETURNS TABLE ("Lp" int, "Id" int, "TowarTyp" int, "TowarId" int, "TowarNazwa" text, "TowarNazwaFiskalna" text, "JednostkaMiary" text,
    "PoziomKwantyzacji" int, "SymbolVAT" text, "StawkaVAT" numeric, "VATNazwa" text, "kodKreskowy" text, "Ilosc" numeric,
    "WartoscRabat" numeric, "CenaNettoPR" numeric, "CenaBruttoPR" numeric, "CenaNetto" numeric, "CenaBrutto" numeric,
    "WartoscNettoPR" numeric, "WartoscBruttoPR" numeric, "WartoscBrutto" numeric, "WartoscNetto" numeric, "WartoscVAT" numeric,
    "ProcentRabatu" numeric, "Opis" text, "Koryguje" int, "Koszt" numeric)
LANGUAGE sql AS $$
    SELECT * FROM (
        SELECT p.lp AS lp, p.id, t.typ, t.id, t.nazwa, t.nazwafiskalna, t.jednostka, t.poziomkwant, p.symbol_vat, p.stawka_vat, v.nazwa, t.kod,
               p.ilosc + CASE WHEN dozwrotu THEN coalesce((SELECT sum(k.ilosc) FROM pozycje k WHERE k.koryguje_id = p.id), 0) ELSE 0 END AS ilosc,
               p.wartosc_rabat, p.cena_netto_pr, p.cena_brutto_pr, p.cena_netto, p.cena_brutto, p.wartosc_netto_pr, p.wartosc_brutto_pr,
               p.wartosc_brutto, p.wartosc_netto, p.wartosc_vat, p.procent_rabatu, p.opis, p.koryguje_lp, NULL::numeric
        FROM pozycje p JOIN towary t ON t.id = p.towar_id LEFT JOIN stawki_vat v ON v.symbol = p.symbol_vat
        WHERE p.dokument_id = dokumentid) x
    WHERE NOT dozwrotu OR x.ilosc > 0
    ORDER BY x.lp
$$;

-- przyjmijplatnosc(@dokument, @rozliczeniaXML): the document's payments, given whole as
-- <Platnosci><elem forma="" kurs="" kwota=""/>...</Platnosci>.
CREATE FUNCTION przyjmijplatnosc(dokument int, rozliczeniaxml text) RETURNS void LANGUAGE sql AS $$
    DELETE FROM platnosci WHERE dokument_id = dokument;
    INSERT INTO platnosci (dokument_id, forma_id, kurs, kwota)
    SELECT dokument, (xpath('/elem/@forma', e))[1]::text::int, (xpath('/elem/@kurs', e))[1]::text::numeric, (xpath('/elem/@kwota', e))[1]::text::numeric
    FROM unnest(xpath('/Platnosci/elem', regexp_replace(rozliczeniaxml, '^<\?xml[^>]*\?>', '')::xml)) e;
$$;

-- przyjmijplatnosc(@dokument, @formaId, @kwota, [@kurs]): one payment of the document.
CREATE FUNCTION przyjmijplatnosc(dokument int, formaid int, kwota numeric, kurs numeric DEFAULT 1) RETURNS void LANGUAGE sql AS $$
    INSERT INTO platnosci (dokument_id, forma_id, kwota, kurs) VALUES (dokument, formaid, kwota, coalesce(kurs, 1));
$$;

-- dokumentyfiltrowane(@typ, @dataOd, @dataDo, @sync): closed documents of a type issued in the
-- period, of that synchronisation state (any when NULL), with the amounts paid by kind of payment.
CREATE FUNCTION dokumentyfiltrowane(typ int, dataod timestamp, datado timestamp, sync int DEFAULT NULL)
RETURNS TABLE ("Typ" int, "Id" int, "NumerPelny" text, "NumerRoz" text, "Nr" int, "PracownikId" int, "PracownikImie" text,
    "PracownikNazwisko" text, "PodmiotId" int, "PodmiotIdZewn" int, "PodmiotNazwa" text, "PodmiotAkronim" text,
    "DataWystawienia" timestamp, "WartoscNetto" numeric, "WartoscBrutto" numeric, "WartoscCalk" numeric, "Zsynchronizowany" int,
    "SyncInfo" text, "Waluta" text, "Fiskalizacja" int, "StatusUniewaznienia" int, "PoziomCenyPoleGT" text, "Opis" text,
    "KwotaGotowka" numeric, "KwotaKarta" numeric, "KwotaBon" numeric, "KwotaKredyt" numeric, "KwotaRaty" numeric,
    "KwotaPrzelew" numeric, "NrIdentNabywcy" text, "TypNrIdentNabywcy" int)
LANGUAGE sql AS $$
    SELECT d.typ, d.id, d.numerpelny, d.numerroz, d.nr, u.id, u.imie, u.nazwisko, k.id, k.idzewn, k.nazwa, k.akronim,
           d.data_wystawienia, d.wartosc_netto, d.wartosc_brutto, d.wartosc_brutto, d.zsynchronizowany, d.syncinfo, d.waluta,
           d.fiskalizacja, d.statusuniewaznienia, d.poziomcenypolegt, d.opis,
           sum(p.kwota) FILTER (WHERE f.typ = 0), sum(p.kwota) FILTER (WHERE f.typ = 1), sum(p.kwota) FILTER (WHERE f.typ = 2),
           sum(p.kwota) FILTER (WHERE f.typ = 3), sum(p.kwota) FILTER (WHERE f.typ = 4), sum(p.kwota) FILTER (WHERE f.typ = 5),
           d.nridentnabywcy, d.typnridentnabywcy
    FROM dokumenty d
    JOIN uzytkownicy u ON u.id = d.pracownik_id
    LEFT JOIN podmioty k ON k.id = d.podmiot_id
    LEFT JOIN platnosci p ON p.dokument_id = d.id
    LEFT JOIN formy_platnosci f ON f.id = p.forma_id
    WHERE d.typ = dokumentyfiltrowane.typ AND d.stan <> 0 AND d.data_wystawienia BETWEEN dataod AND datado
      AND (dokumentyfiltrowane.sync IS NULL OR d.zsynchronizowany = dokumentyfiltrowane.sync)
    GROUP BY d.id, u.id, k.id
    ORDER BY d.data_wystawienia, d.id
$$;

INSERT INTO zapytania_sql (zestaw, nazwa, tresc, typ) VALUES
('Forest', 'uprawnienia', 'SELECT nazwa, opis, tytul FROM uprawnienia ORDER BY id', 1),
('Forest', 'zwrocuprawnienia',
 'SELECT p.nazwa AS uprawnienie, p.opis, p.tytul FROM uzytkownicy u JOIN role_uprawnienia r ON r.rola_id = u.rola_id JOIN uprawnienia p ON p.id = r.uprawnienie_id WHERE u.login = @nazwaUzytkownika ORDER BY p.id', 1),
('Forest', 'naprawdokumenty',
 'DELETE FROM dokumenty d WHERE d.stan = 0 AND NOT EXISTS (SELECT 1 FROM pozycje p WHERE p.dokument_id = d.id)', 1),
('Forest', 'parametrysprzedazy', 'SELECT * FROM parametry_sprzedazy WHERE id = 1', 1),
('Forest', 'zwrocformyplatnosci', 'SELECT * FROM formy_platnosci ORDER BY priorytet', 1),
('Forest', 'zwrocnominaly', 'SELECT forma_id AS formaid, mnoznik FROM nominaly ORDER BY forma_id, mnoznik', 1),
('Forest', 'zwrocnoweid', 'zwrocnoweid', 2),
('Forest', 'otworzsesje', 'otworzsesje', 2),
('Forest', 'stansesji', 'stansesji', 2),
('Forest', 'stworznowydokumentsprzedazy', 'stworznowydokumentsprzedazy', 2),
('Forest', 'dodajpozycje', 'dodajpozycje', 2),
('Forest', 'usunpozycjezbazy', 'usunpozycjezbazy', 2),
('Forest', 'pozycjedokumentu', 'pozycjedokumentu', 2),
('Forest', 'przyjmijplatnosc', 'przyjmijplatnosc', 2),
('Forest', 'dokumentyfiltrowane', 'dokumentyfiltrowane', 2),
('Forest', 'zwroctowary',
 'SELECT t.id, t.nazwa, t.plu, t.pkwiu, t.dowazenia, t.cenaotwarta, t.nazwafiskalna, t.poziomkwant, t.opakowanie, t.kod, 0 AS rabat, c.netto AS cenanettopr, c.brutto AS cenabruttopr, c.brutto AS cenabrutto, t.typ, v.symbol AS symbolvat, v.nazwa AS vatnazwa, v.stawka AS vat, t.jednostka, g.nazwa AS grupa, t.grupa_id AS grupaid, t.opis, t.symbol, t.stan, t.zdjecie FROM towary t JOIN stawki_vat v ON v.id = t.vat_id LEFT JOIN grupy_towarow g ON g.id = t.grupa_id LEFT JOIN ceny c ON c.towar_id = t.id AND c.cennik_id = (SELECT cennikglowny FROM parametry_sprzedazy WHERE id = 1) ORDER BY t.id', 1),
('Forest', 'dodatkowekodykreskowe', 'SELECT towar_id AS towarid, kod FROM kody_kreskowe ORDER BY towar_id, kod', 1);
