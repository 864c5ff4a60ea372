/*
 * Builds a table screen from a sequence of device messages. "Cfg" sets the title, column headers
 * and cancel flag. Each "Lt_" places one reading's formatted value in a row and column, and "Fim"
 * hands the collected cells to the view and shows it. Cells are kept in celulas as (row, column,
 * text) items: row 0 holds the headers, column 0 holds each reading's description, and rows are
 * numbered in the order readings first arrive. Continue and a confirmed cancel are sent back over
 * Bluetooth, and the lists are cleared when the view closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
	using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
	[ComandoAjuste(ComandoTabelaAjuste)]
	public class TabelaAjustePresenter : TelaBasePresenter<ITabelaAjusteView>
	{
		private const string ComandoTabelaAjuste = "[TabelaAjuste]";

		private string _Texto;
		public string Texto
		{
			get { return _Texto; }
			set { ChangeProperty(ref _Texto, value); }
		}

		private bool _BotaoCancelar;
		public bool BotaoCancelar
		{
			get { return _BotaoCancelar; }
			set { ChangeProperty(ref _BotaoCancelar, value); }
		}
        
		/// <summary>
		/// Header cell count including the empty corner, so valid data columns are 1 to NumColunas
		/// minus 1.
		/// </summary>
		private int NumColunas;
        private List<Leitura> linhas;
        private List<ItemTabela> celulas;

		private DialogoConfirmarPresenter dialogoConfirmarCancelar = null;

		public TabelaAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);

			View.Disappearing += View_Disappearing;
		}

		private void View_Disappearing(object sender, EventArgs e)
		{
            linhas.Clear();
            celulas.Clear();
			View.LimparTabela();
		}

		private Task OnContinuar()
		{
			EnviarComando($"{ComandoTabelaAjuste}_Continuar");
			ExibirTelaAguarde();

			return Task.CompletedTask;
		}

		private async Task OnCancelar()
		{
			var servicoStrings = Aplicativo.GetService<IStringsService>();

			string msgCancelar;
			switch (Aplicativo.GetPresenter<EfetuarAjustePresenter>().Ajuste.Grupo)
			{
				case "ajuste_grupoProcedimentos":
					msgCancelar = "avancado_cancelarProcedimento";
					break;
				case "ajuste_grupoProgramacoes":
					msgCancelar = "avancado_cancelarProgramacao";
					break;
				case "ajuste_grupoTestes":
					msgCancelar = "avancado_cancelarTeste";
					break;
				default:
					msgCancelar = "avancado_cancelarAjuste";
					break;
			}

			dialogoConfirmarCancelar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
			var resposta = await dialogoConfirmarCancelar.ShowYesNo(servicoStrings.GetString(msgCancelar));

			if (resposta == RespostaDialogoConfirmacao.Sim)
			{
				EnviarComando($"{ComandoTabelaAjuste}_Cancelar");
				ExibirTelaAguarde();
			}
            
			dialogoConfirmarCancelar = null;
		}

		public override void ProcessarComando(string Comando, string Argumentos)
		{
			if (Argumentos.StartsWith("Cfg"))
			{
				var param = Argumentos.Split('_');

				Texto = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(param[1], 16);
			    linhas = new List<Leitura>();
			    // Row 0, column 0 is a blank corner cell.
			    celulas = new List<ItemTabela>{ new ItemTabela(0, 0, string.Empty) };

                // Headers come from fields 2 up to the next-to-last one; the last field is the
                // cancel flag. E.g. "Cfg_01_0A_0B_1" has 5 fields, so i runs 1 and 2, giving
                // headers from "0A" and "0B" in columns 1 and 2 and NumColunas 3.
                for (int i = 1; i < param.Length - 2; i++)
			    {
			        var coluna = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(param[i+1], 16);
			        celulas.Add(new ItemTabela(0, i, coluna));
			    }

			    this.NumColunas = celulas.Count;
				BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(param[param.Length - 1], 16));
			}
			else if (Argumentos.StartsWith("Lt_"))
			{
			    var param = Argumentos.Split('_');
				var leit = Leitura.Parse(param[1]);
			    var coluna = Convert.ToInt32(param[2], 16);

                // A column outside 1 to NumColunas minus 1 drops the reading entirely, even one
                // not seen before.
                if (coluna > 0 && coluna < NumColunas)
			    {
			        if (!linhas.Any(l => l.Identificador == leit.Identificador))
			        {
			            linhas.Add(leit);
			            celulas.Add(new ItemTabela(linhas.Count, 0, leit.Descricao));
                    }
                    // Row is the reading's position in linhas plus one, because row 0 holds the
                    // headers.
                    var linha = linhas.IndexOf(linhas.First(l => l.Identificador == leit.Identificador)) + 1;
			        var celula = new ItemTabela(linha, coluna, leit.ValorFormatado);
			        // The first value received for a cell is kept; later ones for the same row and
			        // column are ignored.
			        if (!celulas.Any(c => c.Coluna == celula.Coluna && c.Linha == celula.Linha))
			        {
			            celulas.Add(celula);
			        }
			    }
			}
			else if (Argumentos.StartsWith("Fim"))
			{
                // The row count passed is linhas.Count, which excludes the header row.
                View.PreencherTabela(celulas, NumColunas, linhas.Count);
                ShowView();
			}
		}
	}
}
