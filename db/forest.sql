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

-- Till sessions: open from otwarcie until zamkniecie; its breaks (a cashier logged out); spid:
-- the database connection that works for it.
CREATE TABLE sesje (
    id serial PRIMARY KEY,
    uzytkownik_id int NOT NULL REFERENCES uzytkownicy,
    stanowisko text,
    otwarcie timestamp NOT NULL,
    zamkniecie timestamp,
    otwierajacy_id int REFERENCES uzytkownicy,
    zamykajacy_id int REFERENCES uzytkownicy,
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
    zlecajacy_id int REFERENCES uzytkownicy,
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

-- Sessions.
-- logujdosesji(@stanowisko, @login, @czas, @sesja OUTPUT): the user's open session, its open break
-- ended; a new session when there is none.
CREATE FUNCTION logujdosesji(stanowisko int, login text, czas timestamp, OUT sesja int) LANGUAGE plpgsql AS $$
BEGIN
    SELECT s.id INTO sesja FROM sesje s JOIN uzytkownicy u ON u.id = s.uzytkownik_id
    WHERE u.login = logujdosesji.login AND s.zamkniecie IS NULL ORDER BY s.otwarcie DESC LIMIT 1;
    IF sesja IS NULL THEN
        sesja := otworzsesje(login, stanowisko::text, czas);
    ELSE
        UPDATE sesje_przerwy SET powrot = coalesce(czas, LOCALTIMESTAMP) WHERE sesja_id = sesja AND powrot IS NULL;
    END IF;
END $$;

-- wylogujzsesji(@czas, @sesja): the cashier leaves; the session stays open with a break.
CREATE FUNCTION wylogujzsesji(czas timestamp, sesja int) RETURNS void LANGUAGE sql AS $$
    INSERT INTO sesje_przerwy (sesja_id, wyjscie) SELECT sesja, coalesce(czas, LOCALTIMESTAMP)
    WHERE NOT EXISTS (SELECT 1 FROM sesje_przerwy WHERE sesja_id = sesja AND powrot IS NULL);
$$;

-- przerwysesji(@sesja): the session's breaks.
CREATE FUNCTION przerwysesji(sesja int) RETURNS TABLE (wyjscie timestamp, powrot timestamp) LANGUAGE sql AS $$
    SELECT p.wyjscie, p.powrot FROM sesje_przerwy p WHERE p.sesja_id = sesja ORDER BY p.wyjscie
$$;

-- zakonczsesje(@czas, @sesja) and zakonczsesjeuzytkownika(@uzytkownik, @czas, @zamykajacy).
CREATE FUNCTION zakonczsesje(czas timestamp, sesja int) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje_przerwy SET powrot = coalesce(czas, LOCALTIMESTAMP) WHERE sesja_id = sesja AND powrot IS NULL;
    UPDATE sesje SET zamkniecie = coalesce(czas, LOCALTIMESTAMP) WHERE id = sesja AND zamkniecie IS NULL;
$$;
CREATE FUNCTION zakonczsesjeuzytkownika(uzytkownik int, czas timestamp, zamykajacy int) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje_przerwy p SET powrot = coalesce(czas, LOCALTIMESTAMP) FROM sesje s
    WHERE s.id = p.sesja_id AND s.uzytkownik_id = uzytkownik AND s.zamkniecie IS NULL AND p.powrot IS NULL;
    UPDATE sesje SET zamkniecie = coalesce(czas, LOCALTIMESTAMP), zamykajacy_id = zamykajacy
    WHERE uzytkownik_id = uzytkownik AND zamkniecie IS NULL;
$$;

-- naprawsesje(@pracownik, @czas): a break the employee's open sessions were left in is ended.
CREATE FUNCTION naprawsesje(pracownik int, czas timestamp) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje_przerwy p SET powrot = coalesce(czas, LOCALTIMESTAMP) FROM sesje s
    WHERE s.id = p.sesja_id AND s.uzytkownik_id = pracownik AND s.zamkniecie IS NULL AND p.powrot IS NULL;
$$;

-- anulujotwarciesesji(@login, @sesja): a session opened by mistake is removed while it has no documents.
CREATE FUNCTION anulujotwarciesesji(login text, sesja int) RETURNS void LANGUAGE sql AS $$
    DELETE FROM sesje s USING uzytkownicy u
    WHERE s.id = sesja AND u.id = s.uzytkownik_id AND u.login = anulujotwarciesesji.login
      AND NOT EXISTS (SELECT 1 FROM dokumenty d WHERE d.sesja_id = s.id);
$$;

CREATE FUNCTION otwierajacysesji(sesja int, otwierajacy int) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje SET otwierajacy_id = otwierajacy WHERE id = sesja;
$$;
CREATE FUNCTION zamykajacysesji(sesja int, zamykajacy int) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje SET zamykajacy_id = zamykajacy WHERE id = sesja;
$$;

-- aktualizujspidpos(@sesja): the connection that now works for the session.
CREATE FUNCTION aktualizujspidpos(sesja int) RETURNS void LANGUAGE sql AS $$
    UPDATE sesje SET spid = pg_backend_pid() WHERE id = sesja;
$$;

-- zwrocoperatorowsesji(@sesja): the session's owner, opener and closer (rodzaj).
CREATE FUNCTION zwrocoperatorowsesji(sesja int) RETURNS TABLE (id int, nazwa text, imie text, nazwisko text, rodzaj text) LANGUAGE sql AS $$
    SELECT u.id, u.login, u.imie, u.nazwisko, o.rodzaj
    FROM sesje s
    CROSS JOIN LATERAL (VALUES ('wlasciciel', s.uzytkownik_id), ('otwierajacy', s.otwierajacy_id), ('zamykajacy', s.zamykajacy_id)) o (rodzaj, uzytkownik_id)
    JOIN uzytkownicy u ON u.id = o.uzytkownik_id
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
CREATE FUNCTION bilansnominaly(sesja int, rozliczeniaxml text, typ int) RETURNS void LANGUAGE sql AS $$
    DELETE FROM rozliczenia_kasowe r WHERE r.sesja_id = sesja AND r.typ = bilansnominaly.typ;
    SELECT rozliczenie_z_xml(sesja, typ, rozliczeniaxml);
$$;
-- pobraniekasowenominaly(@sesja, @zlecajacy, @uwagi, @idKasy, @pobraniaXML): cash taken out.
CREATE FUNCTION pobraniekasowenominaly(sesja int, zlecajacy int, uwagi text, idkasy int, pobraniaxml text) RETURNS void LANGUAGE sql AS $$
    SELECT rozliczenie_z_xml(sesja, 3, pobraniaxml, zlecajacy, uwagi, idkasy);
$$;

-- Balances of a session by payment form, also in the main currency.
CREATE FUNCTION bilans_kwoty(sesja int)
RETURNS TABLE (rodzaj text, forma_id int, kwota numeric, kurs numeric) LANGUAGE sql AS $$
    SELECT CASE r.typ WHEN 1 THEN 'poczatkowy' WHEN 2 THEN 'koncowy' ELSE 'pobrania' END, p.forma_id, p.kwota, p.kurs
    FROM rozliczenia_kasowe r JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id WHERE r.sesja_id = sesja
    UNION ALL
    SELECT 'platnosci', p.forma_id, p.kwota, p.kurs
    FROM dokumenty d JOIN platnosci p ON p.dokument_id = d.id WHERE d.sesja_id = sesja AND d.stan <> 0
$$;
CREATE FUNCTION bilans(sesja int, rodzaje text[], znaki int[])
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT f.id, f.nazwa, sum(b.kwota * z.znak), f.waluta, round(sum(b.kwota * b.kurs * z.znak), 2), (SELECT walutaglowna FROM parametry_sprzedazy WHERE id = 1)
    FROM bilans_kwoty(sesja) b
    JOIN unnest(rodzaje, znaki) z (rodzaj, znak) ON z.rodzaj = b.rodzaj
    JOIN formy_platnosci f ON f.id = b.forma_id
    GROUP BY f.id ORDER BY f.priorytet, f.id
$$;
CREATE FUNCTION bilanspoczatkowy(sesja int)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{poczatkowy}', '{1}') $$;
CREATE FUNCTION bilanskoncowy(sesja int)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{koncowy}', '{1}') $$;
CREATE FUNCTION bilansplatnosci(sesja int)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{platnosci}', '{1}') $$;
CREATE FUNCTION bilanspobran(sesja int)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{pobrania}', '{1}') $$;
-- The difference: counted at closing less what should be there (opening + payments - taken out).
CREATE FUNCTION bilansroznicowy(sesja int)
RETURNS TABLE ("FormaId" int, "FormaPl" text, "Kwota" numeric, "Waluta" text, "KwotaGl" numeric, "WalutaGl" text) LANGUAGE sql AS $$
    SELECT * FROM bilans(sesja, '{koncowy,poczatkowy,platnosci,pobrania}', '{1,-1,-1,1}') $$;
-- przewidywanystankasy(@idSesji): what should be in the till by payment form.
CREATE FUNCTION przewidywanystankasy(idsesji int) RETURNS TABLE ("NazwaFormy" text, "KwotaPlatnosci" numeric, "Waluta" text) LANGUAGE sql AS $$
    SELECT b."FormaPl", b."Kwota", b."Waluta" FROM bilans(idsesji, '{poczatkowy,platnosci,pobrania}', '{1,1,-1}') b
$$;
-- bilanssprzedazy(@sesja): the session's closed documents by type.
CREATE FUNCTION bilanssprzedazy(sesja int)
RETURNS TABLE (typ int, nazwa text, liczbadok int, wartosc numeric, waluta text, wartoscgl numeric, walutagl text) LANGUAGE sql AS $$
    SELECT d.typ, CASE d.typ WHEN 1 THEN 'Paragon' WHEN 2 THEN 'Zwrot' WHEN 3 THEN 'Faktura' WHEN 4 THEN 'Korekta'
                             WHEN 5 THEN 'Faktura VAT detaliczna' WHEN 6 THEN 'Faktura uproszczona' END,
           count(*)::int, sum(d.wartosc_brutto), d.waluta, sum(d.wartosc_brutto), (SELECT walutaglowna FROM parametry_sprzedazy WHERE id = 1)
    FROM dokumenty d WHERE d.sesja_id = sesja AND d.stan <> 0
    GROUP BY d.typ, d.waluta ORDER BY d.typ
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
('Forest', 'dodatkowekodykreskowe', 'SELECT towar_id AS towarid, kod FROM kody_kreskowe ORDER BY towar_id, kod', 1);
