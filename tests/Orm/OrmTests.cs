/*
 * Checks the XPO data layer over SQLite files, in a fresh temporary folder for each test. The
 * global store is opened from a sample vehicle database, and the user store is created or repaired
 * on open. TestDatabase builds both stores through the extended SQLite provider. Open points
 * TestDatabase's static Folder at a new folder, writes the sample dados.db3 there and constructs
 * the database. TableSql reads back the CREATE statement SQLite kept for a user table, so the
 * tests can check column types and defaults. The tests insert, query, update and delete through
 * units of work and check what reaches the files.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using Microsoft.Data.Sqlite;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Dados.Estatisticas;
using Raven.ScannerDiesel.Dados.Osciloscopio;
using Xunit;

namespace Tests.Orm
{
    /// <summary>Opens the stores as the Android head's AndroidDatabase does, under a test folder.</summary>
    class TestDatabase : Database
    {
        /// <summary>
        /// Read by both Create methods during construction, so it must point at the test's folder
        /// before each new TestDatabase; being static, it relies on the assembly's disabled test
        /// parallelization.
        /// </summary>
        internal static string Folder;

        protected override IDataStore CreateGlobalStore(ReflectionDictionary Schema)
        {
            // With AutoCreateOption.None, dados.db3 must already exist; when it is missing,
            // opening throws UnableToOpenDatabaseException, as the second test checks.
            var provider = (ExtendedSQLiteConnectionProvider)XpoDefault.GetConnectionProvider(
                ExtendedSQLiteConnectionProvider.GetConnectionString(Path.Combine(Folder, "dados.db3")), AutoCreateOption.None);
            provider.InitializeSchema(Schema);
            return provider;
        }

        protected override IDataStore CreateUserStore(ReflectionDictionary Schema)
        {
            string path = Path.Combine(Folder, "user.db3");
            string database = ExtendedSQLiteConnectionProvider.GetConnectionString(path);
            ExtendedSQLiteConnectionProvider provider;
            // Only UnableToOpenDatabaseException is handled: the unreadable file is deleted and
            // opened again, so a new database and schema take its place. Any other exception
            // propagates.
            try { provider = (ExtendedSQLiteConnectionProvider)XpoDefault.GetConnectionProvider(database, AutoCreateOption.DatabaseAndSchema); }
            catch (UnableToOpenDatabaseException)
            {
                File.Delete(path);
                provider = (ExtendedSQLiteConnectionProvider)XpoDefault.GetConnectionProvider(database, AutoCreateOption.DatabaseAndSchema);
            }
            provider.InitializeSchema(Schema);
            return provider;
        }
    }

    public class OrmTests
    {
        /// <summary>
        /// With sample false, no dados.db3 is written, and constructing the database fails on the
        /// global store.
        /// </summary>
        static Database Open(bool sample = true)
        {
            TestDatabase.Folder = Path.Combine(Path.GetTempPath(), "orm-tests", Guid.NewGuid().ToString("N"));
            if (sample) SampleDatabase.Create(Path.Combine(TestDatabase.Folder, "dados.db3"));
            return new TestDatabase();
        }

        static string TableSql(string table)
        {
            // Pooling is off, so disposing the connection really closes user.db3 instead of
            // leaving it held in a pool.
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(TestDatabase.Folder, "user.db3") + ";Pooling=False"))
            {
                c.Open();
                using (SqliteCommand command = c.CreateCommand())
                {
                    // sqlite_master keeps each table's CREATE text in its sql column;
                    // ExecuteScalar gives null when no table has that name.
                    command.CommandText = "SELECT sql FROM sqlite_master WHERE name = $n";
                    command.Parameters.AddWithValue("$n", table);
                    return (string)command.ExecuteScalar();
                }
            }
        }

        [Fact]
        public void UserDatabase_IsCreatedWithTheExtendedProviderSchema()
        {
            Database db = Open();
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                new UsoSistema(uow) { Sistema = "Sist_Fiat_Marelli7GF", Data = DateTime.Now };
                new PerfilOnline(uow) { Nome = "Oficina" };
                uow.CommitChanges();
            }
            string uso = TableSql("UsoSistema");
            // The columns must carry the extended provider's types: Conexoes integer with default
            // 0 and not null, Duracao a nullable double, and PerfilOnline an autoincrement integer
            // key.
            Assert.Contains("\"Conexoes\" integer DEFAULT 0 NOT NULL", uso);
            Assert.Contains("\"Duracao\" double NULL", uso);
            Assert.Contains("\"Oid\" INTEGER PRIMARY KEY AUTOINCREMENT", TableSql("PerfilOnline"));
        }

        [Fact]
        public void UserDatabase_MissingColumnIsAdded_AndUnreadableFileIsReplaced()
        {
            TestDatabase.Folder = Path.Combine(Path.GetTempPath(), "orm-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(TestDatabase.Folder);
            // The order matters: this construction fails because the sample file is written only
            // afterwards.
            Assert.Throws<UnableToOpenDatabaseException>(() => new TestDatabase());   // no dados.db3: opened with AutoCreateOption.None
            SampleDatabase.Create(Path.Combine(TestDatabase.Folder, "dados.db3"));
            // Plain text in user.db3 makes the user store's first open fail, so CreateUserStore
            // replaces the file.
            File.WriteAllText(Path.Combine(TestDatabase.Folder, "user.db3"), "not a database, not a database, not a database, not a database, not a database, not a database, not a database");
            Database db = new TestDatabase();
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(TestDatabase.Folder, "user.db3") + ";Pooling=False"))
            {
                c.Open();
                using (SqliteCommand command = c.CreateCommand())
                {
                    // ErroPrograma is made by hand with only Oid and Serial, so the commit below
                    // finds Erro and VersaoApp missing and has to add them.
                    command.CommandText = "CREATE TABLE \"ErroPrograma\" (\"Oid\" char(36) NOT NULL PRIMARY KEY, \"Serial\" integer)";
                    command.ExecuteNonQuery();
                }
            }
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                new ErroPrograma(uow) { Erro = "falha", VersaoApp = "1.0" };
                uow.CommitChanges();
            }
            Assert.Contains("\"VersaoApp\" nvarchar(100) NULL", TableSql("ErroPrograma"));
            using (var uow = new UnitOfWork(db.UserDataLayer))
                Assert.Equal("falha", new XPCollection<ErroPrograma>(uow)[0].Erro);
        }

        [Fact]
        public void Statistics_AreInsertedFoundUpdatedAndDeleted()
        {
            Database db = Open();
            Guid oid;
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                var uso = new UsoSistema(uow) { Sistema = "Sist_Volks_BRAROTIA_EDC07_6Cil", Data = new DateTime(2024, 5, 1, 10, 0, 0) };
                new ErroAjuste(uow) { Ajuste = "Aj_Marcha_Lenta", Dados = "{}" };
                uow.CommitChanges();
                oid = uso.Oid;
            }
            Assert.NotEqual(Guid.Empty, oid);
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                // Casting the Guid to CriteriaOperator makes == build a criterion on Oid instead
                // of comparing values.
                var uso = uow.FindObject<UsoSistema>(UsoSistema.Fields.Oid == (CriteriaOperator)oid);
                // Within one unit of work, both criteria yield the identical cached object;
                // Conexoes matches 0 because it was never set.
                Assert.Same(uso, uow.FindObject<UsoSistema>(UsoSistema.Fields.Sistema == "Sist_Volks_BRAROTIA_EDC07_6Cil" & UsoSistema.Fields.Conexoes == 0));
                uso.Duracao = TimeSpan.FromMinutes(3);
                uso.Conexoes = 2;
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                UsoSistema uso = uow.FindObject<UsoSistema>(UsoSistema.Fields.Oid == (CriteriaOperator)oid);
                // Duracao is nullable, hence .Value; the tuple checks the update and the unchanged
                // date together.
                Assert.Equal((TimeSpan.FromMinutes(3), 2, new DateTime(2024, 5, 1, 10, 0, 0)), (uso.Duracao.Value, uso.Conexoes, uso.Data));
                // DeleteObjectOnRemove makes Remove delete the row on commit instead of only
                // dropping it from the collection.
                var erros = new XPCollection<ErroAjuste>(uow) { DeleteObjectOnRemove = true };
                erros.Load();
                Assert.Equal("Aj_Marcha_Lenta", erros[0].Ajuste);
                erros.Remove(erros[0]);
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(db.UserDataLayer))
                Assert.Equal(0, new XPCollection<ErroAjuste>(uow).Count);
        }

        [Fact]
        public void References_AreQueriedWithLinq_CommittedTwice_AndReadableAfterDispose()
        {
            Database db = Open();
            Referencia edited;
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                edited = new Referencia(uow) { Marca = "Fiat", Modelo = "Palio", Status = StatusReferencia.Online };
                new Referencia(uow) { Marca = "Fiat", Modelo = "Uno" };
                new Referencia(uow) { Marca = "Volkswagen", Modelo = "Gol" };
                uow.CommitChanges();
                edited.Modelo = "Siena";
                // The second commit on the same unit of work updates the Palio row, inserted by
                // the first, to Siena.
                uow.CommitChanges();
            }
            // Oid here is an integer key that the database assigns on insert, so it is above 0
            // only after commit.
            Assert.True(edited.Oid > 0);
            using (var uow = new UnitOfWork(db.UserDataLayer))
            {
                Assert.Equal(new[] { "Fiat", "Volkswagen" }, new XPQuery<Referencia>(uow).OrderBy(r => r.Marca).Select(r => r.Marca).Distinct().ToList());
                Assert.Equal(new[] { "Siena", "Uno" }, uow.Query<Referencia>().Where(r => r.Marca == "Fiat").OrderBy(r => r.Modelo).Select(r => r.Modelo).ToList());
                uow.FindObject<Referencia>(Referencia.Fields.Oid == edited.Oid).Delete();
                uow.CommitChanges();
            }
            Referencia kept;
            using (var uow = new UnitOfWork(db.UserDataLayer))
                kept = new XPQuery<Referencia>(uow).Where(r => r.Marca == "Fiat").ToList().Single();
            // Uno's Status was never set, so it reads back as Local.
            Assert.Equal(("Uno", StatusReferencia.Local), (kept.Modelo, kept.Status));
        }

        [Fact]
        public void SampleDatabase_IsReadThroughMakersModelsAndSystems()
        {
            Database db = Open();
            using (var uow = new UnitOfWork(db.GlobalDataLayer))
            {
                // The sample database holds three makers, listed here in name order.
                Assert.Equal(new[] { "Fiat", "Genérico OBD", "Volkswagen" }, uow.Query<Montadora>().OrderBy(m => m.Nome).Select(m => m.Nome).ToList());
                Modelo palio = uow.FindObject<Modelo>(Modelo.Fields.Nome == "Palio" & Modelo.Fields.AnoInicial == 2008);
                Assert.Equal("Fiat", palio.Montadora.Nome);
                Assert.Equal(2, palio.Sistemas.Count);
                Sistema injecao = palio.Sistemas.FirstOrDefault(s => s.TipoSistema.Injecao);
                Assert.Equal(("Sist_Fiat_Marelli7GF", "101", Enumeracao.Otto), (injecao.NomeEnum, injecao.Grupos.First().NomeUrl, injecao.Enumeracao));
                Assert.Same(injecao, uow.FindObject<Montadora>(Montadora.Fields.Logo == "fiat").Modelos.Single(m => m.Nome == "Siena").Sistemas[0]);
                // Sorting by descending Posicao puts the symptoms file before the faults file.
                Assert.Equal(new[] { "Sintomas_Marelli7GF", "Falhas_Marelli7GF" },
                    injecao.ArquivosSistemas.OrderByDescending(a => a.Posicao).Select(a => a.ArquivosDeFalhas.Nome).ToArray());
                Assert.Equal(2, injecao.ArquivosDeFalhas.Count);
                Sistema edc = uow.Query<Sistema>().Single(s => s.NomeEnum == "Sist_Volks_BRAROTIA_EDC07_6Cil");
                Assert.Equal(("Constellation", true), (edc.Modelos.Single().NomeGenerico, edc.TipoSistema.Injecao));
            }
        }

        [Fact]
        public void VerificaNulls_StopsTheSaveOfANullNotNullField()
        {
            Database db = Open();
            using (var uow = new UnitOfWork(db.GlobalDataLayer))
            {
                var conector = new Conector(uow);
                // A Conector with a null Arquivo is refused at commit, with the field named in the
                // message, and nothing is saved; once Arquivo is set, the same unit of work
                // commits and gets a key.
                var e = Assert.Throws<InvalidOperationException>(() => uow.CommitChanges());
                Assert.Contains("Arquivo", e.Message);
                Assert.Empty(uow.Query<Conector>().ToList());
                conector.Arquivo = "obd2.png";
                uow.CommitChanges();
                Assert.True(conector.Oid > 0);
            }
        }
    }
}
