/*
 * Turns drags on the oscilloscope chart's overlay icons and label boxes into model values for the
 * trigger, channels, references and cursors, then repositions the icons and asks for a redraw.
 * Each Running pan step clears one of the flags _atualizarTrigger, _atualizarIconesCanal,
 * _atualizarIconesReferencia or _atualizarCursor, and Completed sets it again. Channel samples
 * arrive through AtualizaValores, which records each DadosCanal's 1-based channel in
 * canaisDictionary and listens for Valores changes. Every redraw request goes through
 * AtualizarGrafico, which merges bursts of requests into one background invalidation loop.
 */
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Util;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Raven.ScannerDiesel.Core.OsciloscopioUtil;
using Math = System.Math;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
	public partial class Grafico : ContentView
	{
		/// <summary>
		/// Converts the trigger icon's vertical drag into a trigger voltage on the selected channel
		/// and pushes it through OnTriggerAjustePosicaoMoverCommand.
		/// </summary>
		private void PanGestureRecognizer_imgIconTrigger_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					_atualizarTrigger = false;
					// The drag is measured from the icon's current TranslationY plus the gesture's
					// cumulative TotalY.
					PosicaoLinhaTriggerInicial = imgIconTrigger.TranslationY;
					var posicaoY = PosicaoLinhaTriggerInicial + e.TotalY;

					// Uses the same 0 mapping as desenhaPosicaoTrigger.
					int canal = DadosTrigger.CanalSelecionado == 0 ? 0 : DadosTrigger.CanalSelecionado - 1;
					int posicao = DadosCanais[canal].Posicao;
					// Pixels per voltage step: (_fatorEscalaVertical / tensoesValor[scale]) *
					// _fatorVertical, evaluated left to right.
					float divisor = _fatorEscalaVertical / tensoesValor[DadosCanais[canal].EscalaTensao] * _fatorVertical;
					float gf = posicao * _fatorVertical;
					// gf is the channel's baseline in pixels, and screen Y grows downward, so a
					// drag above the baseline gives a positive difference. For example, gf 204.8
					// and posicaoY 150 give 54.8; with a divisor of 0.2 that is 274, or -274 when
					// the channel is inverted. The cast truncates toward zero.
					var diferenca = gf - posicaoY;
					int tensao = (int)((DadosCanais[canal].InverterOnOff ? -1 : 1) * (diferenca / divisor));
					DadosTrigger.TensaoAtualizar = tensao;

					// The command runs before desenhaPosicaoTrigger, so the move notification has
					// already been raised when the line is redrawn.
					OnTriggerAjustePosicaoMoverCommand?.Execute(null);
					desenhaPosicaoTrigger();
					break;
				case GestureStatus.Completed:
					_atualizarTrigger = true;
					break;
				case GestureStatus.Started:
					break;
			}
		}

		/// <summary>
		/// Converts the time icon's horizontal drag into a trigger time on a 0–800 scale across
		/// LarguraGrafico.
		/// </summary>
		private void PanGestureRecognizer_imgIconTempo_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					_atualizarTrigger = false;
					PosicaoLinhaTempoInicial = imgIconTempo.TranslationX;
					// Example: TranslationX 189 plus 11 is 200; with TotalX 0 and LarguraGrafico
					// 400, tempo is 200 * 800 / 400 = 400.
					var pos = PosicaoLinhaTempoInicial + 11;
					var tam = pos + e.TotalX;
					int tempo = (int)(tam * 800 / LarguraGrafico);
					// Anything below 1, including negatives, becomes 0, and anything past 800
					// becomes 800.
					if (tempo < 1)
						tempo = 0;
					else if (tempo > 800)
						tempo = 800;
					DadosTrigger.TempoAtualizar = tempo;
					OnTempoAjustePosicaoMoverCommand?.Execute(null);
					desenhaPosicaoTrigger();
					break;
				case GestureStatus.Completed:
					_atualizarTrigger = true;
					break;
				case GestureStatus.Started:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Merges redraw requests. Each call sets gerarNovoGrafico, but a worker task starts only
		/// when none exists or the previous one ran to completion. The worker invalidates both
		/// SkiaSharp canvases on the UI thread, waits for that to finish, pauses 100 ms and then
		/// checks for requests that arrived meanwhile. This limits redraws to roughly one per pause
		/// however often gestures or data call in.
		/// </summary>
		public void AtualizarGrafico()
		{
			lock (lockObj)
			{
				gerarNovoGrafico = true;

				// While a worker is still running, the call only sets the flag, and that worker
				// handles it after its pause.
				if (taskAtualizarGrafico == null || taskAtualizarGrafico.Status == TaskStatus.RanToCompletion)
				{
					taskAtualizarGrafico = Task.Factory.StartNew(() =>
					{
						// The flag is cleared before invalidating, so only requests made after
						// this point cause another pass.
						gerarNovoGrafico = false;

						bool done = false;

						Aplicativo.Instance.RunOnUIThread(() =>
						{
							grafico.InvalidateSurface();
							graficoNavegacao.InvalidateSurface();
							done = true;
						});

						// The worker polls in 10 ms steps until the UI-thread callback sets done,
						// so the 100 ms pause counts from when invalidation was queued.
						while (!done)
						{
							System.Threading.Thread.Sleep(10);
						}

						System.Threading.Thread.Sleep(100);

						lock (lockObj)
						{
							// The task reference is set to null before the recursive call so that
							// the call starts a fresh worker. Re-entering lockObj from the same
							// thread is allowed by Monitor.
							if (gerarNovoGrafico)
							{
								gerarNovoGrafico = false;
								taskAtualizarGrafico = null;

								AtualizarGrafico();
							}
						}
					}, TaskCreationOptions.LongRunning);
				}
			}
		}

		/// <summary>
		/// Moves the channel's subscription from old to dadosCanal. canal is 1-based: channel 1
		/// writes Canais[0]. The old object is unhooked first, so passing the same object as both
		/// arguments re-registers it without a duplicate handler.
		/// </summary>
		public void AtualizaValores(int canal, DadosCanal dadosCanal, DadosCanal old)
		{
			if (old != null)
			{
				canaisDictionary.Remove(old);
				old.PropertyChanged -= DadosCanal_PropertyChanged;
			}

			if (dadosCanal != null)
			{
				// Copies the current samples right away, because the PropertyChanged handler only
				// fires on later changes. No redraw is requested here.
				Canais[canal - 1].Valores = dadosCanal.Valores;

				canaisDictionary.Add(dadosCanal, canal);
				dadosCanal.PropertyChanged += DadosCanal_PropertyChanged;
			}
		}

		/// <summary>
		/// Only Valores changes count. Senders not in canaisDictionary, such as objects already
		/// replaced by AtualizaValores, are ignored. A matching sender's samples are copied into
		/// its Canais slot and a redraw is requested.
		/// </summary>
		private void DadosCanal_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(DadosCanal.Valores))
				return;

			if (!canaisDictionary.TryGetValue(sender as DadosCanal, out int canal))
				return;

			Canais[canal - 1].Valores = (sender as DadosCanal).Valores;
			AtualizarGrafico();
		}

		/// <summary>
		/// Copies the three reference sample buffers by fixed index. Unlike the channel path, it
		/// does not request a redraw.
		/// </summary>
		public void AtualizaValoresReferencias()
		{
			Referencias[0].Valores = DadosReferencias[0].Valores;
			Referencias[1].Valores = DadosReferencias[1].Valores;
			Referencias[2].Valores = DadosReferencias[2].Valores;
		}

		/// <summary>
		/// Shared pan handler for the three channel icons and the three reference icons. The sender
		/// picks the slot. moverCanal updates the model and _posicaoIconeHorizontal, and the icon
		/// is then placed from that result.
		/// </summary>
		private void PanGestureRecognizer_Updated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					if (sender == imgCh1)
					{
						_atualizarIconesCanal = false;
						moverCanal(e, imgCh1.TranslationY, CanalOrigem.Ch1);
						// When the clamped drag position sits on the base, the icon stays there.
						// Otherwise it is placed from the model: Posicao * _fatorVertical minus 8,
						// a zero value goes to the base, and values past AlturaGrafico -
						// _alturaTopoTexto are held at that limit. The reference branches test <=
						// 0 instead of == 0.
						if (_posicaoIconeHorizontal == _posicaoBaseIconeHorizontal)
							imgCh1.TranslationY = _posicaoIconeHorizontal;
						else
							imgCh1.TranslationY = DadosCanais[0].Posicao * _fatorVertical == 0 ? _posicaoBaseIconeHorizontal : (DadosCanais[0].Posicao * _fatorVertical) > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosCanais[0].Posicao * _fatorVertical) - 8;
					}
					else if (sender == imgCh2)
					{
						_atualizarIconesCanal = false;
						moverCanal(e, imgCh2.TranslationY, CanalOrigem.Ch2);
						if (_posicaoIconeHorizontal == _posicaoBaseIconeHorizontal)
							imgCh2.TranslationY = _posicaoIconeHorizontal;
						else
							imgCh2.TranslationY = DadosCanais[1].Posicao * _fatorVertical == 0 ? _posicaoBaseIconeHorizontal : (DadosCanais[1].Posicao * _fatorVertical) > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosCanais[1].Posicao * _fatorVertical) - 8;
					}
					else if (sender == imgCh3)
					{
						_atualizarIconesCanal = false;
						moverCanal(e, imgCh3.TranslationY, CanalOrigem.Ch3);
						if (_posicaoIconeHorizontal == _posicaoBaseIconeHorizontal)
							imgCh3.TranslationY = _posicaoIconeHorizontal;
						else
							imgCh3.TranslationY = DadosCanais[2].Posicao * _fatorVertical == 0 ? _posicaoBaseIconeHorizontal : (DadosCanais[2].Posicao * _fatorVertical) > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosCanais[2].Posicao * _fatorVertical) - 8;
					}
					else if (sender == imgRefCh1)
					{
						_atualizarIconesReferencia = false;
						moverCanal(e, imgRefCh1.TranslationY, CanalOrigem.Ref1, true);
						if (_posicaoIconeHorizontal == _posicaoBaseIconeHorizontal)
							imgRefCh1.TranslationY = _posicaoIconeHorizontal;
						else
							imgRefCh1.TranslationY = (Referencias[0].Center * _fatorVertical) <= 0 ? _posicaoBaseIconeHorizontal : (Referencias[0].Center * _fatorVertical) > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (Referencias[0].Center * _fatorVertical) - 8;
					}
					else if (sender == imgRefCh2)
					{
						_atualizarIconesReferencia = false;
						moverCanal(e, imgRefCh2.TranslationY, CanalOrigem.Ref2, true);
						if (_posicaoIconeHorizontal == _posicaoBaseIconeHorizontal)
							imgRefCh2.TranslationY = _posicaoIconeHorizontal;
						else
							imgRefCh2.TranslationY = (Referencias[1].Center * _fatorVertical) <= 0 ? _posicaoBaseIconeHorizontal : (Referencias[1].Center * _fatorVertical) > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (Referencias[1].Center * _fatorVertical) - 8;
					}
					else if (sender == imgRefCh3)
					{
						_atualizarIconesReferencia = false;
						moverCanal(e, imgRefCh3.TranslationY, CanalOrigem.Ref3, true);
						if (_posicaoIconeHorizontal == _posicaoBaseIconeHorizontal)
							imgRefCh3.TranslationY = _posicaoIconeHorizontal;
						else
							imgRefCh3.TranslationY = (Referencias[2].Center * _fatorVertical) <= 0 ? _posicaoBaseIconeHorizontal : (Referencias[2].Center * _fatorVertical) > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (Referencias[2].Center * _fatorVertical) - 8;
					}

					// Runs for every Running step, including one from an unrecognized sender,
					// which only redraws.
					AtualizarGrafico();
					break;
				// Only Completed restores both icon flags. Started and Canceled leave them
				// unchanged.
				case GestureStatus.Completed:
					_atualizarIconesReferencia = true;
					_atualizarIconesCanal = true;
					break;
			}
		}

		/// <summary>
		/// Applies a vertical drag to a channel or reference offset. Channels use (int)canal
		/// directly as an index into DadosCanais and Canais. References use (int)canal - 3 into
		/// Referencias and DadosReferencias. This matches the caller's indices 0–2 only if Ch1–Ch3
		/// cast to 0–2 and Ref1–Ref3 cast to 3–5.
		/// </summary>
		private void moverCanal(PanUpdatedEventArgs paint, double iconePosicaoY, CanalOrigem canal, bool referencia = false)
		{
			var posicaoY = iconePosicaoY + paint.TotalY;
			// References start from the displayed Center, while channels start from the stored
			// DadosCanais Posicao.
			var posIni = referencia ? Referencias[(int)canal - 3].Center : DadosCanais[(int)canal].Posicao;
			// A start below 0 or above 4096 snaps to that bound and the drag is ignored. Otherwise
			// the drag in pixels divided by _fatorVertical is added. Example: start 2000, TotalY
			// 30 and _fatorVertical 0.1 give 2300.
			var posSomadoMove = posIni < 0 ? 0 : posIni > 4096 ? 4096 : posIni + (int)(paint.TotalY / _fatorVertical);
			// Keeps the icon's target Y between _posicaoBaseIconeHorizontal and AlturaGrafico -
			// _alturaTopoTexto. The caller compares this value with the base to choose how to
			// place the icon.
			_posicaoIconeHorizontal = posicaoY < _posicaoBaseIconeHorizontal ? _posicaoBaseIconeHorizontal : posicaoY > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : posicaoY;

			// Channels update both the drawn trace's Center and the stored Posicao; references
			// update their own pair instead.
			if (!referencia)
			{
				Canais[(int)canal].Center = posSomadoMove;
				DadosCanais[(int)canal].Posicao = posSomadoMove;
				return;
			}
			Referencias[(int)canal - 3].Center = posSomadoMove;
			DadosReferencias[(int)canal - 3].Posicao = posSomadoMove;
		}

		/// <summary>
		/// Maps the cursor model onto the overlay and refreshes the readouts. Amplitude runs 0–4096
		/// over AlturaGrafico and time runs 0–800 over LarguraGrafico, each clamped to the chart.
		/// For example, amplitude 2048 with AlturaGrafico 400 puts the line at Y 200.
		/// </summary>
		private void PosicaoDadosCursor()
		{
			LineCursorY1.TranslationY = Math.Min(Math.Max(0, DadosCursor.Cursor1PosicaoAmplitude * AlturaGrafico
								/ 4096), AlturaGrafico);
			// Each icon sits 11 units before its line on the line's axis. On the other axis it is
			// pinned: the Y icons at X 20 and LarguraGrafico - 75, the X icons at Y 20 and
			// AlturaGrafico - 80.
			imgIconCursorY1.TranslationY = LineCursorY1.TranslationY - 11;
			imgIconCursorY1.TranslationX = 20;
			LineCursorY2.TranslationY = Math.Min(Math.Max(0, DadosCursor.Cursor2PosicaoAmplitude * AlturaGrafico
								/ 4096), AlturaGrafico);
			imgIconCursorY2.TranslationY = LineCursorY2.TranslationY - 11;
			imgIconCursorY2.TranslationX = LarguraGrafico - 75;

			LineCursorX1.TranslationX = Math.Min(Math.Max(0, DadosCursor.Cursor1PosicaoTempo * LarguraGrafico
							/ 800), LarguraGrafico);
			imgIconCursorX1.TranslationX = LineCursorX1.TranslationX - 11;
			imgIconCursorX1.TranslationY = 20;
			LineCursorX2.TranslationX = Math.Min(Math.Max(0, DadosCursor.Cursor2PosicaoTempo * LarguraGrafico
							/ 800), LarguraGrafico);
			imgIconCursorX2.TranslationX = LineCursorX2.TranslationX - 11;
			imgIconCursorX2.TranslationY = AlturaGrafico - 80;

			// Colour follows the cursor's source channel. On the Preto theme Ch1 is yellow and Ch2
			// aqua; otherwise Ch1 is orange and Ch2 blue. Any other source is green in both
			// themes.
			if (DadosOsciloscopio.TemaGrafico == Convert.ToInt32(TemaFundoGrafico.Preto))
			{
				LineCursorY1.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Yellow : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Aqua : Brush.Green;
				LineCursorY2.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Yellow : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Aqua : Brush.Green;
				LineCursorX1.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Yellow : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Aqua : Brush.Green;
				LineCursorX2.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Yellow : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Aqua : Brush.Green;
				lblAmplitudeLabel.TextColor = DadosCursor.Origem == CanalOrigem.Ch1 ? Color.Yellow : DadosCursor.Origem == CanalOrigem.Ch2 ? Color.Aqua : Color.Green;
				lblTempoLabel.TextColor = DadosCursor.Origem == CanalOrigem.Ch1 ? Color.Yellow : DadosCursor.Origem == CanalOrigem.Ch2 ? Color.Aqua : Color.Green;
			}
			else
			{ 
				LineCursorY1.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Orange : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Blue : Brush.Green;
				LineCursorY2.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Orange : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Blue : Brush.Green;
				LineCursorX1.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Orange : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Blue : Brush.Green;
				LineCursorX2.Stroke = DadosCursor.Origem == CanalOrigem.Ch1 ? Brush.Orange : DadosCursor.Origem == CanalOrigem.Ch2 ? Brush.Blue : Brush.Green;
				lblAmplitudeLabel.TextColor = DadosCursor.Origem == CanalOrigem.Ch1 ? Color.Orange : DadosCursor.Origem == CanalOrigem.Ch2 ? Color.Blue : Color.Green;
				lblTempoLabel.TextColor = DadosCursor.Origem == CanalOrigem.Ch1 ? Color.Orange : DadosCursor.Origem == CanalOrigem.Ch2 ? Color.Blue : Color.Green;
			}

			// The command runs before the nine readouts are built, so MontaDadosCursor reads
			// DadosCursor after it has run.
			OnAtualizarDadosCursorCommand?.Execute(null);
			MontaDadosCursor(TipoDadoCursorEnum.X1, DadosCursor.Cursor1Tempo);
			MontaDadosCursor(TipoDadoCursorEnum.X2, DadosCursor.Cursor2Tempo);
			MontaDadosCursor(TipoDadoCursorEnum.X1_Tensao, DadosCursor.Cursor1TempoTensao);
			MontaDadosCursor(TipoDadoCursorEnum.X2_Tensao, DadosCursor.Cursor2TempoTensao);
			MontaDadosCursor(TipoDadoCursorEnum.DeltaX, DadosCursor.TempoDelta);
			MontaDadosCursor(TipoDadoCursorEnum.Frequencia, DadosCursor.FrequenciaDelta);
			MontaDadosCursor(TipoDadoCursorEnum.Y1, DadosCursor.Cursor1TensaoAmplitude);
			MontaDadosCursor(TipoDadoCursorEnum.Y2, DadosCursor.Cursor2TensaoAmplitude);
			MontaDadosCursor(TipoDadoCursorEnum.DeltaY, DadosCursor.CursorTensaoDeltaAmplitude);
		}

		/// <summary>
		/// Cursor drag handlers: each one computes _posicaoCursorFinal with moverCursor, stores it
		/// in the matching DadosCursor position and redraws the cursors. Completed sets
		/// _atualizarCursor again.
		/// </summary>
		private void PanGestureRecognizer_HorizontalLineCursorY1_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					_atualizarCursor = false;

					moverCursor(sender,e, CursorTipo.Amplitude, 1);

					DadosCursor.Cursor1PosicaoAmplitude = _posicaoCursorFinal;

					PosicaoDadosCursor();
					break;
				case GestureStatus.Completed:
					_atualizarCursor = true;
					break;
			}
		}

		private void PanGestureRecognizer_HorizontalLineCursorY2_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					_atualizarCursor = false;

					moverCursor(sender, e, CursorTipo.Amplitude, 2);

					DadosCursor.Cursor2PosicaoAmplitude = _posicaoCursorFinal;

					PosicaoDadosCursor();
					break;
				case GestureStatus.Completed:
					_atualizarCursor = true;
					break;
			}
		}

		private void PanGestureRecognizer_VerticalLineCursorX1_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					_atualizarCursor = false;

					moverCursor(sender, e, CursorTipo.Tempo, 1);

					DadosCursor.Cursor1PosicaoTempo = _posicaoCursorFinal;

					PosicaoDadosCursor();
					break;
				case GestureStatus.Completed:
					_atualizarCursor = true;
					break;
			}
		}

		private void PanGestureRecognizer_VerticalLineCursorX2_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					_atualizarCursor = false;

					moverCursor(sender, e, CursorTipo.Tempo, 2);

					DadosCursor.Cursor2PosicaoTempo = _posicaoCursorFinal;

					PosicaoDadosCursor();
					break;
				case GestureStatus.Completed:
					_atualizarCursor = true;
					break;
			}
		}

		/// <summary>
		/// Works out a cursor's new model position in _posicaoCursorFinal. The sender argument is
		/// not read. For any other cursorTipo the field keeps its previous value, and the caller
		/// stores that value again.
		/// </summary>
		private void moverCursor(object sender, PanUpdatedEventArgs e, CursorTipo cursorTipo, int cursorId)
		{
			int _posicao;

			switch (cursorTipo)
			{
				case CursorTipo.Tempo:
					if (cursorId.Equals(1))
					{
						_posicaoCursorInicial = (int)imgIconCursorX1.TranslationX;
						// Time cursors start from the icon's X: drag pixels are scaled to 0–800,
						// 10 is added, and the result is clamped. Example: X 89, TotalX 10 and
						// width 400 give 99 * 800 / 400 + 10 = 208.
						_posicao = (int)((_posicaoCursorInicial + (int)e.TotalX) * 800 / LarguraGrafico) + 10;
						_posicaoCursorFinal = _posicao <= 0 ? 0 :
											_posicao >= 800 ? 800 : _posicao;
					}
					else
					{
						_posicaoCursorInicial = (int)imgIconCursorX2.TranslationX;
						_posicao = (int)((_posicaoCursorInicial + (int)e.TotalX) * 800 / LarguraGrafico) + 10;
						_posicaoCursorFinal = _posicao <= 0 ? 0 :
											_posicao >= 800 ? 800 : _posicao;
					}
					break;
				case CursorTipo.Amplitude:
					if (cursorId.Equals(1))
					{
						// Amplitude cursors start from the stored model value, and TotalY is added
						// without scaling from pixels before clamping to 0–4096.
						_posicaoCursorInicial = DadosCursor.Cursor1PosicaoAmplitude;
						_posicao = _posicaoCursorInicial + (int)e.TotalY;
						_posicaoCursorFinal = _posicao <= 0 ? 0 : _posicao >= 4096 ?
											4096 : _posicao;
										}
					else
					{
						_posicaoCursorInicial = DadosCursor.Cursor2PosicaoAmplitude;
						_posicao = _posicaoCursorInicial + (int)e.TotalY;
						_posicaoCursorFinal = _posicao <= 0 ? 0 : _posicao >= 4096 ?
											4096 : _posicao;
										}

					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Lets the user drag a readout box. Each axis moves separately, and only when the box
		/// would stay fully inside the chart; a rejected axis keeps its old offset.
		/// </summary>
		private void PanGestureRecognizer_LabelsDadosCursorTempo_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					var xCanalAtualTempo = LabelDadosCursorTempo.TranslationX;
					var yCanalAtualTempo = LabelDadosCursorTempo.TranslationY;
					var movimentoAtualXCanalTempo = xCanalAtualTempo + e.TotalX;
					var movimentoAtualYCanalTempo = yCanalAtualTempo + e.TotalY;

					if (movimentoAtualXCanalTempo >= 0 &&
							Math.Abs(movimentoAtualXCanalTempo) + LabelDadosCursorTempo.Width < LarguraGrafico)
					{
						LabelDadosCursorTempo.TranslationX = movimentoAtualXCanalTempo;
					}

					if (movimentoAtualYCanalTempo >= 0 &&
							Math.Abs(movimentoAtualYCanalTempo) + LabelDadosCursorTempo.Height < AlturaGrafico)
					{
						LabelDadosCursorTempo.TranslationY = movimentoAtualYCanalTempo;
					}
					break;
			}
		}

		private void PanGestureRecognizer_LabelsDadosCursorAmplitude_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					var xCanalAtualAmplitude = LabelDadosCursorAmplitude.TranslationX;
					var yCanalAtualAmplitude = LabelDadosCursorAmplitude.TranslationY;
					var movimentoAtualXCanalAmplitude = xCanalAtualAmplitude + e.TotalX;
					var movimentoAtualYCanalAmplitude = yCanalAtualAmplitude + e.TotalY;

					if (movimentoAtualXCanalAmplitude >= 0 &&
							Math.Abs(movimentoAtualXCanalAmplitude) + LabelDadosCursorAmplitude.Width < LarguraGrafico)
					{
						LabelDadosCursorAmplitude.TranslationX = movimentoAtualXCanalAmplitude;
					}

					if (movimentoAtualYCanalAmplitude >= 0 &&
							Math.Abs(movimentoAtualYCanalAmplitude) + LabelDadosCursorAmplitude.Height < AlturaGrafico)
					{
						LabelDadosCursorAmplitude.TranslationY = movimentoAtualYCanalAmplitude;
					}
					break;
			}
		}

		/// <summary>
		/// Drags the Ch1 measurement box with the same per-axis bounds.
		/// </summary>
		private void PanGestureRecognizer_DadosMedidasCh1_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					var xCanalAtual = LabelDadosMedidasCh1.TranslationX;
					var yCanalAtual = LabelDadosMedidasCh1.TranslationY;
					var movimentoAtualXCanal = xCanalAtual + e.TotalX;
					var movimentoAtualYCanal = yCanalAtual + e.TotalY;

					if (movimentoAtualXCanal >= 0 &&
							Math.Abs(movimentoAtualXCanal) + LabelDadosMedidasCh1.Width < LarguraGrafico)
					{
						LabelDadosMedidasCh1.TranslationX = movimentoAtualXCanal;
					}

					if (movimentoAtualYCanal >= 0 &&
							Math.Abs(movimentoAtualYCanal) + LabelDadosMedidasCh1.Height < AlturaGrafico)
					{
						LabelDadosMedidasCh1.TranslationY = movimentoAtualYCanal;
						// An accepted vertical move marks the box as user-placed.
						_posicaoLabelInicialCh1 = false;
					}

					break;
				// Every status other than Running, including Started, Completed and Canceled,
				// marks the box as back in its initial position once its bottom edge is past the
				// chart height.
				default:
					if (Math.Abs(LabelDadosMedidasCh1.TranslationY) + LabelDadosMedidasCh1.Height > AlturaGrafico)
					{
						_posicaoLabelInicialCh1 = true;
					}
					break;
			}
		}

		/// <summary>
		/// Same drag and reset rules as the Ch1 box, using _posicaoLabelInicialCh2.
		/// </summary>
		private void PanGestureRecognizer_DadosMedidasCh2_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					var xCanalAtual = LabelDadosMedidasCh2.TranslationX;
					var yCanalAtual = LabelDadosMedidasCh2.TranslationY;
					var movimentoAtualXCanal = xCanalAtual + e.TotalX;
					var movimentoAtualYCanal = yCanalAtual + e.TotalY;

					if (movimentoAtualXCanal >= 0 &&
							Math.Abs(movimentoAtualXCanal) + LabelDadosMedidasCh2.Width < LarguraGrafico)
					{
						LabelDadosMedidasCh2.TranslationX = movimentoAtualXCanal;
					}

					if (movimentoAtualYCanal >= 0 &&
							Math.Abs(movimentoAtualYCanal) + LabelDadosMedidasCh2.Height < AlturaGrafico)
					{
						LabelDadosMedidasCh2.TranslationY = movimentoAtualYCanal;
						_posicaoLabelInicialCh2 = false;
					}

					break;
				default:
					if (Math.Abs(LabelDadosMedidasCh2.TranslationY) + LabelDadosMedidasCh2.Height > AlturaGrafico)
					{
						_posicaoLabelInicialCh2 = true;
					}
					break;
			}
		}
	}
}
