/*
 * Keeps the Aplicativo instance passed to its constructor in a private field, and is an IService.
 */
namespace Raven.ScannerDiesel.Core.Services {
    using System.Dynamic;
    using System.Net.Http;


    public class AtualizacaoService : IService {

        private Aplicativo aplicativo;

        public AtualizacaoService(Aplicativo Aplicativo) {
            this.aplicativo = Aplicativo;
        }

        public void VerificaAtualizacao() {
        }
    }
}
