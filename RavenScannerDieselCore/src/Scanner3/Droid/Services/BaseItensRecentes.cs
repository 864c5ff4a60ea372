/*
 * Stores and restores a list of recently used ItemRecente entries as one Base64 string under a
 * fixed key in a private Android SharedPreferences file, whose name is given by each subclass.
 * SalvarItens packs the list into a versioned binary layout, and CarregarItens unpacks it, reading
 * both layout 1 and layout 2. CarregarLista loads from preferences only on its first call and
 * afterwards returns the same cached list object. SalvarLista writes to preferences but does not
 * replace that cached list.
 */
using Android.Content;
using Android.OS;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scanner3.Droid.Services
{
    public abstract class BaseItensRecentes : IItensRecentes
    {
        private const String Sistemas = "Sistemas";
        /// <summary>
        /// Resolved once in the constructor, so Aplicativo.Instance must already hold an
        /// AplicativoAndroid with its MainActivity set before any subclass is built.
        /// </summary>
        private ISharedPreferences preferences;
        private List<ItemRecente> sistemasRecentes;

        protected BaseItensRecentes(String PreferencesFileName)
        {
            preferences = ((AplicativoAndroid)Aplicativo.Instance).MainActivity.GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
        }

        public List<ItemRecente> CarregarLista()
        {
            // The null-coalescing assignment makes the first call load and cache, and every later
            // call returns that same instance.
            return sistemasRecentes ?? (sistemasRecentes = CarregarItens());
        }

        public void SalvarLista(List<ItemRecente> Sistemas)
        {
            SalvarItens(Sistemas);
        }

        private List<ItemRecente> CarregarItens()
        {
            var Recentes = new List<ItemRecente>();
            // A missing key yields null, which skips decoding and returns an empty list.
            var Itens = preferences.GetString(Sistemas, null);
            if (Itens != null)
            {
                try
                {
                    {
                        var Dados = Convert.FromBase64String(Itens);
                        var Stream = new MemoryStream(Dados);
                        var Reader = new BinaryReader(Stream);
                        // Layout 1 stores the two years as one string, and any other version
                        // number is read as two Int32 values.
                        int Versao = Reader.ReadInt32();
                        var Tamanho = Reader.ReadInt32();
                        // Tamanho comes from the stored data, so the loop trusts it and stops
                        // early only if a read throws.
                        for (int i = 0; i < Tamanho; i++)
                        {
                            var Recente = new ItemRecente();
                            Recente.Sistema = Reader.ReadString();
                            Recente.Montadora = Reader.ReadString();
                            Recente.Modelo = Reader.ReadString();
                            Recente.Motor = Reader.ReadString();
                            if (Versao==1)
                            {
                                // Digits 0–1 give the first year and digits 3–4 give the second,
                                // and index 2 is skipped. For "98" and "05", 98 > 70 gives 1998
                                // and 5 gives 2005; a value of exactly 70 maps to 2070.
                                String anos = Reader.ReadString();
                                var anoIni = int.Parse(anos.Substring(0, 2));
                                var anoFim = int.Parse(anos.Substring(3, 2));
                                Recente.AnoInicial = anoIni + (anoIni > 70 ? 1900 : 2000);
                                Recente.AnoFinal = anoFim + (anoFim > 70 ? 1900 : 2000);
                            } else
                            {
                                Recente.AnoInicial = Reader.ReadInt32();
                                Recente.AnoFinal = Reader.ReadInt32();
                            }
                            // Logo is read last in both layouts, matching the order SalvarItens
                            // writes.
                            Recente.Logo = Reader.ReadString();
                            Recentes.Add(Recente);
                        }
                        Reader.Close();
                        Stream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
            // On any decoding error the empty catch keeps the entries added before the failure, so
            // the result may be partial or empty.
            return Recentes;
        }

        private void SalvarItens(List<ItemRecente> itens)
        {
            var Stream = new MemoryStream();
            var Writer = new BinaryWriter(Stream);
            // Always writes layout 2, so once a list is saved again, layout 1 data is replaced.
            Writer.Write(2);                // Versão Dados
            Writer.Write(itens.Count);      // Quantidade de Registros
            foreach (var Recente in itens)
            {
                // The field order here must match the read order in CarregarItens exactly.
                Writer.Write(Recente.Sistema);
                Writer.Write(Recente.Montadora);
                Writer.Write(Recente.Modelo);
                Writer.Write(Recente.Motor);
                Writer.Write(Recente.AnoInicial);
                Writer.Write(Recente.AnoFinal);
                Writer.Write(Recente.Logo);
            }
            // The writer is closed before ToArray so that everything written is in the stream's
            // bytes; MemoryStream.ToArray still works after close.
            Writer.Close();
            var Itens = Convert.ToBase64String(Stream.ToArray());
            var Edit = preferences.Edit();
            Edit.PutString(Sistemas, Itens);
            // Commit writes synchronously before returning.
            Edit.Commit();
        }
    }
}
