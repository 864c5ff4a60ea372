-- Sample vehicle database (dados.db3) for tests and tries: the global tables as the ORM maps the persistent
-- classes of Raven.ScannerDiesel.Dados (table = class or [Persistent] name, column = property name, reference =
-- key of the referenced row, many-to-many = table named after the association with one key column per side).
CREATE TABLE "Montadora" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Nome" nvarchar(100) NULL, "Logo" nvarchar(100) NULL, "Tipo" integer NOT NULL DEFAULT 0,
  "Estadual" nvarchar(2) NULL);
CREATE TABLE "Modelo" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "NomeGenerico" nvarchar(50) NULL, "Nome" nvarchar(50) NULL,
  "AnoInicial" integer NOT NULL DEFAULT 0, "AnoFinal" integer NOT NULL DEFAULT 0, "Conector" nvarchar(20) NULL,
  "Motor" nvarchar(50) NULL, "LocalConector" nvarchar(100) NULL, "Montadora" integer NULL);
CREATE TABLE "TipoSistema" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Nome" nvarchar(100) NULL, "Injecao" bit DEFAULT 0);
CREATE INDEX "IX_TipoSistema_Injecao_Unico" ON "TipoSistema" ("Injecao");
CREATE TABLE "Sistema" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Nome" nvarchar(50) NULL, "Informacoes" nvarchar(50) NULL,
  "NomeEnum" nvarchar(50) NULL, "CRCFirmware" nvarchar(8) NULL, "TamanhoFirmware" integer NOT NULL DEFAULT 0,
  "NomeEnumLegado" nvarchar(50) NULL, "Disponivel" bit DEFAULT 0, "VersaoMinima" nvarchar(20) NULL,
  "DataAtualizacao" datetime NOT NULL DEFAULT '1753-01-01 00:00:00', "TipoSistema" integer NULL, "Enumeracao" integer NOT NULL DEFAULT 0);
CREATE TABLE "Grupo" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Nome" nvarchar(100) NULL, "NomeUrl" nvarchar(100) NULL UNIQUE,
  "MegaBloco" integer NULL, "MegaBlocoRequerido" integer NULL, "Tipo" integer NOT NULL DEFAULT 0);
CREATE TABLE "Diagrama" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Arquivo" nvarchar(100) NULL, "Sistema" integer NULL);
CREATE TABLE "Conector" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Arquivo" nvarchar(100) NULL, "Sistema" integer NULL);
CREATE TABLE "ArquivoDeFalhas" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Nome" nvarchar(100) NULL, "Sintomas" bit DEFAULT 0);
CREATE TABLE "Arquivos_Sistemas" ("Oid" INTEGER PRIMARY KEY AUTOINCREMENT, "Posicao" integer NOT NULL DEFAULT 0,
  "Sistemas" integer NULL, "ArquivosDeFalhas" integer NULL);
CREATE TABLE "Sistemas_Modelos" ("OID" INTEGER PRIMARY KEY AUTOINCREMENT, "Modelos" integer, "Sistemas" integer);
CREATE TABLE "Modelo_Diagramas" ("OID" INTEGER PRIMARY KEY AUTOINCREMENT, "Diagramas" integer, "Modelos" integer);
CREATE TABLE "Modelo_Conectores" ("OID" INTEGER PRIMARY KEY AUTOINCREMENT, "Conectores" integer, "Modelos" integer);
CREATE TABLE "Grupos_Sistemas" ("OID" INTEGER PRIMARY KEY AUTOINCREMENT, "Grupos" integer, "Sistemas" integer);

INSERT INTO "Montadora" VALUES (1, 'Fiat', 'fiat', 0, NULL), (2, 'Volkswagen', 'volkswagen', 4, NULL), (3, 'Genérico OBD', 'generico_obd', 0, NULL);
INSERT INTO "TipoSistema" VALUES (1, 'Injeção Eletrônica', 1), (2, 'Freios ABS', 0);
-- LocalConector: grid codes of where the connector is (ConectarPresenter: letters before J on the panel, J and after in the engine bay).
INSERT INTO "Modelo" VALUES
  (1, 'Palio', 'Palio', 2008, 2015, 'OBD2', '1.4 8V Flex', 'B3', 1),
  (2, 'Siena', 'Siena', 2010, 2016, 'OBD2', '1.4 8V Flex', 'B3', 1),
  (3, 'Constellation', 'Constellation 24.250', 2006, 2011, 'OBD2', 'MWM 6 cil.', 'C2,K4', 2);
-- NomeEnum maps a system to the kernel and simulator code (Kernel.Dados.GetCodigoSistema, src/Simulador).
INSERT INTO "Sistema" VALUES
  (1, 'Fiat Marelli 7GF', 'Injeção flex', 'Sist_Fiat_Marelli7GF', NULL, 0, 'Sist_Fiat_Marelli7GF', 1, NULL, '2020-01-01 00:00:00', 1, 1),
  (2, 'VW EDC07 6 cil.', 'Injeção diesel', 'Sist_Volks_BRAROTIA_EDC07_6Cil', NULL, 0, 'Sist_Volks_BRAROTIA_EDC07_6Cil', 1, NULL, '2020-01-01 00:00:00', 1, 2),
  (3, 'Fiat ABS', 'Freios', 'Sist_Fiat_ABS', NULL, 0, NULL, 0, NULL, '2020-01-01 00:00:00', 2, 1);
INSERT INTO "Grupo" VALUES (1, 'Fiat Otto', '101', 1, NULL, 0), (2, 'VW Diesel', '201', 4, NULL, 1);
INSERT INTO "Sistemas_Modelos" ("Modelos", "Sistemas") VALUES (1, 1), (2, 1), (1, 3), (3, 2);
INSERT INTO "Grupos_Sistemas" ("Grupos", "Sistemas") VALUES (1, 1), (1, 3), (2, 2);
INSERT INTO "ArquivoDeFalhas" VALUES (1, 'Falhas_Marelli7GF', 0), (2, 'Sintomas_Marelli7GF', 1), (3, 'Falhas_EDC07', 0);
INSERT INTO "Arquivos_Sistemas" ("Posicao", "Sistemas", "ArquivosDeFalhas") VALUES (1, 1, 1), (2, 1, 2), (1, 2, 3);
