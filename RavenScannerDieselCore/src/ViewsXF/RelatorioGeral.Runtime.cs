using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// What the generated layout (RelatorioGeral.Componentes) and its row loaders (RelatorioGeral.ItemSistema) use besides.
    /// </summary>
    public partial class RelatorioGeral
    {
        private ScrollView scroll;

        /// <summary>
        /// The layout from a XAML file that a resource loader or file provider supplies.
        /// </summary>
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(RelatorioGeral));
        }

        private sealed partial class SistemaTemplateLoader
        {
            internal object[] parentValues;
            internal RelatorioGeral root;
        }

        /// <summary>
        /// Loader of a fault row (CreateFalhaItemTemplate).
        /// </summary>
        private sealed class FalhaTemplateLoader
        {
            internal object[] parentValues;
            internal RelatorioGeral root;
            internal object LoadDataTemplate() => root.CreateFalhaItemTemplate().CreateContent();
        }
    }
}
