-- The licence data (010 AbstrakcyjnyManagerLicencji): one row of encrypted data, written only by the
-- code's own InicjalizujDaneLicencyjne / ZmienLicencjeWBazieDanych; a new database holds none.
CREATE TABLE IF NOT EXISTS fst__forest (fst_daneLicencyjne bytea);

-- sp_LiczbaUruchomionychStanowisk: how many station connections (application name @nazwaAplikacji)
-- are open to the database @nazwaBazy.
CREATE OR REPLACE FUNCTION sp_liczbauruchomionychstanowisk(nazwabazy text DEFAULT NULL, nazwaaplikacji text DEFAULT NULL)
RETURNS TABLE (liczba int) LANGUAGE sql STABLE AS $$
    SELECT count(*)::int FROM pg_stat_activity WHERE datname = nazwabazy AND application_name = nazwaaplikacji
$$;
