-- Sample data of a new shop database (015 CreateScripts takes this file only with wpiszDanePrzykladowe,
-- after the schema files): one shop and its company, its warehouse, VAT rates, units, payment forms,
-- a till, the main price list with prices, goods with barcodes (bread rolls sold by weight), two
-- customers, a promotion, and two users with their roles: the manager (kierownik, every permission,
-- card code 1001) and the cashier (kasjer, card code 1002). Their passwords are the new database's
-- empty password, which ZalozObiektyBazy gives every user after the scripts (sp_UstawHasloUzytkownikom).
INSERT INTO adr__adresy (adr_ulica, adr_nrdomu, adr_kod, adr_miejscowosc, adr_poczta, adr_telefon) VALUES
('Polna', '1', '00-001', 'Warszawa', 'Warszawa', '22 100 10 10'),
('Polna', '1', '00-001', 'Warszawa', 'Warszawa', '22 100 10 10'),
('Polna', '1', '00-001', 'Warszawa', 'Warszawa', '22 100 10 10');
INSERT INTO pdm__podmioty (pdm_symbol, pdm_akronim, pdm_nazwa, pdm_nip, pdm_regon, pdm_bank, pdm_rachunekbankowy, pdm_email, pdm_adresid)
SELECT 'FIRMA', 'Sklep Demo', 'Sklep Demo sp. z o.o.', '1234563218', '012345678', 'Bank Demo', '12 1000 0000 0000 0000 0000 0001',
    'sklep@example.com', min(adr_id) FROM adr__adresy;
INSERT INTO mag__magazyny (mag_symbol, mag_nazwa, mag_opis, mag_adr_id, mag_glowny, mag_pos)
SELECT 'MAG', 'Magazyn sklepu', 'Magazyn główny', max(adr_id), true, true FROM adr__adresy;
INSERT INTO pdm_sklepy (skl_nazwa, skl_opis, skl_adresid, skl_podmiotid, skl_magazynid)
SELECT 'Sklep Demo', 'Sklep przykładowy', min(a.adr_id) + 1, p.pdm_id, m.mag_id
FROM adr__adresy a, pdm__podmioty p, mag__magazyny m WHERE p.pdm_symbol = 'FIRMA' AND m.mag_symbol = 'MAG' GROUP BY p.pdm_id, m.mag_id;

INSERT INTO stawki_vat (symbol, nazwa, stawka, priorytet) VALUES
('23', '23%', 23, 1), ('8', '8%', 8, 2), ('5', '5%', 5, 3), ('0', '0%', 0, 4), ('zw', 'zw.', NULL, 5);
INSERT INTO jednostki_miary (symbol, nazwa, kwantyfikacja) VALUES ('szt.', 'sztuka', 0), ('kg', 'kilogram', 3) ON CONFLICT DO NOTHING;

INSERT INTO formy_platnosci (priorytet, nazwa, skrot, typ, mozliwareszta) VALUES (1, 'Gotówka', 'G', 0, true), (2, 'Karta płatnicza', 'K', 1, false);
INSERT INTO nominaly (forma_id, mnoznik) SELECT f.id, n.m FROM formy_platnosci f,
    (VALUES (0.01), (0.02), (0.05), (0.1), (0.2), (0.5), (1), (2), (5), (10), (20), (50), (100), (200), (500)) n (m) WHERE f.typ = 0;
INSERT INTO pdm_kasy (ks_symbol, ks_nazwa, ks_opis) VALUES ('K1', 'Kasa 1', 'Kasa sklepu');

-- The main price list: the shop's first price level.
UPDATE fst_parametry SET prm_cennikglowny = (SELECT min(id) FROM cenniki), prm_naglowekdok = 'Sklep Demo' WHERE prm_id = 1;

INSERT INTO grupy_towarow (nazwa, priorytet) VALUES ('Pieczywo', 1), ('Nabiał', 2), ('Napoje', 3);
INSERT INTO twr__towary (twr_symbol, twr_nazwa, twr_nazwafiskalna, twr_plu, twr_jednostka, twr_poziomkwant, twr_dowazenia, twr_grupaid, twr_vatid, twr_kod, twr_stan)
SELECT t.symbol, t.nazwa, t.nazwa, t.plu, t.jednostka, t.kwant, t.waga, g.id, v.id, t.kod, t.stan
FROM (VALUES
    ('CHLEB', 'Chleb wiejski', '1', 'szt.', 0, false, 'Pieczywo', '5', '5900000000017', 40),
    ('BULKA', 'Bułka kajzerka', '2', 'kg', 3, true, 'Pieczywo', '5', '2000001000009', 15.5),
    ('MLEKO', 'Mleko 2% 1 l', '3', 'szt.', 0, false, 'Nabiał', '5', '5900000000024', 60),
    ('MASLO', 'Masło 200 g', '4', 'szt.', 0, false, 'Nabiał', '5', '5900000000031', 30),
    ('WODA', 'Woda mineralna 1,5 l', '5', 'szt.', 0, false, 'Napoje', '23', '5900000000048', 120),
    ('SOK', 'Sok jabłkowy 1 l', '6', 'szt.', 0, false, 'Napoje', '23', '5900000000055', 48)
) t (symbol, nazwa, plu, jednostka, kwant, waga, grupa, vat, kod, stan)
JOIN grupy_towarow g ON g.nazwa = t.grupa JOIN stawki_vat v ON v.symbol = t.vat;
INSERT INTO kody_kreskowe (towar_id, kod, ilosc) SELECT twr_id, '5900000000062', 6 FROM twr__towary WHERE twr_symbol = 'WODA';
INSERT INTO ceny (cennik_id, towar_id, netto, brutto)
SELECT p.prm_cennikglowny, t.twr_id, round(c.brutto / (1 + v.stawka / 100), 2), c.brutto
FROM (VALUES ('CHLEB', 4.50), ('BULKA', 9.90), ('MLEKO', 3.60), ('MASLO', 7.99), ('WODA', 2.50), ('SOK', 5.20)) c (symbol, brutto)
JOIN twr__towary t ON t.twr_symbol = c.symbol JOIN stawki_vat v ON v.id = t.twr_vatid, fst_parametry p;
INSERT INTO stany_magazynowe (mag_id, towar_id, stan) SELECT m.mag_id, t.twr_id, t.twr_stan FROM mag__magazyny m, twr__towary t;

-- Customers: a company with a VAT number and a retail customer with a loyalty card.
INSERT INTO adr__adresy (adr_ulica, adr_nrdomu, adr_kod, adr_miejscowosc, adr_poczta, adr_telefon) VALUES
('Leśna', '5', '00-002', 'Warszawa', 'Warszawa', '22 200 20 20'), ('Łąkowa', '7', '00-003', 'Warszawa', 'Warszawa', '600 300 300');
INSERT INTO pdm__podmioty (pdm_symbol, pdm_akronim, pdm_nazwa, pdm_nip, pdm_kodkarty, pdm_adresid, pdm_detaliczny)
SELECT 'ODB1', 'Hurtownia Lech', 'Hurtownia Lech s.c.', '5260001246', '2001', max(adr_id) - 1, false FROM adr__adresy;
INSERT INTO pdm__podmioty (pdm_symbol, pdm_akronim, pdm_nazwa, pdm_kodkarty, pdm_adresid, pdm_detaliczny, pdm_rabat)
SELECT 'ODB2', 'Jan Nowak', 'Jan Nowak', '2002', max(adr_id), true, 5 FROM adr__adresy;

-- A promotion: 10% off dairy for everyone, through the year; cennikid holds its price lists as bits (1 << id), as the synchroniser writes it.
INSERT INTO promocje (id, nazwa, rabat, od, "do", czydowgrkh, cennikid, cenniknazwa)
SELECT 1, 'Tydzień nabiału', 10, date_trunc('year', LOCALTIMESTAMP), date_trunc('year', LOCALTIMESTAMP) + interval '1 year' - interval '1 second', true, 1 << c.id, c.nazwa
FROM cenniki c JOIN fst_parametry p ON p.prm_cennikglowny = c.id;
INSERT INTO promocje_towary (idpromocja, idtowar, czygrupa) SELECT 1, id, true FROM grupy_towarow WHERE nazwa = 'Nabiał';
-- The shop handles promotions as definitions like this one (Definiowalna).
UPDATE fst_parametry SET prm_obslugapromocji = 1 WHERE prm_id = 1;

-- Roles and users: the manager holds every permission, the cashier sells.
INSERT INTO role (nazwa, opis) VALUES ('Kierownik', 'Wszystkie uprawnienia'), ('Kasjer', 'Sprzedaż');
INSERT INTO role_uprawnienia (rola_id, uprawnienie_id) SELECT r.id, u.id FROM role r, uprawnienia u WHERE r.nazwa = 'Kierownik';
INSERT INTO role_uprawnienia (rola_id, uprawnienie_id) SELECT r.id, u.id FROM role r, uprawnienia u
WHERE r.nazwa = 'Kasjer' AND u.nazwa IN ('sprzedaż', 'sprzedaż:otwieranieSzuflady');
INSERT INTO pdm_uzytkownicy (uzt_identyfikator, uzt_login, uzt_imie, uzt_nazwisko, uzt_kod, uzt_pin, uzt_rolaid, uzt_rabatmax, uzt_cenamax, uzt_dokumentymaks, uzt_dokdomyslny, uzt_kasaid)
SELECT u.identyfikator, u.login, u.imie, u.nazwisko, u.kod, u.pin, r.id, u.rabat, u.rabat, u.dokumenty, 1, k.ks_id
FROM (VALUES ('KIER', 'kierownik', 'Anna', 'Kowalska', '1001', '1111', 'Kierownik', 100, 5),
             ('KAS', 'kasjer', 'Piotr', 'Wiśniewski', '1002', '2222', 'Kasjer', 10, 1)) u (identyfikator, login, imie, nazwisko, kod, pin, rola, rabat, dokumenty)
JOIN role r ON r.nazwa = u.rola, pdm_kasy k;
