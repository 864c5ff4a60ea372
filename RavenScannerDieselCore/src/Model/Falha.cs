using System;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa as informações de uma determinada falha de diagnóstico.
    /// </summary>
    public class Falha : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Filled from the first '#' field, which is read as hexadecimal. For example, "1F" gives
        /// 31.
        /// </summary>
        private int _Situacao;
        /// <summary>
        /// Obtém o status de ativação da falha.
        /// </summary>
        public int Situacao { get { return _Situacao; } private set { ChangeProperty(ref _Situacao, value); } }

        private string _Codigo;
        /// <summary>
        /// Obtém o código da falha.
        /// </summary>
        public string Codigo { get { return _Codigo; } private set { ChangeProperty(ref _Codigo, value); } }

        private string _CodigoExibicao;
        /// <summary>
        /// Obtém o código da falha que será exibido ao usuário.
        /// </summary>
        public string CodigoExibicao { get { return _CodigoExibicao; } private set { ChangeProperty(ref _CodigoExibicao, value); } }


        private string _CodigoSintoma;
        public string CodigoSintoma { get { return _CodigoSintoma; } private set { ChangeProperty(ref _CodigoSintoma, value); } }

        private string _Descricao;
        /// <summary>
        /// Obtém a descrição da falha.
        /// </summary>
        public string Descricao { get { return _Descricao; } private set { ChangeProperty(ref _Descricao, value); } }

        private bool _Desconhecido;
        /// <summary>
        /// Obtém o valor que indica falha é desconhecida.
        /// </summary>
        public bool Desconhecido { get { return _Desconhecido; } set { ChangeProperty(ref _Desconhecido, value); } }

        /// <summary>
        /// Processa um conjunto de bytes de uma falha e a transforma uma instancia de <see cref="Falha"/>.
        /// </summary>
        /// <param name="Dados">A string contendo os dados da falha em hexadecimal</param>
        /// <returns>A instância de <see cref="Falha"/>.</returns>
        public static Falha Parse(string Dados)
        {
            // Dados must hold at least two '#'-separated fields, as in "status#code" or
            // "status#code#symptom". With fewer fields, split[1] throws.
            FalhasService FS = Aplicativo.Instance.GetService<FalhasService>();
            IStringsService SS = Aplicativo.Instance.GetService<IStringsService>();

            string[] split = Dados.Split('#');

            string FullCode = split[1];
            string Symptom = null;

            {
                int Number;
                // A numeric code is normalized, so "0123" becomes "123" and lookups and Codigo use
                // that form. FullCode keeps the original text for display.
                if (int.TryParse(split[1], out Number))
                    split[1] = Number.ToString();
            }

            if (split.Length > 2)
                Symptom = split[2];

            // The normalized code is tried first, then the code as written.
            string Descricao = FS[split[1]] ?? FS[FullCode];

            // In debug mode an unknown code gets a placeholder description, so it is never marked
            // Desconhecido.
            if (Aplicativo.Instance.DebugMode && Descricao == null)
                Descricao = "Falha " + FullCode;

            bool Desconhecido = false;

            // The symptom is appended only for known faults. An unknown fault keeps just the code
            // in CodigoExibicao.
            if (Descricao == null)
            {
                Desconhecido = true;
                Descricao = SS.GetString("falhas_erroDesconhecido");
            }
            else if (Symptom != null)
            {
                // Shown as code/symptom. For example, "0123#45" becomes "0123/45".
                FullCode = FullCode + "/" + Symptom;

                string Sintoma;
                if (FS.Sintomas.TryGetValue(Symptom, out Sintoma))
                    Descricao = Descricao + Environment.NewLine + Sintoma;
                else if (Aplicativo.Instance.DebugMode)
                    Descricao = Descricao + Environment.NewLine + "Sintoma " + Symptom;
            }

            return new Falha()
            {
                Situacao = Convert.ToInt32(split[0], 16),
                Codigo = split[1],
                CodigoExibicao = FullCode,
                CodigoSintoma = Symptom,
                Desconhecido = Desconhecido,
                Descricao = Descricao
            };
        }
    }
}
