/*
 * Holds a Guid, an int serial, two DateTime values, a TipoFatura, a plan string, two decimal
 * amounts and two boolean flags, each read from its backing field and written through the
 * inherited ChangeProperty helper. Nothing here computes one field from another or checks the
 * values, so callers set each one directly.
 */
using Raven.ScannerDiesel.Core.Model;
using System;

namespace Raven.ScannerDiesel.Core.Model.CentralDoCliente
{
    public class Fatura :
        BaseNotifyPropertyChanged
    {

        private Guid _Oid;
        private int _Serial;
        private DateTime _Vencimento;
        private TipoFatura _Tipo;
        private string _Plano;
        /// <summary>
        /// Desconto and Valor are stored separately; no net amount is derived here, and decimal
        /// keeps both free of binary floating-point rounding.
        /// </summary>
        private decimal _Desconto;
        private decimal _Valor;
        private bool _CreditoRecorrente;
        private bool _Boleto;
        /// <summary>
        /// Until assigned, Plano is null and both DateTime fields hold DateTime.MinValue.
        /// </summary>
        private DateTime _FechamentoPrevisto;

        public Guid Oid
        {
            get => _Oid;
            set => ChangeProperty(ref _Oid, value);
        }

        public int Serial
        {
            get => _Serial;
            set => ChangeProperty(ref _Serial, value);
        }

        public DateTime Vencimento
        {
            get => _Vencimento;
            set => ChangeProperty(ref _Vencimento, value);
        }

        public TipoFatura Tipo
        {
            get => _Tipo;
            set => ChangeProperty(ref _Tipo, value);
        }

        public string Plano
        {
            get => _Plano;
            set => ChangeProperty(ref _Plano, value);
        }

        public decimal Desconto
        {
            get => _Desconto;
            set => ChangeProperty(ref _Desconto, value);
        }

        public decimal Valor
        {
            get => _Valor;
            set => ChangeProperty(ref _Valor, value);
        }

        /// <summary>
        /// CreditoRecorrente and Boleto are separate flags; nothing here stops both from being true
        /// at once.
        /// </summary>
        public bool CreditoRecorrente
        {
            get => _CreditoRecorrente;
            set => ChangeProperty(ref _CreditoRecorrente, value);
        }

        public bool Boleto
        {
            get => _Boleto;
            set => ChangeProperty(ref _Boleto, value);
        }

        public DateTime FechamentoPrevisto
        {
            get => _FechamentoPrevisto;
            set => ChangeProperty(ref _FechamentoPrevisto, value);
        }
    }
}
