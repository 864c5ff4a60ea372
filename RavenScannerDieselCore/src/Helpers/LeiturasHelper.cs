using NLog;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using System;

namespace Raven.ScannerDiesel.Core.Helpers
{
    public static class LeiturasHelper
    {
        public static string FormataValor(int? Valor, int Unidade, int CasasDecimais, string ValorNulo = " ")
        {
            // int.MaxValue and int.MinValue are treated like a missing reading and return
            // ValorNulo, which defaults to a single space.
            if ((Valor is null) || (Valor == int.MaxValue) || (Valor == int.MinValue))
                return ValorNulo;

            if (Unidade == Kernel.Dados.Instance.IDUnidadeEstado)
            {
                return FormataEstado(Valor.Value);
            }
            else if (Unidade == Kernel.Dados.Instance.IDUnidadeNibble)
            {
                // Pads on the left and keeps the last four characters, so 18 becomes "0018" and
                // then "001-", with every 8 replaced by "-".
                return ("0000" + Valor.ToString()).Substring(Valor.ToString().Length).Replace("8", "-");
            }
            else if (Unidade == Kernel.Dados.Instance.IDUnidadeBinario)
            {
                // Same padding as the nibble case but to eight characters, so 101 becomes
                // "00000101".
                return ("00000000" + Valor.ToString()).Substring(Valor.ToString().Length).Replace("8", "-");
            }
            else if ((Unidade >= Kernel.Dados.Instance.IDUnidadeAsciiInicial) && (Unidade <= Kernel.Dados.Instance.IDUnidadeAsciiFinal))
            {
                // ConverteASC reads four two-character pairs, so it needs at least eight hex
                // characters.
                return ConverteASC(IntExtensions.ToHexString(Valor.Value, 8));
            }
            else if (Unidade == Kernel.Dados.Instance.IDUnidadeHoraMinSeg)
            {
                return ConverteHora(Valor.Value);
            }
            else if (Unidade == Kernel.Dados.Instance.IDUnidadeDiaMesAno)
            {
                return ConverteData(Valor.Value);
            }
            else if (Unidade == Kernel.Dados.Instance.IDUnidadeDiaMesAno2)
            {
                return ConverteData2(Valor.Value);
            }
            else
            {
                var texto = FormataValor(Valor.Value, CasasDecimais);
                return texto + " " + GetUnidade(Unidade);
            }
        }

        private static string ConverteHora(int valor)
        {
            // Uses the lower three bytes from high to low, so 0x000C1E05 gives "12:30:05"; the top
            // byte is ignored.
            return string.Format("{0:00}:{1:00}:{2:00}", (valor & 0x00FF0000) >> 16, (valor & 0x0000FF00) >> 8, (valor & 0x000000FF));
        }

        private static string ConverteData(int valor)
        {
            // Lays out the top byte, the next byte and the low 16 bits as a four-digit field, so
            // 0x0102000A gives "01/02/0010".
            return string.Format("{0:00}/{1:00}/{2:0000}", (valor & 0xFF000000) >> 24, (valor & 0x00FF0000) >> 16, (valor & 0x0000FFFF));
        }

        private static string ConverteData2(int valor)
        {
            // Uses the lower three bytes as two-digit fields, so 0x00010203 gives "01/02/03".
            return string.Format("{0:00}/{1:00}/{2:00}", (valor & 0x00FF0000) >> 16, (valor & 0x0000FF00) >> 8, (valor & 0x000000FF));
        }

        private static string ConverteASC(string Valor)
        {
            int x1 = Convert.ToInt32(Valor.Substring(0, 2), 16);
            int x2 = Convert.ToInt32(Valor.Substring(2, 2), 16);
            int x3 = Convert.ToInt32(Valor.Substring(4, 2), 16);
            int x4 = Convert.ToInt32(Valor.Substring(6, 2), 16);

            // Bytes are taken from the most significant down; a byte that is not printable adds
            // nothing, so the result can be shorter than four characters.
            return GetChar(x1) + GetChar(x2) + GetChar(x3) + GetChar(x4);
        }

        private static string GetChar(int ASC)
        {
            if (ASC >= 32 && ASC <= 126)
                return ((char)ASC).ToString();

            return "";
        }      

        private static string FormataValor(int Valor, int CasasDecimais)
        {
            if (CasasDecimais == 0)
                return ((int)Valor).ToString();

            // Divides by a power of ten and fixes the number of decimal places, so 1234 with 2
            // decimals gives "12.34"; the separator follows the current culture.
            return ((Valor) / Math.Pow(10, CasasDecimais)).ToString("0." + new string('0', CasasDecimais));
        }

        private static string FormataEstado(int Valor)
        {
            var strings = Aplicativo.Instance.GetService<Core.Services.IStringsService>();

            // A value outside the valid state range gets the generic unknown-description text
            // instead of a per-state key.
            if (Valor >= Kernel.Dados.Instance.EstadoValidoMin && Valor <= Kernel.Dados.Instance.EstadoValidoMax)
            {
                return strings.GetString(Kernel.Dados.Instance.Prefixo + "estados_" + Valor.ToString());
            }
            else
            {
                return strings.GetString("leituras_descricaoDesconhecido");
            }
        }

        private static string GetUnidade(int Unidade)
        {
            var strings = Aplicativo.Instance.GetService<Core.Services.IStringsService>();

            // A unit id outside the known range gets the generic unknown-unit text.
            if (Unidade >= Kernel.Dados.Instance.IDUnidadeMin && Unidade <= Kernel.Dados.Instance.IDUnidadeMax)
            {
                return strings.GetString(Kernel.Dados.Instance.Prefixo + "unidades_" + Unidade.ToString());
            }
            else
            {
                return strings.GetString("unidades_desconhecido");
            }
        }
    }
}
