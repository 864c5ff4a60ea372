/*
 * Attribute holding a name, a flag and alternative strings, all set once by a constructor and
 * exposed through get-only properties.
 */
namespace Raven.ScannerDiesel.Core.Services {
    using System;
    using System.Collections.Concurrent;


    using Xamarin.Forms;

    internal class ComandoBTAttribute : Attribute {

        public string Nome { get; }
        public bool TrataComandoInexistente { get; }
        public string[] Alternativas { get; }

        /// <summary>
        /// Through params, omitting alternatives gives an empty array, not null.
        /// </summary>
        public ComandoBTAttribute(string Nome, bool TrataComandoInexistente, params string[] Alternativas) {
            this.Nome = Nome;
            this.Alternativas = Alternativas;
            this.TrataComandoInexistente = TrataComandoInexistente;
        }
        /// <summary>
        /// Shorter form that sets TrataComandoInexistente to false.
        /// </summary>
        public ComandoBTAttribute(string Nome, params string[] Alternativas) : this(Nome, false, Alternativas) {
        }
    }
}
