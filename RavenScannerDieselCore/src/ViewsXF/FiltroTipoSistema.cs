using System;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [Flags]
    public enum FiltroTipoSistema
    {
        Todos = 1,
        Otto = 2,
        Diesel = 4,
        DieselPesado = 8
    }
}
