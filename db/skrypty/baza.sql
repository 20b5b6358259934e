-- Creates the shop database: the folder of the scripts that 015 CreateScripts reads (Global.ScriptPath):
-- this file, then obiekty/*.sql, which are the database's own scripts (db/*.sql) in name order.
-- CreateScripts puts the new database's name in place of [nazwaBazy].
CREATE DATABASE [nazwaBazy] ENCODING 'UTF8' TEMPLATE template0 LC_COLLATE 'C' LC_CTYPE 'C'
