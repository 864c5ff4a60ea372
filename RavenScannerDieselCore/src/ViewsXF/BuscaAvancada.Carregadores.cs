/*
 * Defines three nested loader classes whose LoadDataTemplate builds one column's cell by calling
 * back into the owning BuscaAvancada through root, which must be set before the call. The maker
 * and model loaders return their Criar method's result directly; the system loader calls
 * CreateContent on the template it gets.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Row template loaders of the maker, model and system columns (InitializeComponent in BuscaAvancada.Componentes).
    /// </summary>
    public partial class BuscaAvancada
    {
        private sealed class MontadoraTemplateLoader
        {
            internal object[] parentValues;
            internal BuscaAvancada root;
            internal object LoadDataTemplate() => root.CriarCelulaMontadora();
        }

        private sealed class ModeloTemplateLoader
        {
            internal object[] parentValues;
            internal BuscaAvancada root;
            internal object LoadDataTemplate() => root.CriarCelulaModelo();
        }

        private sealed class SistemaTemplateLoader
        {
            internal object[] parentValues;
            internal BuscaAvancada root;
            internal object LoadDataTemplate() => root.CriarTemplateSistema().CreateContent();
        }
    }
}
