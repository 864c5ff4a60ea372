namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    /// <summary>
    /// Item factories of the licence and block lists that InitializeComponent (InformacoesSistema.Componentes) names.
    /// </summary>
    public partial class InformacoesSistema
    {
        private object CriarItemLiberacao() => CriarTemplateLiberacao().CreateContent();

        private object CriarItemBloco() => new BlocoTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate();

        private sealed partial class BlocoTemplateLoader
        {
            internal object[] parentValues;
        }
    }
}
