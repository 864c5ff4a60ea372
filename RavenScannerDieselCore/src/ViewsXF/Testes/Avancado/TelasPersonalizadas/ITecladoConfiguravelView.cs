/*
 * Sub-view contract that shows a keyboard for a given alphabet, limited to a string of allowed
 * characters.
 */
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas;
using System;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    public interface ITecladoConfiguravelView : IXFSubView
    {
        void MostrarTeclado(AlfabetoTeclado alfabeto, String allowedChars);
    }
}
