-- A nexo database and the launcher's database (ZenleZa_Launcher) on the SQL Server stand-in, as the
-- synchroniser's nexo start reads them (SQLServerBrowser.RodzajSystemuZewnetrznego, 006
-- ExternalWorkflow.GetLaunchMessage); the trade system's own data stand in the store file of
-- stubs/ZenleZa/SferaPlik.cs. Load into both, as their owner (names as PostgreSQL keeps them):
--   PGPASSWORD=forest psql -h 127.0.0.1 -U forest -d forest -c 'CREATE DATABASE nexo' -c 'CREATE DATABASE "ZenleZa_Launcher"'
--   PGPASSWORD=forest psql -v ON_ERROR_STOP=1 -h 127.0.0.1 -U forest -d nexo -f db/nexo/nexo.sql   (and -d ZenleZa_Launcher)
-- The deployment that the manifest names needs its folders <deployments>/Nexo/Nexo/{Bin,Config,Work}.

-- The server's catalogue (sys.tables, sys.schemas, the database's extended properties).
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.schemas AS SELECT n.oid::int AS schema_id, n.nspname::text AS name FROM pg_namespace n;
CREATE OR REPLACE VIEW sys.tables AS SELECT c.relname::text AS name, c.relnamespace::int AS schema_id FROM pg_class c WHERE c.relkind IN ('r', 'p');
CREATE TABLE IF NOT EXISTS sys.extended_properties (name text PRIMARY KEY, value text);

-- The products installed in the database: marks it as a nexo database.
CREATE SCHEMA IF NOT EXISTS "InsLauncher";
CREATE TABLE IF NOT EXISTS "InsLauncher"."InstalledProducts" (product text PRIMARY KEY, versionmajor int NOT NULL);
INSERT INTO "InsLauncher"."InstalledProducts" VALUES ('Nexo', 2) ON CONFLICT DO NOTHING;

-- The product's deployment manifest (<Deployment Product Name><Package Identity="Name-1.0.0.0"/>...)
-- and the packages a deployment is checked against (Packages: Name, Version, Size, Manifest).
CREATE TABLE IF NOT EXISTS deploymentmanifests (product text PRIMARY KEY, manifest text NOT NULL);
INSERT INTO deploymentmanifests VALUES ('Nexo', '<Deployment Product="Nexo" Name="Nexo" />') ON CONFLICT DO NOTHING;
CREATE TABLE IF NOT EXISTS packages (name text, version text, size bigint NOT NULL, manifest text NOT NULL, PRIMARY KEY (name, version));

-- The trade system's customer settings that the synchroniser reads itself (MoriaDbHandler.KontrolaNIP):
-- 1, tax numbers need not be unique.
CREATE SCHEMA IF NOT EXISTS ModelDanychContainer;
CREATE TABLE IF NOT EXISTS ModelDanychContainer.ParametryPodmiotow (PrzestrzegajUnikalnosciNIPu int NOT NULL);
INSERT INTO ModelDanychContainer.ParametryPodmiotow SELECT 1 WHERE NOT EXISTS (SELECT 1 FROM ModelDanychContainer.ParametryPodmiotow);
