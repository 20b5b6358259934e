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

-- Documents and their lines; stan 0: being written at a till.
CREATE TABLE dokumenty (
    id serial PRIMARY KEY,
    typ int NOT NULL,
    stan int NOT NULL DEFAULT 0,
    sesja_id int REFERENCES sesje,
    data_wystawienia timestamp NOT NULL DEFAULT LOCALTIMESTAMP
);
CREATE TABLE pozycje (
    id serial PRIMARY KEY,
    dokument_id int NOT NULL REFERENCES dokumenty ON DELETE CASCADE,
    lp int NOT NULL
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
('Forest', 'stansesji', 'stansesji', 2);
