namespace Raven.ScannerDiesel.Core
{
    using Raven.ScannerDiesel.Core.Model.Osciloscopio;
    using Raven.ScannerDiesel.Core.Presenter;
    using Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao;
    using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
    using Raven.ScannerDiesel.Core.Services;
    using Raven.ScannerDiesel.Core.Services.Bluetooth;
    using Raven.ScannerDiesel.Core.ViewsXF;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using NLog;

    /// <summary>
    /// Classe para lidar com informações utilitárias para o funcionamento do Osciloscópio
    /// </summary>
    public static class OsciloscopioUtil
    {
        /// <summary>
        /// Logger para apresentar mensagens de debug
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(OsciloscopioUtil).FullName);

        /// <summary>
        /// Retornar a proporção entre escala atual e escala original
        /// </summary>
        /// <param name="escalaAtual">Escala atual</param>
        /// <param name="escalaOriginal">Escala original</param>
        /// <returns>Proporção</returns>
        public static float ProporcaoEscala(float escalaAtual, float escalaOriginal) => escalaOriginal / escalaAtual;

        /// <summary>
        /// Tensões em milivolts
        /// </summary>
        public static int[] tensoesValor = new int[] { 0, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000 };
        
        /// <summary>
        /// Correntes em miliamperes
        /// </summary>
        public static int[] correntesValor = new int[] { 0, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000 };
        
        /// <summary>
        /// Vetor com os tempos
        /// </summary>
        public static string[] temposString = new string[] { "10us", "25us", "50us", "100us", "250us", "500us", "1ms", "2,5ms", "5ms", "10ms", "25ms", "50ms", "100ms", "250ms", "500ms", "1s", "2,5s", "5s" };
        
        /// <summary>
        /// Vetor com os valores de tempo em microsegundo
        /// </summary>
        public static float[] temposValor = new float[] { 10, 25, 50, 100, 250, 500, 1000, 2500, 5000, 10000, 25000, 50000, 100000, 250000, 500000, 1000000, 2500000, 5000000 };

        /// <summary>
        /// Valor para controlar se já tratou o DC no processo do Teste de Compressão
        /// </summary>
        public static bool ProcessaDC = false;

        /// <summary>
        /// Retornar o texto do tempo pela escala
        /// </summary>
        /// <param name="escala">escala informada</param>
        /// <returns>Texto do tempo</returns>
        public static string RetornaTempo(byte escala) => temposString[escala - 1];

        /// <summary>
        /// Retornar o valor do tempo pela escala e posição
        /// </summary>
        /// <param name="escala">escala informada</param>
        /// <param name="posicao">posição informada</param>
        /// <returns>Texto do tempo</returns>
        public static string RetornaTempo(int escala, int posicao) => FormataTempo(temposValor[escala - 1] / 100.0f * ((posicao / 100.0f) * 800));

        /// <summary>
        /// Retornar o texto da tensão pela escala, modo, e a atenuação.
        /// </summary>
        /// <param name="escala">escala informada</param>
        /// <param name="atenuacaoModo">Atenuação Modo [direta] ou [inversa]</param>
        /// <param name="atenuacao">Atenuação informada</param>
        /// <returns>Texto da tensão</returns>
        public static string RetornaTensao(int escala, int atenuacaoModo, int atenuacao)
        {
            // Mode 1 multiplies by the attenuation, and any other mode divides by it and is shown
            // as a current without fixed decimals. An attenuation of 0 in the dividing mode gives
            // infinity.
            if (atenuacaoModo == 1)
                return FormataTensaoEscala(tensoesValor[escala] * atenuacao);
            else
                return FormataCorrenteSemDecimal((float)tensoesValor[escala] / (float)atenuacao);
        }

        /// <summary>
        /// Formatar o texto do canal selecionado pelo o valor informado
        /// </summary>
        /// <param name="valor">valor informado</param>
        /// <returns>Texto do canal</returns>
        public static string FormataCanalSelecionado(int valor)
        {
            string canal = "";
            switch (valor)
            {
                case 0:
                    canal = "Externo";
                    break;
                case 1:
                    canal = "Ch1";
                    break;
                case 2:
                    canal = "Ch2";
                    break;
                case 3:
                    canal = "Ch3";
                    break;
            }
            return canal;
        }

        /// <summary>
        /// Formatar o texto da tensão a partir de um valor em milivolt
        /// </summary>
        /// <param name="tensao">Valor em milivolt</param>
        /// <returns>Texto da tensão</returns>
        public static string FormataTensao(float tensao)
        {
            string txtTensao = "";
            if (tensao == 0)
                txtTensao = tensao.ToString("f2") + "V";
            else if (tensao > -1000 && tensao < 1000)
                txtTensao = tensao.ToString("f2") + "mV";
            else if (tensao > -1000000 && tensao < 1000000)
                txtTensao = (tensao / 1000).ToString("f2") + "V";
            else
                txtTensao = (tensao / 1000000).ToString("f2") + "kV";
            return txtTensao;
        }

        /// <summary>
        /// Formatar o texto de tensão deltal para a medição
        /// </summary>
        /// <param name="tensao">Valor em milivolt</param>
        /// <param name="strings">Service da string</param>
        /// <returns>Texto da tensão Delta</returns>
        public static string FormataTensaoDelta(IStringsService strings, float tensao) => strings.GetString("oscCursorDelta") + " " + FormataTensao(tensao);

        /// <summary>
        /// Formatar o texto de tempo delta para a medição
        /// </summary>
        /// <param name="tempo">Valor em milisegundo</param>
        /// <param name="strings">Service da string</param>
        /// <returns>Texto da tensão Delta</returns>
        public static string FormataTempoDelta(IStringsService strings, float tempo) => strings.GetString("oscCursorDelta") + " " + FormataTempo(tempo);

        /// <summary>
        /// Formatar o texto da frequância delta para a medida
        /// </summary>
        /// <param name="frequencia">Valor em hertz</param>
        /// <param name="strings">Service da string</param>
        /// <returns>Texto da frequência delta</returns>
        public static string FormataFrequenciaDelta(IStringsService strings, float frequencia) => strings.GetString("oscCursorDelta") + " " + FormataFrequencia(frequencia);

        /// <summary>
        /// Formatar escala da tensão a partir do valor de tensão em milivolt
        /// </summary>
        /// <param name="tensao">Valor em milivolt</param>
        /// <returns>Texto da tensão</returns>
        public static string FormataTensaoEscala(float tensao)
        {
            string txtTensao = "";
            if (tensao == 0)
                txtTensao = tensao.ToString("f2") + "V";
            else if (tensao > -1000 && tensao < 1000)
                txtTensao = tensao.ToString() + "mV";
            else if (tensao < 1000000)
                txtTensao = (tensao / 1000).ToString() + "V";
            else
                txtTensao = (tensao / 1000000).ToString() + "kV";
            return txtTensao;
        }

        /// <summary>
        /// Formatar o texto corrente a partir de um valor em miliamperes
        /// </summary>
        /// <param name="corrente">Valor em mA</param>
        /// <returns>Texto da corrente</returns>
        public static string FormataCorrente(float corrente)
        {
            string txtCorrente = "";
            if (corrente > -1000 && corrente < 1000)
                txtCorrente = corrente.ToString("f2") + "A";
            else
                txtCorrente = (corrente / 1000).ToString("f2") + "kA";
            return txtCorrente;
        }

        /// <summary>
        /// Formatar o texto corrente a partir de um valor em miliamperes, sem as casas decimais
        /// </summary>
        /// <param name="corrente">Valor em mA</param>
        /// <returns>Texto da corrente</returns>
        public static string FormataCorrenteSemDecimal(float corrente)
        {
            string txtCorrente = "";
            if (corrente > -1000 && corrente < 1000)
                txtCorrente = corrente.ToString() + "A";
            else
                txtCorrente = (corrente / 1000).ToString() + "kA";
            return txtCorrente;
        }

        /// <summary>
        /// Formatar o texto do Trigger Status
        /// </summary>
        /// <param name="valor">Valor do Trigger Status</param>
        /// <returns>Texto do Trigger Status</returns>
        public static string FormataTriggerStatus(int valor)
        {
            string[] trigger = { "Parado", "Armando", "Esperando", "Disparado", "Auto", "Scan" };
            // valor must be 0 to 5, or this throws.
            return trigger[valor];
        }

        /// <summary>
        /// Formatar o texto do tempo a partir de um valor em microsegundo
        /// </summary>
        /// <param name="tempo">Valor em microsegundo</param>
        /// <returns>Texto do tempo</returns>
        public static string FormataTempo(float tempo)
        {
            string txtTempo = "";
            if (tempo == 0)
                txtTempo = tempo.ToString("f2") + "s";
            else if (tempo > 0)
            {
                if (tempo < 1000)
                    txtTempo = tempo.ToString() + "us";
                else if (tempo < 1000000)
                {
                    if ((tempo / 1000) < 10.0)
                        txtTempo = (tempo / 1000).ToString("f2") + "ms";
                    else if ((tempo / 1000) < 100.0)
                        txtTempo = (tempo / 1000).ToString("f1") + "ms";
                    else
                        txtTempo = (tempo / 1000).ToString("f0") + "ms";
                }
                else
                    txtTempo = (tempo / 1000000).ToString("f2") + "s";
            }
            else if (tempo < 0)
            {
                if (tempo > -1000)
                    txtTempo = tempo.ToString() + "us";
                else if (tempo > -1000000)
                {
                    // tempo is negative here, so tempo / 1000 is always below 10 and every
                    // negative millisecond value uses two decimals.
                    if ((tempo / 1000) < 10.0)
                        txtTempo = (tempo / 1000).ToString("f2") + "ms";
                    else if ((tempo / 1000) < 100.0)
                        txtTempo = (tempo / 1000).ToString("f1") + "ms";
                    else
                        txtTempo = (tempo / 1000).ToString("f0") + "ms";
                }
                else
                    txtTempo = (tempo / 1000000).ToString("f2") + "s";
            }
            return txtTempo;
        }

        /// <summary>
        /// Formatar o texto da frequência a partir de um valor em Hertz
        /// </summary>
        /// <param name="frequencia">Valor em Hertz</param>
        /// <returns>Texto da frequência</returns>
        public static string FormataFrequencia(float frequencia)
        {
            string txtFrequencia = "";
            if (frequencia == 0)
                return "---";
            if (frequencia < 1000)
                txtFrequencia = frequencia.ToString("f2") + "Hz";
            else if (frequencia < 1000000)
                txtFrequencia = (frequencia / 1000).ToString("f2") + "kHz";
            else
                txtFrequencia = (frequencia / 1000000).ToString("f2") + "MHz";
            return txtFrequencia;
        }

        /// <summary>
        /// Formatar texto da porcentagem a partir de um valor informado
        /// </summary>
        /// <param name="valor">Valor informado</param>
        /// <returns>Texto da porcentagem</returns>
        public static string FormataPorcentagem(float valor)
        {
            if (valor == 0)
                return "---";
            return valor.ToString("f2") + " %";
        }

        /// <summary>
        /// Calcular a posição do tempo a partir de uma referência
        /// </summary>
        /// <param name="escala">Escala</param>
        /// <param name="posicao">Posição atual</param>
        /// <param name="posicaoReferenciaTempo">Posição de referência do tempo</param>
        /// <returns>Posição calculada</returns>
        public static float CalculaPosicaoTempo(int escala, float posicao, float posicaoReferenciaTempo) => (posicao - posicaoReferenciaTempo) * (temposValor[escala - 1] / 100.0f);

        /// <summary>
        /// Calcular o tempo a partir da quantidade de pontos informado
        /// </summary>
        /// <param name="escala">Escala do tempo</param>
        /// <param name="pontos">Quantidade de pontos</param>
        /// <returns>Valor calculado</returns>
        public static float CalculaTempoPontos(int escala, float pontos) => pontos * (temposValor[escala - 1] / 100.0f);

        /// <summary>
        /// Calcular a posição da tensão pelo valor armazenado
        /// </summary>
        /// <param name="posicao">Posição atual</param>
        /// <param name="dados">Dados do canal</param>
        /// <returns>Tensão calculada</returns>
        public static float CalculaPosicaoTensao(int posicao, DadosCanal dados)
        {
            if (posicao >= dados.Valores.Length)
                posicao = dados.Valores.Length - 1;
            if (dados.AtenuacaoModo == 1)
                return dados.Valores[posicao].hi * ((tensoesValor[dados.EscalaTensao] * dados.Atenuacao) / 512.0f);
            else
                return dados.Valores[posicao].hi * ((tensoesValor[dados.EscalaTensao] / dados.Atenuacao) / 512.0f);
        }

        /// <summary>
        /// Calcular a tensão em pontos para milivolts
        /// </summary>
        /// <param name="escala">Escala de tensão</param>
        /// <param name="pontos">Pontos em tela</param>
        /// <param name="atenuacaoModo">Atenuação Modo [direto] ou [inverso]</param>
        /// <param name="atenuacao">Atenuação</param>
        /// <returns></returns>
        public static float CalculaTensaoPontos(int escala, float pontos, int atenuacaoModo, int atenuacao) => atenuacaoModo == 1 ? (pontos * ((tensoesValor[escala] * atenuacao) / 512.0f)) : (pontos * (((float)tensoesValor[escala] / (float)atenuacao) / 512.0f));

        /// <summary>
        /// Calcular o valor da tensão a partir do ponto de referência
        /// </summary>
        /// <param name="posicao">Ponto de referência</param>
        /// <param name="dados">Informações do canal</param>
        /// <returns>Valor da tensão</returns>
        public static float CalculaPosicaoTensaoComReferencia(int posicao, DadosCanal dados)
        {
            if (dados.AtenuacaoModo == 1)
                return ((dados.Posicao - posicao) * ((tensoesValor[dados.EscalaTensao] * dados.Atenuacao) / 512.0f));
            else
                return ((dados.Posicao - posicao) * ((tensoesValor[dados.EscalaTensao] / dados.Atenuacao) / 512.0f));
        }

        /// <summary>
        /// Calcular o valor da tensão máxima do canal pelos valores em Raw
        /// </summary>
        /// <param name="valores">Valores informados</param>
        /// <param name="escala">Escala da tensão</param>
        /// <param name="atenuacaoModo">Modo da atenuação [direto] ou [inverso]</param>
        /// <param name="atenuacao">Valor da atenuação</param>
        /// <returns>Tensão máxima calculada</returns>
        public static float CalculaMedidaTensaoMaximo(Valor[] valores, int escala, int atenuacaoModo, int atenuacao)
        {
            // DefaultIfEmpty supplies a zeroed Valor, so a trace with no valid samples gives 0
            // instead of throwing. Int32.MinValue marks an empty sample.
            int maximo = valores.Where(x => x.hi != Int32.MinValue).DefaultIfEmpty().Max(x => x.hi);
            float total;
            if (atenuacaoModo == 1)
                total = maximo * ((tensoesValor[escala] * atenuacao) / 512.0f);
            else
                total = maximo * (((float)tensoesValor[escala] / (float)atenuacao) / 512.0f);
            return total;
        }

        /// <summary>
        /// Calcular o valor da tensão mínima do canal pelos valores em Raw
        /// </summary>
        /// <param name="valores">Valores informados</param>
        /// <param name="escala">Escala da tensão</param>
        /// <param name="atenuacaoModo">Modo da atenuação [direto] ou [inverso]</param>
        /// <param name="atenuacao">Valor da atenuação</param>
        /// <returns>Tensão mínima calculada</returns>
        public static float CalculaMedidaTensaoMinimo(Valor[] valores, int escala, int atenuacaoModo, int atenuacao)
        {
            // low is filtered separately from hi, so a sample with only one invalid field still
            // counts for the other measurement.
            int minimo = valores.Where(x => x.low != Int32.MinValue).DefaultIfEmpty().Min(x => x.low);
            float total;
            if (atenuacaoModo == 1)
                total = minimo * ((tensoesValor[escala] * atenuacao) / 512.0f);
            else
                total = minimo * (((float)tensoesValor[escala] / (float)atenuacao) / 512.0f);
            return total;
        }

        /// <summary>
        /// Calcular o valor da tensão RMS do canal pelos valores em Raw
        /// </summary>
        /// <param name="valores">Valores informados</param>
        /// <param name="escala">Escala da tensão</param>
        /// <param name="atenuacaoModo">Modo da atenuação [direto] ou [inverso]</param>
        /// <param name="atenuacao">Valor da Atenuação</param>
        /// <returns>Tensão RMS calculada</returns>
        public static float CalculaMedidaTensaoRMS(Valor[] valores, int escala, int atenuacaoModo, int atenuacao)
        {
            var inicio = 0;
            var i = inicio;
            var maxLevel = Int32.MinValue;
            var minLevel = Int32.MaxValue;
            for (; i < valores.Length; i++)
            {
                if (valores[i].hi != Int32.MinValue)
                {
                    if (maxLevel < valores[i].hi)
                    {
                        maxLevel = valores[i].hi;
                    }

                    if (minLevel > valores[i].hi)
                    {
                        minLevel = valores[i].hi;
                    }
                }
            }
            i = inicio;
            // The crossing level is the integer midpoint of the hi range. The mean-based level in
            // the period measurements can differ from it.
            var level = (maxLevel + minLevel) / 2;
            var count = 0;
            var started = false;
            // valores[0] is read before any length check, so an empty array throws here.
            var lookForAbove = valores[inicio].hi > level;
            var encontrado = false;
            var encontradoCount = 0;
            for (; i < valores.Length; i++)
            {
                var changed = false;
                if (lookForAbove)
                {
                    // A crossing needs up to 3 consecutive samples past the level as debounce;
                    // near the end of the array fewer samples are enough.
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi < level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi > level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }

                if (changed)
                {
                    encontradoCount++;
                    lookForAbove = !lookForAbove;
                    if (!started)
                    {
                        started = true;
                        inicio = i;
                        // count is still 0 at the first crossing, so this always logs 0.
                        logger.Debug("Ponto inicial da 1a transicao: {0}", count);
                    }
                    else
                    {
                        // The RMS window runs from the first crossing to the third, which is one
                        // full period, so DC offset and partial cycles are left out.
                        if (encontradoCount > 2)
                        {
                            encontrado = true;
                            break;
                        }
                    }
                }

                if (started)
                {
                    count++;
                }
            }//for

            if (encontrado)
            {
                var dados = new Valor[count];
                Array.Copy(valores, inicio, dados, 0, count);
                // RMS is taken on raw counts, and the count of 512 per division is converted
                // afterwards.
                var rms = Math.Sqrt(dados.Average(x => Math.Pow(x.hi, 2)));
                double total;
                if (atenuacaoModo == 1)
                    total = rms * ((tensoesValor[escala] * atenuacao) / 512.0f);
                else
                    total = rms * (((float)tensoesValor[escala] / (float)atenuacao) / 512.0f);
                return (float)total;
            }
            return 0.0f;
        }

        /// <summary>
        /// Calcular o valor da tensão P-P do canal pelos valores em Raw
        /// </summary>
        /// <param name="valores">Valores informados</param>
        /// <param name="escala">Escala da tensão</param>
        /// <param name="atenuacaoModo">Modo da atenuação [direto] ou [inverso]</param>
        /// <param name="atenuacao">Atenuação</param>
        /// <returns>Tensão P-P calculada</returns>
        public static float CalculaMedidaTensaoPP(Valor[] valores, int escala, int atenuacaoModo, int atenuacao)
        {
            int maximo = valores.Where(x => x.hi != Int32.MinValue).DefaultIfEmpty().Max(x => x.hi);
            int minimo = valores.Where(x => x.low != Int32.MinValue).DefaultIfEmpty().Min(x => x.low);
            int diferenca = maximo - minimo;
            float total;
            if (atenuacaoModo == 1)
                total = diferenca * ((tensoesValor[escala] * atenuacao) / 512.0f);
            else
                total = diferenca * (((float)tensoesValor[escala] / (float)atenuacao) / 512.0f);
            return total;
        }

        /// <summary>
        /// Calcular o valor da tensão média do canal pelos valores em Raw
        /// </summary>
        /// <param name="valores">Valores informados</param>
        /// <param name="escala">Escala da Tensão</param>
        /// <param name="atenuacaoModo">Modo da atenuação [direto] ou [inverso]</param>
        /// <param name="atenuacao">Atenuação</param>
        /// <returns>Tensão média calculada</returns>
        public static float CalculaMedidaTensaoMedia(Valor[] valores, int escala, int atenuacaoModo, int atenuacao)
        {
            double media = valores.Where(x => x.hi != Int32.MinValue).DefaultIfEmpty().Average(x => x.hi);
            double total;
            if (atenuacaoModo == 1)
                total = media * ((tensoesValor[escala] * atenuacao) / 512.0f);
            else
                total = media * (((float)tensoesValor[escala] / (float)atenuacao) / 512.0f);
            return (float)total;
        }

        /// <summary>
        /// Calcular a frequência do canal a partir do cálculo da medida do período
        /// </summary>
        /// <param name="valores">Valores do canal</param>
        /// <param name="tempoEscala">Escala do tempo</param>
        /// <param name="posicaoTempo">Posição do tempo</param>
        /// <returns>Frequência calculada</returns>
        public static float CalculaMedidaFrequecia(Valor[] valores, int tempoEscala, int posicaoTempo)
        {
            float periodo = CalculaMedidaPeriodo(valores, tempoEscala, posicaoTempo);
            // A period of 0, meaning no cycle was found, gives positive infinity rather than an
            // exception.
            return 1 / (periodo / 1000000);
        }

        /// <summary>
        /// Calcular o valor do período do canal em microsegundo
        /// </summary>
        /// <param name="valores">Valores informados</param>
        /// <param name="tempoEscala">Escala do tempo</param>
        /// <param name="tempoPosicao">Posição do tempo</param>
        /// <returns>Período calculado</returns>
        public static float CalculaMedidaPeriodo(Valor[] valores, int tempoEscala, int tempoPosicao)
        {
            var inicio = 0;
            // This is tempoPosicao - 1 when positive, otherwise 0. Values at or beyond the array
            // length make the level lookup below throw.
            for (int n = 1; n < tempoPosicao; n++)
                inicio++;
            var i = inicio;
            var maxLevel = Int32.MinValue;
            var minLevel = Int32.MaxValue;
            for (; i < valores.Length; i++)
            {
                if (valores[i].hi != Int32.MinValue)
                {
                    if (maxLevel < valores[i].hi)
                    {
                        maxLevel = valores[i].hi;
                    }

                    if (minLevel > valores[i].hi)
                    {
                        minLevel = valores[i].hi;
                    }
                }
            }
            // The level is the mean of the valid samples over the whole array, leaving out any
            // Int32.MinValue markers, while maxLevel and minLevel are unused.
            var level = valores.Where(x => x.hi != Int32.MinValue).Select(x => x.hi).DefaultIfEmpty().Average();
            var sample = 0;
            var total = 0;
            var started = false;
            var lookForAbove = valores[inicio].hi > level;
            var encontrado = false;
            i = inicio;
            for (; i < valores.Length; i++)
            {
                var changed = false;
                if (lookForAbove)
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi < level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi > level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }

                if (changed && sample < 3)
                {
                    sample++;
                    lookForAbove = !lookForAbove;
                    // Counting runs from the first crossing up to the third, so total is one full
                    // period in samples. The sample index on the first crossing is counted too.
                    if (sample < 3)
                    {
                        started = true;
                    }

                    if (sample == 3)
                    {
                        started = false;
                        encontrado = true;
                        break;
                    }
                }

                if (started)
                {
                    total++;
                }
            }//for

            float periodo = 0;
            if (encontrado)
            {
                // One sample is 1/100 of a division. Example: scale 7 (1000 us per division) gives
                // 10 us per sample, so 150 samples make a 1500 us period.
                float sD = temposValor[tempoEscala - 1] / 100.0f;
                periodo = sD * total;
            }
            return periodo;
        }

        /// <summary>
        /// Calcular o Duty Cycle Plus do canal
        /// </summary>
        /// <param name="valores">Valores do canal</param>
        /// <param name="tempoEscala">Escala do tempo</param>
        /// <param name="tempoPosicao">Posição do tempo</param>
        /// <returns>Duty Cycle Plus calculado</returns>
        public static float CalculaMedidaDutyPlus(Valor[] valores, int tempoEscala, int tempoPosicao)
        {
            var inicio = 0;
            for (int n = 1; n < tempoPosicao; n++)
                inicio++;
            var i = inicio;
            var maxLevel = Int32.MinValue;
            var minLevel = Int32.MaxValue;
            for (; i < valores.Length; i++)
            {
                if (valores[i].hi != Int32.MinValue)
                {
                    if (maxLevel < valores[i].hi)
                    {
                        maxLevel = valores[i].hi;
                    }

                    if (minLevel > valores[i].hi)
                    {
                        minLevel = valores[i].hi;
                    }
                }
            }
            var level = valores.Where(x => x.hi != Int32.MinValue).Select(x => x.hi).DefaultIfEmpty().Average();
            var sample = 0;
            var total = 0;
            var started = false;
            var lookForAbove = valores[inicio].hi > level;
            var encontrado = false;
            i = inicio;
            var totalMaisPontos = 0;
            var aumentarPulso = false;
            for (; i < valores.Length; i++)
            {
                var changed = false;
                if (lookForAbove)
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi < level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi > level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }

                if (changed && sample < 3)
                {
                    sample++;
                    lookForAbove = !lookForAbove;
                    if (sample < 3)
                    {
                        started = true;
                    }

                    if (sample == 3)
                    {
                        started = false;
                        aumentarPulso = false;
                        encontrado = true;
                        break;
                    }
                    // After a crossing, lookForAbove set means the trace just went above the
                    // level, so the samples that follow count as high time.
                    if (lookForAbove)
                    {
                        aumentarPulso = true;
                    }
                    else
                    {
                        aumentarPulso = false;
                    }
                }

                if (started)
                {
                    total++;
                }
                if (aumentarPulso)
                {
                    totalMaisPontos++;
                }
            }//for

            float dutyPlus = 0;
            if (encontrado)
            {
                float sD = temposValor[tempoEscala - 1] / 100.0f;
                // total only advances after the first crossing, and the final crossing breaks out
                // before counting, so high and total cover the same span.
                dutyPlus = ((float)totalMaisPontos / (float)total) * 100;
            }
            return dutyPlus;
        }

        /// <summary>
        /// Calcular o Duty Less do canal
        /// </summary>
        /// <param name="valores">Valores do canal</param>
        /// <param name="tempoEscala">Escala do tempo</param>
        /// <param name="tempoPosicao">Posição do tempo</param>
        /// <returns>Duty Less calculado</returns>
        public static float CalculaMedidaDutyLess(Valor[] valores, int tempoEscala, int tempoPosicao)
        {
            var inicio = 0;
            for (int n = 1; n < tempoPosicao; n++)
                inicio++;
            var i = inicio;
            var maxLevel = Int32.MinValue;
            var minLevel = Int32.MaxValue;
            for (; i < valores.Length; i++)
            {
                if (valores[i].hi != Int32.MinValue)
                {
                    if (maxLevel < valores[i].hi)
                    {
                        maxLevel = valores[i].hi;
                    }

                    if (minLevel > valores[i].hi)
                    {
                        minLevel = valores[i].hi;
                    }
                }
            }
            var level = valores.Where(x => x.hi != Int32.MinValue).Select(x => x.hi).DefaultIfEmpty().Average();
            var sample = 0;
            var total = 0;
            var started = false;
            var lookForAbove = valores[inicio].hi > level;
            var encontrado = false;
            i = inicio;
            var totalMenosPontos = 0;
            var aumentarPulso = false;
            for (; i < valores.Length; i++)
            {
                var changed = false;
                if (lookForAbove)
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi < level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (var j = 0; j < 3 && j + i < valores.Length; j++)
                    {
                        changed = valores[i + j].hi > level;
                        if (!changed)
                        {
                            break;
                        }
                    }
                }

                if (changed && sample < 3)
                {
                    sample++;
                    lookForAbove = !lookForAbove;
                    if (sample < 3)
                    {
                        started = true;
                    }

                    if (sample == 3)
                    {
                        started = false;
                        aumentarPulso = false;
                        encontrado = true;
                        break;
                    }
                    // This mirrors DutyPlus: a falling crossing begins low time.
                    if (!lookForAbove)
                    {
                        aumentarPulso = true;
                    }
                    else
                    {
                        aumentarPulso = false;
                    }
                }

                if (started)
                {
                    total++;
                }
                if (aumentarPulso)
                {
                    totalMenosPontos++;
                }
            }//for

            float dutyLess = 0;
            if (encontrado)
            {
                float sD = temposValor[tempoEscala - 1] / 100.0f;
                dutyLess = ((float)totalMenosPontos / (float)total) * 100;
            }

            return dutyLess;
        }

        /// <summary>
        /// Formatar o texto da medição
        /// </summary>
        /// <param name="strings">Service da string para retornar o texto da medição</param>
        /// <param name="canal">Canal do osciloscópio</param>
        /// <param name="medida">Medida do osciloscópio</param>
        /// <param name="valor">Valor da medida</param>
        /// <returns>Texto da medida formatada</returns>
        public static string FormataMedida(IStringsService strings, int canal, Medidas medida, string valor)
        {
            string txt = "";

            // Any channel other than 1 or 2, including 0 and 3, uses the channel-3 label.
            var canalLabels = (canal) switch
            {
                2 => "oscCanal2",
                1 => "oscCanal1",
                _ => "oscCanal3",
            };

            var medidaLabels = medida switch
            {
                Medidas.Minimo => "oscCanalMedidasMinimo",
                Medidas.Maximo => "oscCanalMedidasMaximo",
                Medidas.Media => "oscCanalMedidasMedia",
                Medidas.Periodo => "oscCanalMedidasPeriodo",
                Medidas.RMS => "oscCanalMedidasRMS",
                Medidas.TensaoPP => "oscCanalMedidasTensaoPP",
                Medidas.Frequencia => "oscCanalMedidasFrequencia",
                Medidas.DutyPlus => "oscCanalMedidasDutyPlus",
                Medidas.DutyLess => "oscCanalMedidasDutyLess",
                _ => ""
            };

            // An unknown measurement gives an empty string rather than a label with no name.
            if (medidaLabels != "")
                txt = strings.GetString(canalLabels) + " " + strings.GetString(medidaLabels) + ": " + valor;
            return txt;
        }

        /// <summary>
        /// Retornar a listagem de configuração de escala do osciloscópio
        /// </summary>
        /// <param name="strings">Strings com os nomes</param>
        /// <returns>Lista de configurações</returns>
        public static List<Preset> RetornaPresets(IStringsService strings)
        {
            List<Preset> presets = new List<Preset>();
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Eletroinjetor_Diesel"), EscalaTensao = 10, EscalaTempo = 6, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Eletroinjetor_Diesel_Atenuada"), EscalaTensao = 8, EscalaTempo = 6, AtenuacaoModo = 1, Atenuacao = 10 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Eletroinjetor_Indireto_Otto"), EscalaTensao = 10, EscalaTempo = 8, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Eletroinjetor_Indireto_Otto_Atenuada"), EscalaTensao = 8, EscalaTempo = 8, AtenuacaoModo = 1, Atenuacao = 10 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Eletroinjetor_Direto_Otto"), EscalaTensao = 10, EscalaTempo = 5, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Eletroinjetor_Direto_Otto_Atenuada"), EscalaTensao = 8, EscalaTempo = 5, AtenuacaoModo = 1, Atenuacao = 10 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Bomba_Dagua_Eletrica"), EscalaTensao = 9, EscalaTempo = 7, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Motor_Corpo_Borboleta_Sinal_PWM"), EscalaTensao = 9, EscalaTempo = 7, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Variador_Fase_VVTI_Sinal_PWM"), EscalaTensao = 9, EscalaTempo = 9, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Regulador_Pressao_Linha_Alta_Diesel"), EscalaTensao = 9, EscalaTempo = 7, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Primario_Bobina_Digital"), EscalaTensao = 8, EscalaTempo = 7, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Primario_Bobina_Potencia"), EscalaTensao = 9, EscalaTempo = 8, AtenuacaoModo = 1, Atenuacao = 10 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Secundario_Bobina_Uso_Pinca_Flexivel"), EscalaTensao = 5, EscalaTempo = 8, AtenuacaoModo = 1, Atenuacao = 10000 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Secundario_Bobina_Uso_Pinca_Garra"), EscalaTensao = 4, EscalaTempo = 8, AtenuacaoModo = 1, Atenuacao = 10000 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Rede_CAN_High"), EscalaTensao = 8, EscalaTempo = 1, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Rede_CAN_Low"), EscalaTensao = 8, EscalaTempo = 1, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Bateria"), EscalaTensao = 9, EscalaTempo = 10, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sensor_Fase_Sinal_Hall"), EscalaTensao = 8, EscalaTempo = 11, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sensor_Posicao_Borboleta_Potenciometro"), EscalaTensao = 8, EscalaTempo = 15, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sensor_ABS_Velocidade_Sinal_Indutivo"), EscalaTensao = 7, EscalaTempo = 7, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sensor_Rotacao_Sinal_Hall"), EscalaTensao = 9, EscalaTempo = 10, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sensor_Rotacao_Sinal_Indutivo"), EscalaTensao = 8, EscalaTempo = 10, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sonda_Lambda_Banda_Larga_Sinal_PWM"), EscalaTensao = 9, EscalaTempo = 11, AtenuacaoModo = 1, Atenuacao = 1 });
            presets.Add(new Preset() { Tipo = strings.GetString("oscPreset_Sonda_Lambda_Convencional_Planar"), EscalaTensao = 6, EscalaTempo = 15, AtenuacaoModo = 1, Atenuacao = 1 });
            // Sorting is by the localized name, so the list order changes with language.
            return presets.OrderBy(x => x.Tipo).ToList();
        }

        /// <summary>
        /// Inicializar o Osciloscópio
        /// </summary>
        /// <param name="aplicativo">Aplicativo atual</param>
        /// <param name="abrirTelaOsciloscopio">Deseja abrir a tela do osciloscópio</param>
        /// <returns>Retornar true or false que informa se foi aberta a Tela ou não</returns>
        public static async Task<bool> InicializaOscilocopio(Aplicativo aplicativo, bool abrirTelaOsciloscopio = true)
        {
            var bt = aplicativo.GetService<BluetoothService>();
            var strings = aplicativo.GetService<IStringsService>();
            // The oscilloscope mode is set before starting and cleared on each failure path, so it
            // stays on only when Start returns OkStop or another result not handled here.
            bt.ModoOsciloscopio = true;
            bool done = false;
            bool requerRun = false;
            while (!done)
            {
                var startResult = await bt.Osciloscopio.Start();
                switch (startResult)
                {
                    // The channel in use for the scan is closed and Start is retried with no limit
                    // on attempts.
                    case OscStartResult.ErroSistemaConectado:
                        await bt.Protocolo.DesconectarAsync();
                        await Task.Delay(10);
                        continue;

                    case OscStartResult.NaoSuportado:
                        logger.Warn("Firmware não suporta comandos do Osciloscópio");
                        bt.ModoOsciloscopio = false;
                        return requerRun;

                    case OscStartResult.ErroBt:
                        bt.ModoOsciloscopio = false;
                        await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("menu_mensagemOscErroBt"));
                        return requerRun;

                    case OscStartResult.ErroHardwareNaoInstalado:
                        bt.ModoOsciloscopio = false;
                        await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("menu_mensagemOscErroHardware"));
                        return requerRun;

                    case OscStartResult.ErroLicenca:
                        bt.ModoOsciloscopio = false;
                        var respsBtErrorLicence = await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("menu_mensagemOscErroLicenca"));
                        if (respsBtErrorLicence == RespostaDialogoConfirmacao.Sim)
                        {
                            aplicativo.GetPresenter<SincronizacaoScannerPresenter>().Show();
                        }
                        return requerRun;
                    case OscStartResult.OkStop:
                        requerRun = true;
                        break;
                }

                done = true;
            }//while

            // An uncalibrated device only shows a warning; the screen still opens.
            var calibResult = await bt.Osciloscopio.StatusCalibracao();
            if (calibResult == OscCalibracaoResult.CalibracaoPendente)
            {
                await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("menu_mensagemOscNaoCalibrado"));
            }

            if (abrirTelaOsciloscopio)
            {
                await aplicativo.GetPresenter<OsciloscopioPresenter>().Show(requerRun);
            }
            return requerRun;
        }

        /// <summary>
        /// Calcular os valores do Teste de Compressão
        /// </summary>
        /// <param name="aplicativo">Aplicativo atual</param>
        /// <param name="ValoresCanal1">Valores do Canal 1 em Raw</param>
        /// <param name="ValoresCanal2">Valores do Canal 2 em Raw</param>
        /// <param name="ValoresCanal3">Valores do Canal 3 em Raw</param>
        /// <param name="escalaTensaoCH1">Escala de tensão do Canal 1</param>
        /// <param name="escalaTensaoCH2">Escala de tensão do Canal 2</param>
        /// <param name="escalaTensaoCH3">Escala de tensão do Canal 3</param>
        /// <param name="indicesCilindro">Índices dos cilindros ref</param>
        /// <param name="tensaoBateria">Tensão da bateria ref</param>
        /// <param name="correnteStarter">Corrente do Starter ref</param>
        /// <param name="valoresCanal1Bruto">Valores bruto do Canal 1</param>
        /// <param name="valoresCanal2Bruto">Valores bruto do Canal 2</param>
        /// <param name="indicesCilindroBruto">Índices bruto dos cilindros</param>
        /// <returns>Informações do status atual</returns>
        public static TesteCompressaoEnum CalculaValoresTesteCompressao(Aplicativo aplicativo, Valor[] ValoresCanal1, Valor[] ValoresCanal2, Valor[] ValoresCanal3,
            int escalaTensaoCH1, int escalaTensaoCH2, int escalaTensaoCH3, ref int[] indicesCilindro,
            ref float tensaoBateria, ref float correnteStarter, ref Valor[] valoresCanal1Bruto, ref Valor[] valoresCanal2Bruto, ref List<int> indicesCilindroBruto)
        {
            var tipoTeste = aplicativo.GetService<SettingsService>().TesteCompressaoModo;
            var cilindros = aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro;
            var escalaCorrente = aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente;
            // Two-pass protocol: a call that finds the cylinder indices sets ProcessaDC and
            // returns ExecutarAutoSet4; the next call takes this branch, clears the flag and only
            // reads DC levels. The flag is a shared static, so two tests running at once would mix
            // their passes.
            if (ProcessaDC)
            {
                ProcessaDC = false;

                //Calcular Valores DC
                float Tcomp_mV_REFH_CH1_DC = 0, Tcomp_mV_REFH_CH2_DC = 0, Tcomp_mV_REFH_CH3_DC = 0;
                // All three channel arrays are indexed by ValoresCanal1's length, so channels 2
                // and 3 must be at least that long or this throws IndexOutOfRangeException.
                for (int i = 0; i < ValoresCanal1.Length; i++)
                {
                    Tcomp_mV_REFH_CH1_DC += ValoresCanal1[i].hi;
                    Tcomp_mV_REFH_CH2_DC += ValoresCanal2[i].hi;
                    Tcomp_mV_REFH_CH3_DC += ValoresCanal3[i].hi;
                }
                // An empty channel divides 0 by 0 here and gives NaN, not an exception, so
                // tensaoBateria and correnteStarter come out NaN.
                Tcomp_mV_REFH_CH1_DC /= ValoresCanal1.Length;
                Tcomp_mV_REFH_CH2_DC /= ValoresCanal2.Length;
                Tcomp_mV_REFH_CH3_DC /= ValoresCanal3.Length;

                // Raw counts become millivolts as 512 counts per scale step with no attenuation.
                // Example: mean 256 on scale 9 (5000 mV) gives 5000 * 256 / 512 = 2500 mV.
                Tcomp_mV_REFH_CH1_DC = tensoesValor[escalaTensaoCH1] * Tcomp_mV_REFH_CH1_DC / 512;
                Tcomp_mV_REFH_CH2_DC = tensoesValor[escalaTensaoCH2] * Tcomp_mV_REFH_CH2_DC / 512;
                Tcomp_mV_REFH_CH3_DC = tensoesValor[escalaTensaoCH3] * Tcomp_mV_REFH_CH3_DC / 512;

                if (tipoTeste == 1)
                {
                    correnteStarter = 0;
                    // Mode 1 reads the battery on channel 1 and has no current channel, so the
                    // starter current is forced to 0.
                    tensaoBateria = (float)Math.Round(Tcomp_mV_REFH_CH1_DC / 1000, 2);
                }
                else
                {
                    // Channel 1 carries the clamp in millivolts; dividing by escalaCorrente
                    // converts it to current. A zero escalaCorrente gives infinity or NaN rather
                    // than an exception.
                    correnteStarter = (float)Math.Round(Tcomp_mV_REFH_CH1_DC / escalaCorrente, 2);
                    tensaoBateria = (float)Math.Round(Tcomp_mV_REFH_CH3_DC / 1000, 2);
                    // A negative mean current means the clamp reads backwards. The values above
                    // are already written to the ref outputs before this error is returned.
                    if (correnteStarter < 0)
                    {
                        return TesteCompressaoEnum.ErroPincaInvertida;
                    }
                }

                return TesteCompressaoEnum.Finalizado;
            }

            if (tipoTeste == 1)
            {
                for (int i = 0; i < ValoresCanal1.Length; i++)
                {
                    // Both branches negate, so every sample's sign is flipped and low is set equal
                    // to hi. The rest of the pass then works on the inverted mode-1 trace.
                    ValoresCanal1[i].low = ValoresCanal1[i].hi = (ValoresCanal1[i].hi > 0 ? -ValoresCanal1[i].hi : -ValoresCanal1[i].hi);
                }
            }

            // The clones are taken after the mode-1 inversion, so the "bruto" copies passed on to
            // ProcessaCilindros hold the inverted samples.
            valoresCanal1Bruto = (Valor[])ValoresCanal1.Clone();
            valoresCanal2Bruto = (Valor[])ValoresCanal2.Clone();
            indicesCilindroBruto = new List<int>();

            // dados is a clone, so binarising and pulse cleaning below never touch ValoresCanal1.
            // The minimum search further down still reads the real samples.
            var dados = (Valor[])ValoresCanal1.Clone();

            var inicioHi = ValoresCanal1.Length > 0 ? ValoresCanal1[0].hi : 0;
            // The maxima start from the first sample of each half and the minima from 4095, so a
            // half whose samples all lie above 4095 leaves the minimum seed in place.
            var minimoHi = 4095;
            var inicioLow = ValoresCanal1.Length > 0 ? ValoresCanal1[ValoresCanal1.Length / 2].hi : 0;
            var minimoLow = 4095;
            // The trace is split into two halves, and the max and min of each half are compared as
            // a stability check. For an odd length the second half gets the extra sample.
            var qtLimitePontos = ValoresCanal1.Length / 2;
            for (var i = 0; i < qtLimitePontos; i++)
            {
                if (inicioHi < ValoresCanal1[i].hi)
                {
                    inicioHi = ValoresCanal1[i].hi;
                }
                if (minimoHi > ValoresCanal1[i].hi)
                {
                    minimoHi = ValoresCanal1[i].hi;
                }
            }
            for (var i = qtLimitePontos; i < ValoresCanal1.Length; i++)
            {
                if (inicioLow < ValoresCanal1[i].hi)
                {
                    inicioLow = ValoresCanal1[i].hi;
                }
                if (minimoLow > ValoresCanal1[i].hi)
                {
                    minimoLow = ValoresCanal1[i].hi;
                }
            }

            // If the halves' maxima or minima differ by more than 256 counts (half a vertical
            // division), the signal is not yet steady and the caller should try again later.
            if (Math.Abs(inicioHi - inicioLow) > 256 || Math.Abs(minimoHi - minimoLow) > 256)
            {
                return TesteCompressaoEnum.Processando;
            }

            // Any extreme within 256 counts of zero is treated as too little signal to segment, so
            // the pass waits.
            if (Math.Abs(inicioHi) < 256 || Math.Abs(inicioLow) < 256 || Math.Abs(minimoHi) < 256 || Math.Abs(minimoLow) < 256)
            {
                return TesteCompressaoEnum.Processando;
            }

            //Binarizar os dados a partir da média dos valores negativos
            var media = 0;
            var somarMedia = 0;
            for (int i = 0; i < dados.Length; i++)
            {
                if (dados[i].hi < 0)
                {
                    somarMedia += dados[i].hi;
                    media++;
                }
            }
            if (media != 0)
            {
                somarMedia = somarMedia / media;
            }
            for (int i = 0; i < dados.Length; i++)
            {
                if (dados[i].hi >= somarMedia)
                {
                    // 500 marks a high sample and 0 a low one; the later checks rely on exactly
                    // these two values (> 0, == 0, < 10).
                    dados[i].hi = dados[i].low = 500;
                }
                else
                {
                    dados[i].low = dados[i].hi = 0;
                }
            }

            //Calcular quantidade média de pulsos por cilindro
            int inicioMedia = 0;
            int totalHi = 0;
            int irregular = 0;
            // array holds the ten longest high runs in descending order. A run replaces slot 9
            // only if it is longer and is then re-sorted, so array[0] is always the longest. A run
            // still open at the end of the trace is never counted.
            int[] array = new int[10];
            //Atenção: Estamos usando "Clear" apenas para uso em Array de tipos
            //primitivos como inteiro, char, double e etc. Para outros tipos, use
            //Array.Clear (e forneça os índices inicial e final) ou Array.ForEach.
            Array.Clear(array, 0, array.Length);
            for (int i = 0; i < dados.Length; i++)
            {
                if (dados[i].hi > 0)
                {
                    inicioMedia++;
                }
                else
                {
                    // inicioMedia is never negative, so this condition is always true.
                    if (inicioMedia >= 0)
                    {
                        if (array[9] < inicioMedia)
                        {
                            array[9] = inicioMedia;
                            array = array.OrderByDescending(x => x).ToArray();
                        }
                    }
                    inicioMedia = 0;
                }
            }

            //Verifica os maiores pulsos de corrente
            if (array[0] != 0)
            {
                int mediaNova = array[0];
                // Runs are averaged while each next run exceeds a quarter of the running mean.
                // Example: runs 40, 38, 36, 5 give means 39, then 38, stop at 5, so irregular =
                // 19.
                for (int i = 1; i < 10; i++)
                {
                    if (array[i] <= mediaNova * 1 / 4) break;
                    else
                    {
                        mediaNova = 0;
                        for (int x = 0; x <= i; x++)
                        {
                            mediaNova += array[x];
                        }

                        mediaNova = mediaNova / (i + 1);
                    }
                }
                // Half of the typical pulse length becomes the minimum width a high run needs in
                // order to survive as a real pulse.
                irregular = mediaNova / 2;
            }
            else
            {
                return TesteCompressaoEnum.Processando;
            }

            //Verifica se a quantidade média de pulso é menor que 10 ou maior que 100
            if (irregular < 10) irregular = 10;
            if (irregular > 100) irregular = 100;

            //Apagar pulsos que são ruídos e não passarem da quantidade média
            inicioMedia = 0;
            for (int i = 0; i < dados.Length; i++)
            {
                // The final index also closes a run, but the run is cleared only up to i - 1, so a
                // trailing run never includes the last sample.
                if (i == dados.Length - 1 || dados[i].hi == 0)
                {
                    if (inicioMedia > 0 && inicioMedia < irregular)
                    {
                        for (int y = i - inicioMedia; y < i; y++)
                        {
                            dados[y].hi = dados[y].low = 0;
                        }
                    }
                    inicioMedia = 0;
                }
                else
                {
                    inicioMedia++;
                }
            }

            //Preencher intervalos curtos entre os pulsos
            inicioMedia = 0;
            for (int i = 0; i < dados.Length; i++)
            {
                if (i == dados.Length - 1 || dados[i].hi != 0)
                {
                    // Gaps of 1 to 4 low samples between high runs are filled in, so a brief
                    // dropout does not split one pulse in two. Leading gaps count as well, because
                    // the counter starts at index 0.
                    if (inicioMedia > 0 && inicioMedia <= 4)
                    {
                        for (int y = i - inicioMedia; y < i; y++)
                        {
                            dados[y].hi = dados[y].low = 500;
                        }
                    }
                    inicioMedia = 0;
                }
                else
                {
                    inicioMedia++;
                }
            }

            //procura o inicio de cada pulso (sempre é uma reta com menos de 10 de tensão) e adiciona o início numa lista.
            //Dessa forma, para cada pulso eu tenho a posição onde inicia o pulso do cilindro
            var inicioMenorDados = 0;
            var minimoDados = 4095;
            for (int i = 0; i < dados.Length; i++)
            {
                // Each low stretch between pulses gives one index: the first position of its
                // lowest real channel-1 sample. A low stretch still open at the end of the trace
                // is dropped.
                if (dados[i].hi < 10)
                {
                    if (ValoresCanal1[i].hi < minimoDados)
                    {
                        minimoDados = ValoresCanal1[i].hi;
                    }

                    inicioMenorDados++;
                }
                else
                {
                    if (inicioMenorDados != 0)
                    {
                        for (int y = i - inicioMenorDados; y < i; y++)
                        {
                            if (ValoresCanal1[y].hi == minimoDados)
                            {
                                indicesCilindroBruto.Add(y);
                                break;
                            }
                        }
                        inicioMenorDados = 0;

                        minimoDados = 4095;
                    }
                }
            }

            //Verifica a quantidade de pulsos obtidoss
            var comp = 0;
            // At least five pulse starts are needed, because the tolerance search below needs
            // points on both sides of an index starting at 2.
            if (indicesCilindroBruto.Count > 4)
            {
                //Tenta localizar os índices dos pontos do cilindro com uma tolerância máxima de 15%
                // de distância entre os cilindros comparado com cada um trecho (antes e depois)
                comp = 0;
                for (var i = 2; i < indicesCilindroBruto.Count - 1; i++) //Esta variável percorre cada ponto do cilindro a partir do segundo cilindro até o penúltimo
                {
                    //Pega 2 índices consecutivos por vez, e verifica se a quantidade de pontos difere menos de 15% (por isso multiplica por 15/100)
                    //Criei 2 variáveis para verificar a distância antes do índice atual e depois.
                    var prev = indicesCilindroBruto[i] - indicesCilindroBruto[i - 1];
                    var next = indicesCilindroBruto[i + 1] - indicesCilindroBruto[i];

                    //Verifica se o trecho atual está dentro da tolerância
                    if (Math.Abs(prev - next) < (prev * 15 / 100))
                    {
                        //comp para copia a quantidade de pontos para o próximo comp
                        //Essa variável será usada para usar como comparação no for seguinte
                        comp = (prev + next) / 2;
                        break;
                    }
                }

                //Caso não exista diferença entre os cilindros, zera os pulsos e sai
                if (comp == 0)
                {
                    // No pair of neighbouring intervals agreed within 15%, so there is no
                    // reference spacing yet.
                    return TesteCompressaoEnum.Processando;
                }

                //Segundo for que verifica se os pontos estão próximo a 15% de acordo com os anteriores então reajusta a posição do índice
                for (int i = 1; i < indicesCilindroBruto.Count - 1; i++)
                {
                    var prev = indicesCilindroBruto[i] - indicesCilindroBruto[i - 1];
                    var next = indicesCilindroBruto[i + 1] - indicesCilindroBruto[i];

                    var prevBoo = false;
                    var nextBoo = false;

                    //Se a tolerância de 15% de diferença acima ou abaixo do pulso, isso faz os pontos dos cilindros alinhados
                    if (Math.Abs(prev - comp) < (comp * 15 / 100))
                    {
                        prevBoo = true;
                    }
                    if (Math.Abs(next - comp) < (comp * 15 / 100))
                    {
                        nextBoo = true;
                    }

                    if (!prevBoo || !nextBoo)
                    {
                        if (!prevBoo && !nextBoo)
                        {
                            //Se não estiver na tolerância, recalcula a média e faz o indice que já existe receber o índice novo
                            if (Math.Abs(((prev + next) / 2) - comp) < (comp * 15 / 100))
                            {
                                // An index is moved only when both of its intervals are off but
                                // their average fits comp; the next interval uses the moved value
                                // in the following iteration.
                                indicesCilindroBruto[i] = indicesCilindroBruto[i - 1] + ((prev + next) / 2);
                            }
                        }
                    }
                }

                //Insere pontos faltando se existir ao reajustar os pontos
                for (int i = 1; i < indicesCilindroBruto.Count; i++)
                {
                    var prev = indicesCilindroBruto[i] - indicesCilindroBruto[i - 1];
                    // A gap of about twice comp means a pulse start was missed, so a midpoint is
                    // inserted. The list grows as it is walked, so the inserted point is checked
                    // again against the next one.
                    if (Math.Abs((prev / 2) - comp) < (comp * 15 / 100))
                    {
                        indicesCilindroBruto.Insert(i, indicesCilindroBruto[i - 1] + (prev / 2));
                    }
                }
            }
            else
            {
                //Se não for identificado todos os pulsos corretamente, sai
                return TesteCompressaoEnum.Processando;
            }

            //Remove o primeiro ponto da lista de índices dos cilindros
            if (indicesCilindroBruto.Count != 0)
            {
                // The first start is dropped, likely because it can fall on a partial pulse at the
                // trace edge; this is inferred from the code.
                indicesCilindroBruto.RemoveAt(0);
            }

            // cilindros + 1 boundaries are kept, so each of the cilindros cylinders lies between
            // two consecutive indices.
            if (indicesCilindroBruto.Count >= cilindros + 1)
            {
                indicesCilindro = new int[cilindros + 1];
                for (int i = 0; i <= cilindros; i++)
                {
                    indicesCilindro[i] = indicesCilindroBruto[i];
                }
            }
            else
            {
                return TesteCompressaoEnum.Processando;
            }

            // This arms the DC pass for the next call, once the caller has applied the new scale
            // setting.
            ProcessaDC = true;
            return TesteCompressaoEnum.ExecutarAutoSet4;
        }

        /// <summary>
        /// Retornar os valores do teste de compressão com base nos cilindros
        /// </summary>
        /// <param name="ValoresCanal1Bruto">Valores em Raw do Canal 1</param>
        /// <param name="ValoresCanal2Bruto">Valores em Raw do Canal 2</param>
        /// <param name="indicesCilindroBruto">Indices dos cilindros</param>
        /// <param name="indicesCilindro">Indices dos cilindros ref</param>
        /// <param name="qtdCilindros">Quantidade de cilindros</param>
        /// <param name="indice0Tela">Indices 0 da Tela ref</param>
        /// <param name="informacoes">Informações sobre o processo ref</param>
        /// <param name="rotacoes">Rotações do motor ref</param>
        /// <param name="ValoresCilindro">Valores da compressão do cilindro ref</param>
        /// <param name="graficoValoresCanal">Valores do gráfico do canal 1 ref</param>
        /// <param name="graficoValoresCanalAux">Valores do gráfico do canal 2 ref</param>
        public static void ProcessaCilindros(Valor[] ValoresCanal1Bruto, Valor[] ValoresCanal2Bruto, List<int> indicesCilindroBruto,
            int[] indicesCilindro, int qtdCilindros, ref int indice0Tela, ref string informacoes, ref int rotacoes,
            ref float[] ValoresCilindro, ref int[] graficoValoresCanal, ref int[] graficoValoresCanalAux)
        {
            // Expects indicesCilindro to have qtdCilindros + 1 entries relative to the screen;
            // they are shifted into absolute buffer positions here and shifted back at the end.
            ValoresCilindro = new float[qtdCilindros];

            informacoes = "OK:TESTE FINALIZADO.";

            //Desloca todos os pontos pelo índice inicial da tela
            for (int i = 0; i <= qtdCilindros; i++)
            {
                indicesCilindro[i] = indicesCilindro[i] + indice0Tela;
            }

            //Declara uma lista de inteiro
            var sltListaPontosCilindro = new List<int>();
            var mediaCompressao = new List<float>();
            for (int i = 0; i <= qtdCilindros; i++)
            {
                sltListaPontosCilindro.Add(indicesCilindro[i]);
            }

            //Faz o alinhamento dos zero resets de cada cilindro com uma tolerância de 10% a direita
            var go = true;
            // The boundary list is extended period by period, repeating the spacing of the first
            // cycle, until a projected point would pass the buffer end. Each new point snaps to
            // the lowest sample within ±10% of the spacing.
            while (go)
            {
                for (int i = 1; i <= qtdCilindros; i++)
                {
                    var start = sltListaPontosCilindro.Last();
                    var prev = sltListaPontosCilindro[i] - sltListaPontosCilindro[i - 1];
                    var full = start + prev;
                    if (full >= ValoresCanal1Bruto.Length)
                    {
                        go = false;
                        break;
                    }
                    else
                    {
                        var max = ValoresCanal1Bruto[full].hi;
                        var maxI = full;
                        // end can go negative when prev is large and full is near the start; ini
                        // is clamped to Length, but end is not clamped to 0.
                        var end = full - (prev / 10);
                        var ini = full + (prev / 10);
                        if (ini > ValoresCanal1Bruto.Length) ini = ValoresCanal1Bruto.Length;
                        for (var aa = end; aa < ini; aa++)
                        {
                            if (max > ValoresCanal1Bruto[aa].hi)
                            {
                                max = ValoresCanal1Bruto[aa].hi;
                                maxI = aa;
                            }
                        }
                        sltListaPontosCilindro.Add(maxI);
                    }
                }
            }

            //Encontrar o inicio ZERO
            var minimoA = 4095;
            // minimoA is the lowest sample across every boundary span and serves as the baseline
            // that lifts all samples to non-negative before they are summed.
            for (int i = sltListaPontosCilindro.First(); i < sltListaPontosCilindro.Last(); i++)
            {
                if (minimoA > ValoresCanal1Bruto[i].hi)
                {
                    minimoA = ValoresCanal1Bruto[i].hi;
                }
            }

            //Calcula a compressão de cada indice
            for (int i = 1; i < sltListaPontosCilindro.Count; i++)
            {
                float calc1 = 0, calc2 = 0;
                var start = sltListaPontosCilindro[i - 1];
                var end = sltListaPontosCilindro[i];

                //Calcula usando valores reais
                for (int y = start; y < end; y++)
                {
                    // calc1 is the area under the real curve over one span, lifted by |minimoA|
                    // per sample.
                    calc1 = calc1 + Math.Abs(minimoA) + ValoresCanal1Bruto[y].hi;
                }

                //Calcula usando línear - reta ideal
                var ini = ValoresCanal1Bruto[start].hi;
                // fim is the slope of the straight line from the start boundary to the end
                // boundary. calc2 sums that line with the same lift, so calc1 - calc2 is the area
                // above the chord.
                var fim = ((float)(ValoresCanal1Bruto[end].hi - ValoresCanal1Bruto[start].hi) / (float)(end - start));
                for (int y = 0; y < (end - start); y++)
                {
                    calc2 = calc2 + Math.Abs(minimoA) + ((fim * y) + ini);
                }

                //Calcula compressão subtraindo a [linhar] do [real]
                mediaCompressao.Add(calc1 - (Math.Abs(calc2)));
            }

            //Faz a média de todos os cilindros
            for (int i = 0; i < qtdCilindros; i++)
            {
                // Integer division: spans beyond a whole number of cycles are ignored. Example: 9
                // spans with 4 cylinders give 2 cycles, and the 9th span is left out.
                var mediaPonto = mediaCompressao.Count / qtdCilindros;
                for (int bb = 1; bb < mediaPonto; bb++)
                {
                    mediaCompressao[i] = mediaCompressao[i] + mediaCompressao[(bb * qtdCilindros) + i];
                }
                if (mediaPonto != 0)
                {
                    mediaCompressao[i] = mediaCompressao[i] / mediaPonto;
                }
            }

            //Aplica o valor na lista de cilindros
            for (int i = 0; i < qtdCilindros; i++)
            {
                ValoresCilindro[i] = (float)Math.Round(mediaCompressao[i], 2);
            }

            //Calcula o valor max
            var max1 = ValoresCilindro.Max();

            //Calcula o 100% com base no maior valor e aplica
            for (int i = 0; i < ValoresCilindro.Length; i++)
            {
                ValoresCilindro[i] = (ValoresCilindro[i] * 100) / max1;
            }

            //Achar o 0 do Canal1 e deslocar os valores
            minimoA = 4095;
            for (int i = 0; i < ValoresCanal1Bruto.Length; i++)
            {
                if (minimoA > ValoresCanal1Bruto[i].hi)
                {
                    minimoA = ValoresCanal1Bruto[i].hi;
                }
            }

            // Channel 1 is shifted so its minimum sits at 0, so the plot starts at the baseline.
            for (int i = 0; i < ValoresCanal1Bruto.Length; i++)
            {
                ValoresCanal1Bruto[i].hi = ValoresCanal1Bruto[i].hi - minimoA;
            }

            //Adaptar gráfico do CH1
            var maxA = 0;
            var escala1 = 6;
            for (int i = 0; i < ValoresCanal1Bruto.Length; i++)
            {
                if (maxA < ValoresCanal1Bruto[i].hi)
                {
                    maxA = ValoresCanal1Bruto[i].hi;
                }
            }

            // Channel 1 is scaled to fit within 6 divisions (3072 counts) only when it is larger;
            // smaller signals keep their size. Channel 2 below uses 2 divisions (1024).
            if (maxA > escala1 * 512)
            {
                for (int i = 0; i < ValoresCanal1Bruto.Length; i++)
                {
                    ValoresCanal1Bruto[i].hi = (int)(((float)ValoresCanal1Bruto[i].hi * (float)escala1 * 512) / (float)maxA);
                }
            }

            //Adaptar gráfico do CH2
            var maxB = 0;
            var escala2 = 2;
            for (int i = 0; i < ValoresCanal2Bruto.Length; i++)
            {
                if (maxB < ValoresCanal2Bruto[i].hi)
                {
                    maxB = ValoresCanal2Bruto[i].hi;
                }
            }

            if (maxB > escala2 * 512)
            {
                for (int i = 0; i < ValoresCanal2Bruto.Length; i++)
                {
                    ValoresCanal2Bruto[i].hi = (int)(((float)ValoresCanal2Bruto[i].hi * (float)escala2 * 512) / (float)maxB);
                }
            }

            //Calcular as RPM
            var porcentagem = 250; //Que é o ponto inicial de quando é um ciclo
            var valI = indicesCilindro.First();
            var valF = indicesCilindro.Last();
            var dim = valF - valI;
            // The cylinder span is scaled by 250% to one engine cycle in samples, and 120000 /
            // samples gives the RPM. Example: span 400 gives val1 1000 and 120 rpm. A span under 1
            // sample leaves val1 at 0, and the cast of infinity is undefined.
            var val1 = (float)(dim * porcentagem / 100);

            rotacoes = (int)(120000 / val1);

            //Calcular a área exposta 
            var finalZ = 0;
            var finalX = ValoresCanal1Bruto.Length - 1;

            var Calc0 = indicesCilindro.First(); //=INDIRECT(ADDRESS(11;5+$BL$11))
            var Calc1 = indicesCilindro.Last(); //=INDIRECT(ADDRESS(11;5+$BL$12))
            var Calc2 = (Calc1 - Calc0) / qtdCilindros; //=($BN$11-$BN$10)/$BL$2

            // Half a cylinder spacing of margin is added on each side of the plotted window, kept
            // inside the buffer.
            if (Calc0 - (Calc2 / 2) >= finalZ) finalZ = Calc0 - (Calc2 / 2);
            if (Calc1 + (Calc2 / 2) <= finalX) finalX = Calc1 + (Calc2 / 2);

            //Plotando os valores do canal1 e canal2
            graficoValoresCanal = new int[(finalX - finalZ) + 1];
            graficoValoresCanalAux = new int[(finalX - finalZ) + 1];
            for (int i = 0; i <= finalX - finalZ; i++)
            {
                graficoValoresCanal[i] = ValoresCanal1Bruto[finalZ + i].hi;
            }
            for (int i = 0; i <= finalX - finalZ; i++)
            {
                graficoValoresCanalAux[i] = ValoresCanal2Bruto[finalZ + i].hi;
            }

            // indice0Tela becomes the window start, so the returned cylinder indices are relative
            // to the plotted arrays.
            indice0Tela = finalZ;
            for (int i = 0; i <= qtdCilindros; i++)
            {
                indicesCilindro[i] -= indice0Tela;
            }
        }
    }

}
