/*
 * Readings sub-view contract that raises an event when the visible readings change and another
 * when a reading or a favorite reading is selected; both selection events share one delegate type.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    public interface ILeiturasView : IXFSubView
    {
        event LeiturasVisiveisAlteradasDelegate LeiturasVisiveisAlteradas;
        event SelecionarLeituraDelegate SelecionarLeitura;
        event SelecionarLeituraDelegate SelecionarLeituraFavorita;
    }
}
