/*
 * Lets the user tick which measurements to display, up to nine, and closes with Resultado true for
 * Exibir or false for Cancelar. Each of the nine checkbox properties sends its new value through
 * SelecionarMedidas. That method adds or removes the matching Medidas value in
 * MedidasSelecionadas, keeps TotalSelecionadas in step and refreshes the localized count text.
 * ShowAsync clears every box, then adopts the caller's list and ticks a box for each entry in it.
 * The list is held by reference, so the caller's own list reflects every change made while the
 * dialog is open, even when it is then cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoMedidasPresenter : BaseXFDialogPresenter<IOscDialogoMedidasView, bool>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(OscDialogoMedidasPresenter).FullName);

        /// <summary>
        /// Same List instance the caller passed to ShowAsync, so additions and removals made here
        /// are visible to that caller.
        /// </summary>
        public List<Medidas> MedidasSelecionadas;
        /// <summary>
        /// Count of entries in MedidasSelecionadas. It is kept in step by hand in SelecionarMedidas
        /// and checked against the cap of 9.
        /// </summary>
        int TotalSelecionadas;
        private bool _Exibir;
        public bool Exibir
        {
            get { return _Exibir; }
            set { this.ChangeProperty(ref this._Exibir, value); }
        }
        /// <summary>
        /// Each checkbox setter stores whatever SelecionarMedidas returns, which is always the
        /// value requested. The box therefore shows the user's choice even when the list is left
        /// unchanged.
        /// </summary>
        private bool _MaximoSelected;
        public bool MaximoSelected
        {
            get { return _MaximoSelected; }
            set { this.ChangeProperty(ref this._MaximoSelected, SelecionarMedidas(Medidas.Maximo, value)); }
        }
        private bool _MinimoSelected;
        public bool MinimoSelected
        {
            get { return _MinimoSelected; }
            set { this.ChangeProperty(ref this._MinimoSelected, SelecionarMedidas(Medidas.Minimo, value)); }
        }
        private bool _RMSSelected;
        public bool RMSSelected
        {
            get { return _RMSSelected; }
            set { this.ChangeProperty(ref this._RMSSelected, SelecionarMedidas(Medidas.RMS, value)); }
        }
        private bool _TensaoPPSelected;
        public bool TensaoPPSelected
        {
            get { return _TensaoPPSelected; }
            set { this.ChangeProperty(ref this._TensaoPPSelected, SelecionarMedidas(Medidas.TensaoPP, value)); }
        }
        private bool _MediaSelected;
        public bool MediaSelected
        {
            get { return _MediaSelected; }
            set { this.ChangeProperty(ref this._MediaSelected, SelecionarMedidas(Medidas.Media, value)); }
        }
        private bool _FrequenciaSelected;
        public bool FrequenciaSelected
        {
            get { return _FrequenciaSelected; }
            set { this.ChangeProperty(ref this._FrequenciaSelected, SelecionarMedidas(Medidas.Frequencia, value)); }
        }
        private bool _PeriodoSelected;
        public bool PeriodoSelected
        {
            get { return _PeriodoSelected; }
            set { this.ChangeProperty(ref this._PeriodoSelected, SelecionarMedidas(Medidas.Periodo, value)); }
        }
        private bool _DutyPlusSelected;
        public bool DutyPlusSelected
        {
            get { return _DutyPlusSelected; }
            set { this.ChangeProperty(ref this._DutyPlusSelected, SelecionarMedidas(Medidas.DutyPlus, value)); }
        }
        private bool _DutyLessSelected;
        public bool DutyLessSelected
        {
            get { return _DutyLessSelected; }
            set { this.ChangeProperty(ref this._DutyLessSelected, SelecionarMedidas(Medidas.DutyLess, value)); }
        }

        private string _Titulo;
        public string Titulo
        {
            get { return _Titulo; }
            set { this.ChangeProperty(ref this._Titulo, value); }
        }
        private string _Texto;
        public string Texto
        {
            get { return _Texto; }
            set { this.ChangeProperty(ref this._Texto, value); }
        }
        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { this.ChangeProperty(ref this._CancelarCommand, value); }
        }
        private AsyncDelegateCommand _ExibirCommand;
        public AsyncDelegateCommand ExibirCommand
        {
            get { return _ExibirCommand; }
            set { this.ChangeProperty(ref this._ExibirCommand, value); }
        }

        public OscDialogoMedidasPresenter(Aplicativo Aplicativo)

            : base(Aplicativo)
        {
            CancelarCommand = new AsyncDelegateCommand(onCancelar);
            ExibirCommand = new AsyncDelegateCommand(onExibir);
        }

        public Task<bool> ShowAsync(string titulo, List<Medidas> medidas)
        {
            Titulo = titulo;

            // Order matters here. Boxes are cleared before the new list is assigned, and
            // MedidasSelecionadas is set to null first, which the unselect path checks for.
            // Ticking from the list runs afterwards, and each entry is already present, so nothing
            // is added twice and the count stays at medidas.Count.
            MedidasSelecionadas = null;
            LimpaChecks();
            TotalSelecionadas = medidas.Count;
            MedidasSelecionadas = medidas;
            AtualizaMedidasSelecionadas(MedidasSelecionadas);
            return base.ShowViewForResult();
        }

        /// <summary>
        /// Sets all nine boxes to false. It runs while MedidasSelecionadas is null, so each setter
        /// skips the removal and only rewrites Texto.
        /// </summary>
        private Task LimpaChecks()
        {
            MaximoSelected = false;
            MinimoSelected = false;
            RMSSelected = false;
            TensaoPPSelected = false;
            MediaSelected = false;
            FrequenciaSelected = false;
            PeriodoSelected = false;
            DutyPlusSelected = false;
            DutyLessSelected = false;
            return Task.CompletedTask;
        }


        /// <summary>
        /// Closes with Resultado true; onCancelar below does the same with false.
        /// </summary>
        private Task onExibir()
        {
            Resultado = true;
            CloseView();
            return Task.CompletedTask;
        }

        private Task onCancelar()
        {
            Resultado = false;
            CloseView();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ticks the box for each measurement in the list and skips any value outside the nine
        /// cases. Each assignment re-enters SelecionarMedidas, which finds the entry already
        /// present and only logs a warning.
        /// </summary>
        private void AtualizaMedidasSelecionadas(List<Medidas> medidas)
        {
            for (int i = 0; i < medidas.Count; i++)
            {
                switch (medidas[i])
                {
                    case Medidas.Maximo:
                        {
                            MaximoSelected = true;
                            break;
                        }
                    case Medidas.Minimo:
                        {
                            MinimoSelected = true;
                            break;
                        }
                    case Medidas.RMS:
                        {
                            RMSSelected = true;
                            break;
                        }
                    case Medidas.TensaoPP:
                        {
                            TensaoPPSelected = true;
                            break;
                        }
                    case Medidas.Media:
                        {
                            MediaSelected = true;
                            break;
                        }
                    case Medidas.Frequencia:
                        {
                            FrequenciaSelected = true;
                            break;
                        }
                    case Medidas.Periodo:
                        {
                            PeriodoSelected = true;
                            break;
                        }
                    case Medidas.DutyPlus:
                        {
                            DutyPlusSelected = true;
                            break;
                        }
                    case Medidas.DutyLess:
                        {
                            DutyLessSelected = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Central rule for all nine boxes. Ticking adds the measurement only if it is not yet
        /// listed and fewer than 9 are selected. Unticking removes it only when the list exists and
        /// contains it, so a repeated false never decrements twice. With 3 selected, ticking Media
        /// makes 4 and unticking it returns to 3.
        /// </summary>
        private bool SelecionarMedidas(Medidas medida, bool Selecionado)
        {
            IStringsService strings = Aplicativo.GetService<IStringsService>();
            if (Selecionado)
            {
                // Duplicate: returns at once, leaving the count and Texto unchanged.
                if (MedidasSelecionadas.Contains(medida))
                {
                    logger.Warn("Esta medida já foi adicionada a lista");
                    return Selecionado;
                }
                // Cap of 9 selections. At the cap the list and count stay as they are, but Texto
                // is still refreshed below.
                if (TotalSelecionadas < 9)
                {
                    MedidasSelecionadas.Add(medida);
                    TotalSelecionadas++;
                    logger.Warn($"Medida {medida} adicionada a lista");
                    Texto = strings.GetString("oscCanalMedidasItensMaximos", TotalSelecionadas);
                }
                Texto = strings.GetString("oscCanalMedidasItensMaximos", TotalSelecionadas);
            }
            else
            {
                if (MedidasSelecionadas != null && MedidasSelecionadas.Contains(medida))
                {
                    MedidasSelecionadas.Remove(medida);
                    TotalSelecionadas--;
                }
                Texto = strings.GetString("oscCanalMedidasItensMaximos", TotalSelecionadas);
            }
            return Selecionado;
        }
    }
}
