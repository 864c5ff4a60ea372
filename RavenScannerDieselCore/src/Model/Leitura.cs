/*
 * Represents one reading decoded from a hex record: Parse cuts the string into fixed-width hex
 * fields, and the setters fill in derived state as values arrive. Setting Identificador pulls
 * group priority, group and description from the Dados singleton. Setting Valor recomputes
 * ForaDeEspecificacoes against the limits already stored, so the limits must be assigned before
 * the value.
 */
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Kernel;
using System;

namespace Raven.ScannerDiesel.Core.Model
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class Leitura :
        BaseNotifyPropertyChanged
    {

        private int _Identificador;
        private int _Index;
        private int _CasasDecimais;
        private int _ValorMinimo;
        private int _ValorMaximo;
        private int _Unidade;
        private int? _Valor;
        private int _PrioridadeGrupo;
        private string _Grupo;
        private string _Descricao;
        private bool _Ativa;
        private bool _ForaDeEspecificacoes;
        private bool _ValorAtualizado;
        private bool _Favorita;

        /// <summary>
        /// The three lookups run on every assignment, because they do not depend on
        /// ChangeProperty's result, and they read the backing field just stored.
        /// </summary>
        public int Identificador
        {
            get => _Identificador;
            set
            {
                ChangeProperty(ref _Identificador, value);

                PrioridadeGrupo = Dados.Instance.GetPrioridadeGrupoLeitura(_Identificador);
                Grupo = Dados.Instance.GetGrupoLeitura(_Identificador);
                Descricao = Dados.Instance.GetDescricaoLeitura(_Identificador);
            }
        }

        public int Index
        {
            get => _Index;
            set => ChangeProperty(ref _Index, value);
        }

        public int CasasDecimais
        {
            get => _CasasDecimais;
            set => ChangeProperty(ref _CasasDecimais, value);
        }

        public int ValorMinimo
        {
            get => _ValorMinimo;
            set => ChangeProperty(ref _ValorMinimo, value);
        }

        public string ValorMinimoFormatado => LeiturasHelper.FormataValor(ValorMinimo, Unidade, CasasDecimais, " ");

        public int ValorMaximo
        {
            get => _ValorMaximo;
            set => ChangeProperty(ref _ValorMaximo, value);
        }

        public string ValorMaximoFormatado => LeiturasHelper.FormataValor(ValorMaximo, Unidade, CasasDecimais, " ");

        public int Unidade
        {
            get => _Unidade;
            set => ChangeProperty(ref _Unidade, value);
        }

        public int? Valor
        {
            get => _Valor;
            set
            {
                // The flag is recomputed only when ChangeProperty returns true. int.MaxValue in
                // either limit means there is no range, so the flag becomes false. A null Valor
                // also gives false, because lifted comparisons with null are false. Example:
                // limits 100 and 200 with Valor 250 give true. The flag is not recomputed when the
                // limits change later.
                if (ChangeProperty(ref _Valor, value, nameof(Valor), nameof(ValorFormatado)))
                    ForaDeEspecificacoes = (ValorMinimo != int.MaxValue && ValorMaximo != int.MaxValue && (Valor < ValorMinimo || Valor > ValorMaximo));
            }
        }

        public string ValorFormatado => LeiturasHelper.FormataValor(Valor, Unidade, CasasDecimais, " ");

        public int PrioridadeGrupo
        {
            get => _PrioridadeGrupo;
            set => ChangeProperty(ref _PrioridadeGrupo, value);
        }

        public string Grupo
        {
            get => _Grupo;
            set => ChangeProperty(ref _Grupo, value);
        }

        public string Descricao
        {
            get => _Descricao;
            set => ChangeProperty(ref _Descricao, value);
        }

        public bool Ativa
        {
            get => _Ativa;
            set => ChangeProperty(ref _Ativa, value);
        }

        public bool ForaDeEspecificacoes
        {
            get => _ForaDeEspecificacoes;
            set => ChangeProperty(ref _ForaDeEspecificacoes, value);
        }

        public bool ValorAtualizado
        {
            get => _ValorAtualizado;
            set => ChangeProperty(ref _ValorAtualizado, value);
        }

        public bool Favorita
        {
            get => _Favorita;
            set => ChangeProperty(ref _Favorita, value);
        }

        /// <summary>
        /// Reads four hex digits as Identificador and two as CasasDecimais, then branches on
        /// length. A 16-character record has no limits: both are set to int.MaxValue before Unidade
        /// and Valor, so the Valor setter sees that marker. Any other length is read as an 8-digit
        /// minimum, an 8-digit maximum and a 2-digit unit, and Valor stays null. Eight-digit fields
        /// are two's complement, so FFFFFFFF gives -1. Example: 00100203000000FF gives
        /// Identificador 16, CasasDecimais 2, Unidade 3 and Valor 255. Input that is too short
        /// throws from Substring, and non-hex digits throw FormatException.
        /// </summary>
        public static Leitura Parse(string Dados)
        {
            var leitura = new Leitura
            {
                Identificador = Convert.ToInt32(Dados.Substring(0, 4), 16),
                CasasDecimais = Convert.ToInt32(Dados.Substring(4, 2), 16)
            };

            //leituras de estado possuem 16 caracteres, pois não enviam valores mínimo e máximo
            if (Dados.Length == 16)
            {
                leitura.ValorMinimo = int.MaxValue;
                leitura.ValorMaximo = int.MaxValue;
                leitura.Unidade = Convert.ToInt32(Dados.Substring(6, 2), 16);
                leitura.Valor = Convert.ToInt32(Dados.Substring(8, 8), 16);
            }
            else
            {
                leitura.ValorMinimo = Convert.ToInt32(Dados.Substring(6, 8), 16);
                leitura.ValorMaximo = Convert.ToInt32(Dados.Substring(14, 8), 16);
                leitura.Unidade = Convert.ToInt32(Dados.Substring(22, 2), 16);
            }

            return leitura;
        }

    }
}
