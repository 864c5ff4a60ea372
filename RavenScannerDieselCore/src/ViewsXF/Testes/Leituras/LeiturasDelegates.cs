using System.Collections.Generic;
using Raven.ScannerDiesel.Core.Model;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    /// <summary>
    /// The readings that scrolled into and out of sight.
    /// </summary>
    public delegate void LeiturasVisiveisAlteradasDelegate(List<Leitura> Adicionadas, List<Leitura> Removidas);

    /// <summary>
    /// A reading's check box was ticked or cleared; false keeps the box as it was.
    /// </summary>
    public delegate bool SelecionarLeituraDelegate(Leitura Leitura, bool Selecionada);
}
