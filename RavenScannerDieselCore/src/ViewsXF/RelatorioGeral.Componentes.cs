namespace Raven.ScannerDiesel.Core.ViewsXF
{
    using System;
    using System.CodeDom.Compiler;
    using System.Reflection;
    using System.Xml.Serialization;
    using Raven.ScannerDiesel.Core.Model.RelatorioGeral;
    using Raven.ScannerDiesel.Core.Xaml;
    using Raven.ScannerDiesel.Core.Xaml.Controls;
    using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Xaml.Diagnostics;
    
    
    public partial class RelatorioGeral : Raven.ScannerDiesel.Core.ViewsXF.XFViewBase, global::Raven.ScannerDiesel.Core.ViewsXF.IRelatorioGeralView {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (((global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled == true) && (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery() {
                            AssemblyName = typeof(RelatorioGeral).GetTypeInfo().Assembly.GetName(),
                            ResourcePath = "Core/ViewsXF/RelatorioGeral.xaml",
                            Instance = this}) == true))) {
            __InitComponentRuntime();
                return;
            }
            if (((global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null) 
                        && (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null))) {
            __InitComponentRuntime();
                return;
            }
            var notConverter = new global::Raven.ScannerDiesel.Core.Xaml.ValueConverters.BooleanNotConverter();
            var __notConverter = notConverter;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(notConverter, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 13, 10);
            var lang = new global::Raven.ScannerDiesel.Core.Xaml.ValueConverters.LangConverter();
     var __lang = lang;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lang, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 14, 10);
            var hc50p3 = new global::Raven.ScannerDiesel.Core.Xaml.ValueConverters.HeightRequestConverter();
            var __hc50p3 = hc50p3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(hc50p3, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 15, 10);
            var row50 = new global::Xamarin.Forms.RowDefinition();
            var __row50 = row50;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(row50, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 21, 22);
            var rowContent = new global::Xamarin.Forms.RowDefinition();
            var __rowContent = rowContent;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowContent, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 22, 22);
            var rowFooter = new global::Xamarin.Forms.RowDefinition();
            var __rowFooter = rowFooter;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowFooter, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 23, 22);
            var keyTitle = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            var __keyTitle = keyTitle;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(keyTitle, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 27, 32);
            var source = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __source = source;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(source, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 27, 68);
            var labelTitle = new global::Xamarin.Forms.Label();
            var __labelTitle = labelTitle;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelTitle, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 27, 26);
            var keyDescription = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            var __keyDescription = keyDescription;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(keyDescription, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 28, 32);
            var nomemotorBind = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __nomemotorBind = nomemotorBind;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(nomemotorBind, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 28, 68);
            var labelNomemotor = new global::Xamarin.Forms.Label();
            var __labelNomemotor = labelNomemotor;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelNomemotor, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 28, 26);
            var staLabels = new global::Xamarin.Forms.StackLayout();
            var __staLabels = staLabels;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(staLabels, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 26, 22);
            var grdTitle = new global::Raven.ScannerDiesel.Core.Xaml.Controls.BackgroundPanel();
            var __grdTitle = grdTitle;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(grdTitle, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 25, 18);
            var colImage = new global::Xamarin.Forms.ColumnDefinition();
            var __colImage = colImage;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(colImage, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 34, 30);
            var colText = new global::Xamarin.Forms.ColumnDefinition();
            var __colText = colText;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(colText, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 35, 30);
            var imageSource = new global::Raven.ScannerDiesel.Core.Xaml.ImageResourceExtension();
            var __imageSource = imageSource;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(imageSource, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 37, 32);
            var imageRelatorio = new global::Xamarin.Forms.Image();
            var __imageRelatorio = imageRelatorio;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(imageRelatorio, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 37, 26);
            var typeInicial = typeof(global::Xamarin.Forms.StackLayout);
            var __typeInicial = typeInicial;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeInicial, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 41, 46);
            var bindStatusInicial = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusInicial = bindStatusInicial;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusInicial, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 41, 80);
            var statusInicial = RelatorioGeralStatus.Inicial;
            var setterVisibilityFalse1451 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1451 = setterVisibilityFalse1451;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1451, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 42, 38);
            var triggerInicialFalse = new global::Xamarin.Forms.DataTrigger(__typeInicial);
            var __triggerInicialFalse = triggerInicialFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerInicialFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 41, 34);
            var bindLabelErro = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __bindLabelErro = bindLabelErro;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindLabelErro, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 45, 36);
            var labelErro = new global::Xamarin.Forms.Label();
            var __labelErro = labelErro;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelErro, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 45, 30);
            var keyBotaoVerde = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            var __keyBotaoVerde = keyBotaoVerde;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(keyBotaoVerde, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 46, 53);
            var bindBotaoGerar = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindBotaoGerar = bindBotaoGerar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindBotaoGerar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 46, 89);
            var lgBtnGerarRelatorio = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgBtnGerarRelatorio = lgBtnGerarRelatorio;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgBtnGerarRelatorio, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 47, 92);
            var labelGerarRelatorio = new global::Xamarin.Forms.Label();
            var __labelGerarRelatorio = labelGerarRelatorio;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelGerarRelatorio, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 47, 34);
            var btnGerarRelatorio = new global::Raven.ScannerDiesel.Core.Xaml.Controls.ContentButton();
            var __btnGerarRelatorio = btnGerarRelatorio;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(btnGerarRelatorio, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 46, 30);
            var staBtnGerarRelatorio = new global::Xamarin.Forms.StackLayout();
            var __staBtnGerarRelatorio = staBtnGerarRelatorio;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(staBtnGerarRelatorio, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 39, 26);
            var typeGerando = typeof(global::Xamarin.Forms.StackLayout);
            var __typeGerando = typeGerando;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeGerando, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 53, 46);
            var bindStatusGerando = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusGerando = bindStatusGerando;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusGerando, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 53, 80);
            var statusGerando = RelatorioGeralStatus.Gerando;
            var setterVisibilityFalse1453 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1453 = setterVisibilityFalse1453;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1453, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 54, 38);
            var triggerExecutandoFalse = new global::Xamarin.Forms.DataTrigger(__typeGerando);
            var __triggerExecutandoFalse = triggerExecutandoFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerExecutandoFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 53, 34);
            var typeExcluindo = typeof(global::Xamarin.Forms.StackLayout);
            var __typeExcluindo = typeExcluindo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeExcluindo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 56, 46);
            var bindStatusExcluindo = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusExcluindo = bindStatusExcluindo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusExcluindo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 56, 80);
            var statusExcluindo = RelatorioGeralStatus.Excluindo;
            var setterVisibilityFalse1460 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1460 = setterVisibilityFalse1460;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1460, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 57, 38);
            var triggerGerandoFalse = new global::Xamarin.Forms.DataTrigger(__typeExcluindo);
            var __triggerGerandoFalse = triggerGerandoFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerGerandoFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 56, 34);
            var lgTextoExecutando = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgTextoExecutando = lgTextoExecutando;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgTextoExecutando, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 60, 36);
            var typeLabelExcluindo = typeof(global::Xamarin.Forms.Label);
            var __typeLabelExcluindo = typeLabelExcluindo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeLabelExcluindo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 62, 50);
            var bindStatusLabel = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusLabel = bindStatusLabel;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusLabel, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 62, 78);
            var statusLabelExcluindo = RelatorioGeralStatus.Excluindo;
            var lgTextoExcluindo = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgTextoExcluindo = lgTextoExcluindo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgTextoExcluindo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 63, 65);
            var setterTextoLabelExcluindo = new global::Xamarin.Forms.Setter();
            var __setterTextoLabelExcluindo = setterTextoLabelExcluindo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterTextoLabelExcluindo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 63, 42);
            var triggerLabelExcluindo = new global::Xamarin.Forms.DataTrigger(__typeLabelExcluindo);
            var __triggerLabelExcluindo = triggerLabelExcluindo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerLabelExcluindo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 62, 38);
            var _labelTextoExecutando = new global::Xamarin.Forms.Label();
            var ___labelTextoExecutando = _labelTextoExecutando;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(_labelTextoExecutando, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 60, 30);
            var bindMensagem = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindMensagem = bindMensagem;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindMensagem, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 67, 36);
            var labelMensagem = new global::Xamarin.Forms.Label();
            var __labelMensagem = labelMensagem;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelMensagem, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 67, 30);
            var staMensagem = new global::Xamarin.Forms.StackLayout();
            var __staMensagem = staMensagem;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(staMensagem, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 51, 26);
            var typeExibindoFalhas = typeof(global::Xamarin.Forms.ScrollView);
            var __typeExibindoFalhas = typeExibindoFalhas;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeExibindoFalhas, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 72, 46);
            var bindStatusFalhas = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusFalhas = bindStatusFalhas;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusFalhas, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 72, 79);
            var statusExibindoFalhas = RelatorioGeralStatus.ExibindoFalhas;
            var setterVisibilityFalse1468 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1468 = setterVisibilityFalse1468;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1468, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 73, 38);
            var triggerExibirErroFalse = new global::Xamarin.Forms.DataTrigger(__typeExibindoFalhas);
            var __triggerExibirErroFalse = triggerExibirErroFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerExibirErroFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 72, 34);
            var bindInfo = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindInfo = bindInfo;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindInfo, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 76, 42);
            var templateFalhas = new global::Xamarin.Forms.DataTemplate();
            var __templateFalhas = templateFalhas;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(templateFalhas, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 78, 38);
            var staFalhas = new global::Xamarin.Forms.StackLayout();
            var __staFalhas = staFalhas;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(staFalhas, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 76, 30);
            var scrollFalhas = new global::Xamarin.Forms.ScrollView();
            var __scrollFalhas = scrollFalhas;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(scrollFalhas, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 70, 26);
            var typeCompartilhando = typeof(global::Xamarin.Forms.StackLayout);
            var __typeCompartilhando = typeCompartilhando;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeCompartilhando, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 127, 46);
            var bindStatusCompartilhando = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusCompartilhando = bindStatusCompartilhando;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusCompartilhando, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 127, 80);
            var statusCompartilhando = RelatorioGeralStatus.Compartilhando;
            var setterVisibilityFalse1482 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1482 = setterVisibilityFalse1482;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1482, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 128, 38);
            var triggerCompartilhandoFalse = new global::Xamarin.Forms.DataTrigger(__typeCompartilhando);
            var __triggerCompartilhandoFalse = triggerCompartilhandoFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerCompartilhandoFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 127, 34);
            var lgImeiLabel = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgImeiLabel = lgImeiLabel;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgImeiLabel, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 131, 36);
            var labelImeiCompartilhar = new global::Xamarin.Forms.Label();
            var __labelImeiCompartilhar = labelImeiCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelImeiCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 131, 30);
            var colLabel = new global::Xamarin.Forms.ColumnDefinition();
            var __colLabel = colLabel;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(colLabel, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 134, 38);
            var colEntry = new global::Xamarin.Forms.ColumnDefinition();
            var __colEntry = colEntry;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(colEntry, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 135, 38);
            var lgImeiPlaceholder = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgImeiPlaceholder = lgImeiPlaceholder;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgImeiPlaceholder, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 137, 40);
            var labelImeiPlaceholder = new global::Xamarin.Forms.Label();
            var __labelImeiPlaceholder = labelImeiPlaceholder;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelImeiPlaceholder, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 137, 34);
            var bindImei = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindImei = bindImei;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindImei, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 138, 103);
            var entryImeiHint = new global::Raven.ScannerDiesel.Core.Xaml.Controls.TextBox();
            var __entryImeiHint = entryImeiHint;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(entryImeiHint, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 138, 34);
            var lgPlacaPlaceholder = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgPlacaPlaceholder = lgPlacaPlaceholder;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgPlacaPlaceholder, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 139, 53);
            var labelPlacaPlaceholder = new global::Xamarin.Forms.Label();
            var __labelPlacaPlaceholder = labelPlacaPlaceholder;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelPlacaPlaceholder, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 139, 34);
            var bindPlaca = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindPlaca = bindPlaca;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindPlaca, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 140, 99);
            var entryPlaca = new global::Raven.ScannerDiesel.Core.Xaml.Controls.TextBox();
            var __entryPlaca = entryPlaca;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(entryPlaca, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 140, 34);
            var gridCompartilhar = new global::Xamarin.Forms.Grid();
            var __gridCompartilhar = gridCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(gridCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 132, 30);
            var keyBtnCompartilhar = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            var __keyBtnCompartilhar = keyBtnCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(keyBtnCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 142, 53);
            var bindBtnCompartilhar = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindBtnCompartilhar = bindBtnCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindBtnCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 142, 89);
            var lgBtnCompartilhar = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgBtnCompartilhar = lgBtnCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgBtnCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 143, 92);
            var labelCompartilhar = new global::Xamarin.Forms.Label();
            var __labelCompartilhar = labelCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 143, 34);
            var btnCompartilhar = new global::Raven.ScannerDiesel.Core.Xaml.Controls.ContentButton();
            var __btnCompartilhar = btnCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(btnCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 142, 30);
            var staCompartilhar = new global::Xamarin.Forms.StackLayout();
            var __staCompartilhar = staCompartilhar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(staCompartilhar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 125, 26);
            var gridMotorErrors = new global::Xamarin.Forms.Grid();
            var __gridMotorErrors = gridMotorErrors;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(gridMotorErrors, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 32, 22);
            var grdResult = new global::Raven.ScannerDiesel.Core.Xaml.Controls.BackgroundPanel();
            var __grdResult = grdResult;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(grdResult, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 31, 18);
            var lgBtnTermino = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgBtnTermino = lgBtnTermino;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgBtnTermino, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 150, 44);
            var bindBtnTermino = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindBtnTermino = bindBtnTermino;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindBtnTermino, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 150, 89);
            var typeBtnTermino = typeof(global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton);
            var __typeBtnTermino = typeBtnTermino;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeBtnTermino, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 152, 42);
            var bindStatusBtnTermino = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusBtnTermino = bindStatusBtnTermino;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusBtnTermino, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 152, 86);
            var statusBtnTermino = RelatorioGeralStatus.ExibindoFalhas;
            var setterVisibilityFalse1486 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1486 = setterVisibilityFalse1486;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1486, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 153, 34);
            var triggerBtnTerminoFalse = new global::Xamarin.Forms.DataTrigger(__typeBtnTermino);
            var __triggerBtnTerminoFalse = triggerBtnTerminoFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerBtnTerminoFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 152, 30);
            var btnTermino = new global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton();
            var __btnTermino = btnTermino;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(btnTermino, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 150, 22);
            var lgBtnExcluir = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgBtnExcluir = lgBtnExcluir;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgBtnExcluir, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 157, 44);
            var bindBtnExcluir = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindBtnExcluir = bindBtnExcluir;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindBtnExcluir, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 157, 90);
            var typeBtnExcluir = typeof(global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton);
            var __typeBtnExcluir = typeBtnExcluir;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(typeBtnExcluir, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 159, 42);
            var bindStatusBtnExcluir = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindStatusBtnExcluir = bindStatusBtnExcluir;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindStatusBtnExcluir, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 159, 86);
            var statusBtnExcluir = RelatorioGeralStatus.ExibindoFalhas;
            var setterVisibilityFalse1492 = new global::Xamarin.Forms.Setter();
            var __setterVisibilityFalse1492 = setterVisibilityFalse1492;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(setterVisibilityFalse1492, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 160, 34);
            var triggerBtnExcluirFalse = new global::Xamarin.Forms.DataTrigger(__typeBtnExcluir);
            var __triggerBtnExcluirFalse = triggerBtnExcluirFalse;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(triggerBtnExcluirFalse, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 159, 30);
            var btnExcluir = new global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton();
            var __btnExcluir = btnExcluir;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(btnExcluir, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 157, 22);
            var lgBtnCancelar = new global::Raven.ScannerDiesel.Core.Xaml.LangExtension();
            var __lgBtnCancelar = lgBtnCancelar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(lgBtnCancelar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 164, 44);
            var bindBtnCancelar = new global::Xamarin.Forms.Xaml.BindingExtension();
            var __bindBtnCancelar = bindBtnCancelar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindBtnCancelar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 164, 70);
            var btnCancelar = new global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton();
            var __btnCancelar = btnCancelar;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(btnCancelar, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 164, 22);
            var staBottons = new global::Xamarin.Forms.StackLayout();
            var __staBottons = staBottons;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(staBottons, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 149, 18);
            var gridViewBox = new global::Xamarin.Forms.Grid();
            var __gridViewBox = gridViewBox;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(gridViewBox, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 19, 14);
            var viewBox = new global::Raven.ScannerDiesel.Core.Xaml.Controls.ViewBox();
            var __viewBox = viewBox;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(viewBox, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 18, 10);
            RelatorioGeral _rootRelatorioGeral = this;
            RelatorioGeral __rootRelatorioGeral = _rootRelatorioGeral;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(_rootRelatorioGeral, new global::System.Uri("C:\\Projetos\\Raven\\Scanner3\\Scanner3\\Core\\ViewsXF\\RelatorioGeral.xaml;assembly=Scanner3.Android", global::System.UriKind.RelativeOrAbsolute), 2, 2);
            global::Xamarin.Forms.Internals.INameScope nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(_rootRelatorioGeral);
            if ((nameScope == null)) {
                nameScope = new global::Xamarin.Forms.Internals.NameScope();
            }
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(_rootRelatorioGeral, nameScope);
            nameScope.RegisterName("scroll", scrollFalhas);
            if ((((global::Xamarin.Forms.Element)scrollFalhas).StyleId == null)) {
                ((global::Xamarin.Forms.Element)scrollFalhas).StyleId = "scroll";
            }
            this.scroll = scrollFalhas;
          this.Resources.Add("not", notConverter);
          this.Resources.Add("lang", lang);
            hc50p3.MinHeight = 50;
            hc50p3.Padding = 3;
          this.Resources.Add("hc50p3", hc50p3);
            gridViewBox.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 1004D);
            gridViewBox.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 530D);
            gridViewBox.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10D));
            row50.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("50"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(gridViewBox.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty))).Add(row50);
            rowContent.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(gridViewBox.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty))).Add(rowContent);
            rowFooter.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("50"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(gridViewBox.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty))).Add(rowFooter);
            staLabels.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            staLabels.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            staLabels.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            keyTitle.Key = "TitleLabel";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider = keyTitle;
            var keyTitle__xamlServiceProvider1448 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __keyTitle__xamlServiceProvider1448 = keyTitle__xamlServiceProvider1448;
            var keyTitle__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelTitle,
                        staLabels,
                        grdTitle,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.StyleProperty, nameScope);
            keyTitle__xamlServiceProvider1448.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), keyTitle__valueTarget);
            keyTitle__xamlServiceProvider1448.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), keyTitle__valueTarget);
            var keyTitle__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            keyTitle__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            keyTitle__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            keyTitle__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            keyTitle__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            keyTitle__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            keyTitle__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            keyTitle__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            keyTitle__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            keyTitle__xamlServiceProvider1448.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(keyTitle__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            keyTitle__xamlServiceProvider1448.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(27, 32)));
            object style = ((IMarkupExtension)__valueProvider).ProvideValue(keyTitle__xamlServiceProvider1448);
            labelTitle.Style = (style as global::Xamarin.Forms.Style);
            source.Source = "relatorioGeral_titulo";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider1 = source;
            var source__xamlServiceProvider1450 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __source__xamlServiceProvider1450 = source__xamlServiceProvider1450;
            var source__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelTitle,
                        staLabels,
                        grdTitle,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            source__xamlServiceProvider1450.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), source__valueTarget);
            source__xamlServiceProvider1450.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), source__valueTarget);
            var source__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            source__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            source__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            source__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            source__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            source__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            source__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            source__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            source__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            source__xamlServiceProvider1450.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(source__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            source__xamlServiceProvider1450.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(27, 68)));
            object source__resolvedValue = ((IMarkupExtension)__valueProvider1).ProvideValue(source__xamlServiceProvider1450);
            labelTitle.Text = (string)source__resolvedValue;
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staLabels.Children)).Add(labelTitle);
            keyDescription.Key = "TitleLabel";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider2 = keyDescription;
            var keyDescription__xamlServiceProvider1453 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __keyDescription__xamlServiceProvider1453 = keyDescription__xamlServiceProvider1453;
            var keyDescription__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelNomemotor,
                        staLabels,
                        grdTitle,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.StyleProperty, nameScope);
            keyDescription__xamlServiceProvider1453.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), keyDescription__valueTarget);
            keyDescription__xamlServiceProvider1453.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), keyDescription__valueTarget);
            var keyDescription__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            keyDescription__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            keyDescription__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            keyDescription__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            keyDescription__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            keyDescription__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            keyDescription__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            keyDescription__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            keyDescription__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            keyDescription__xamlServiceProvider1453.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(keyDescription__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            keyDescription__xamlServiceProvider1453.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(28, 32)));
            object styleNomemotor = ((IMarkupExtension)__valueProvider2).ProvideValue(keyDescription__xamlServiceProvider1453);
            labelNomemotor.Style = (styleNomemotor as global::Xamarin.Forms.Style);
            nomemotorBind.Path = "Modelo.NomeMotor";
            global::Xamarin.Forms.BindingBase nomemotorBind__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(nomemotorBind)).ProvideValue(null);
            labelNomemotor.SetBinding(Label.TextProperty, nomemotorBind__bindingbase);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staLabels.Children)).Add(labelNomemotor);
            grdTitle.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, staLabels);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridViewBox.Children)).Add(grdTitle);
            grdResult.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            colImage.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("350"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(gridMotorErrors.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(colImage);
            colText.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(gridMotorErrors.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(colText);
            imageSource.Source = "relatorio_big.png";
            global::Raven.ScannerDiesel.Core.Xaml.ImageResourceExtension __valueProvider3 = imageSource;
            var imageSource__xamlServiceProvider1473 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __imageSource__xamlServiceProvider1473 = imageSource__xamlServiceProvider1473;
            var imageSource__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        imageRelatorio,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Image.SourceProperty, nameScope);
            imageSource__xamlServiceProvider1473.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), imageSource__valueTarget);
            imageSource__xamlServiceProvider1473.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), imageSource__valueTarget);
            var imageSource__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            imageSource__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            imageSource__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            imageSource__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            imageSource__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            imageSource__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            imageSource__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            imageSource__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            imageSource__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            imageSource__xamlServiceProvider1473.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(imageSource__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            imageSource__xamlServiceProvider1473.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(37, 32)));
            object imageSource__resolvedValue = ((IMarkupExtension)__valueProvider3).ProvideValue(imageSource__xamlServiceProvider1473);
            imageRelatorio.Source = (global::Xamarin.Forms.ImageSource)imageSource__resolvedValue;
            imageRelatorio.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            imageRelatorio.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            imageRelatorio.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 200D);
            imageRelatorio.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 247D);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridMotorErrors.Children)).Add(imageRelatorio);
            staBtnGerarRelatorio.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            staBtnGerarRelatorio.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            staBtnGerarRelatorio.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            staBtnGerarRelatorio.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            bindStatusInicial.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerInicialFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusInicial)).ProvideValue(null);
            triggerInicialFalse.Binding = __triggerInicialFalse_value;
            triggerInicialFalse.Value = statusInicial;
            setterVisibilityFalse1451.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1451.Value = "True";
            setterVisibilityFalse1451.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerInicialFalse.Setters)).Add(setterVisibilityFalse1451);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)staBtnGerarRelatorio).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerInicialFalse);
            bindLabelErro.Source = "relatorioGeral_texto";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProviderLabelErro = bindLabelErro;
            var bindLabelErro__xamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __bindLabelErro__xamlServiceProvider = bindLabelErro__xamlServiceProvider;
            var bindLabelErro__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelErro,
                        staBtnGerarRelatorio,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            bindLabelErro__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), bindLabelErro__valueTarget);
            bindLabelErro__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), bindLabelErro__valueTarget);
            var bindLabelErro__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            bindLabelErro__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            bindLabelErro__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            bindLabelErro__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            bindLabelErro__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            bindLabelErro__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            bindLabelErro__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            bindLabelErro__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            bindLabelErro__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            bindLabelErro__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(bindLabelErro__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            bindLabelErro__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(45, 36)));
            object bindLabelErro__resolvedValue = ((IMarkupExtension)__valueProviderLabelErro).ProvideValue(bindLabelErro__xamlServiceProvider);
            labelErro.Text = (string)bindLabelErro__resolvedValue;
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staBtnGerarRelatorio.Children)).Add(labelErro);
            keyBotaoVerde.Key = "BotaoVerde";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProviderBotaoVerde = keyBotaoVerde;
            var keyBotaoVerde__xamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __keyBotaoVerde__xamlServiceProvider = keyBotaoVerde__xamlServiceProvider;
            var keyBotaoVerde__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        btnGerarRelatorio,
                        staBtnGerarRelatorio,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.StyleProperty, nameScope);
            keyBotaoVerde__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), keyBotaoVerde__valueTarget);
            keyBotaoVerde__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), keyBotaoVerde__valueTarget);
            var keyBotaoVerde__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            keyBotaoVerde__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            keyBotaoVerde__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            keyBotaoVerde__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            keyBotaoVerde__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            keyBotaoVerde__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            keyBotaoVerde__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            keyBotaoVerde__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            keyBotaoVerde__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            keyBotaoVerde__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(keyBotaoVerde__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            keyBotaoVerde__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(46, 53)));
            object styleGerarRelatorio = ((IMarkupExtension)__valueProviderBotaoVerde).ProvideValue(keyBotaoVerde__xamlServiceProvider);
            btnGerarRelatorio.Style = (styleGerarRelatorio as global::Xamarin.Forms.Style);
            bindBotaoGerar.Path = "GerarRelatorioCommand";
            global::Xamarin.Forms.BindingBase bindBotaoGerar__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindBotaoGerar)).ProvideValue(null);
            btnGerarRelatorio.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.ContentButton.CommandProperty, bindBotaoGerar__bindingbase);
            btnGerarRelatorio.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            btnGerarRelatorio.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 200D);
            btnGerarRelatorio.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 50D);
            btnGerarRelatorio.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 10D));
            labelGerarRelatorio.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            labelGerarRelatorio.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            lgBtnGerarRelatorio.Source = "relatorioGeral_gerarRelatorio";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider4 = lgBtnGerarRelatorio;
            var lgBtnGerarRelatorio__xamlServiceProvider1476 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgBtnGerarRelatorio__xamlServiceProvider1476 = lgBtnGerarRelatorio__xamlServiceProvider1476;
            var lgBtnGerarRelatorio__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelGerarRelatorio,
                        btnGerarRelatorio,
                        staBtnGerarRelatorio,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            lgBtnGerarRelatorio__xamlServiceProvider1476.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgBtnGerarRelatorio__valueTarget);
            lgBtnGerarRelatorio__xamlServiceProvider1476.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgBtnGerarRelatorio__valueTarget);
            var lgBtnGerarRelatorio__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgBtnGerarRelatorio__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgBtnGerarRelatorio__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgBtnGerarRelatorio__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgBtnGerarRelatorio__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgBtnGerarRelatorio__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgBtnGerarRelatorio__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgBtnGerarRelatorio__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgBtnGerarRelatorio__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgBtnGerarRelatorio__xamlServiceProvider1476.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgBtnGerarRelatorio__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgBtnGerarRelatorio__xamlServiceProvider1476.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(47, 92)));
            object lgBtnGerarRelatorio__resolvedValue = ((IMarkupExtension)__valueProvider4).ProvideValue(lgBtnGerarRelatorio__xamlServiceProvider1476);
            labelGerarRelatorio.Text = (string)lgBtnGerarRelatorio__resolvedValue;
            labelGerarRelatorio.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.White);
            btnGerarRelatorio.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, labelGerarRelatorio);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staBtnGerarRelatorio.Children)).Add(btnGerarRelatorio);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridMotorErrors.Children)).Add(staBtnGerarRelatorio);
            staMensagem.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            staMensagem.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            staMensagem.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            staMensagem.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            bindStatusGerando.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerExecutandoFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusGerando)).ProvideValue(null);
            triggerExecutandoFalse.Binding = __triggerExecutandoFalse_value;
            triggerExecutandoFalse.Value = statusGerando;
            setterVisibilityFalse1453.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1453.Value = "True";
            setterVisibilityFalse1453.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerExecutandoFalse.Setters)).Add(setterVisibilityFalse1453);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)staMensagem).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerExecutandoFalse);
            bindStatusExcluindo.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerGerandoFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusExcluindo)).ProvideValue(null);
            triggerGerandoFalse.Binding = __triggerGerandoFalse_value;
            triggerGerandoFalse.Value = statusExcluindo;
            setterVisibilityFalse1460.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1460.Value = "True";
            setterVisibilityFalse1460.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerGerandoFalse.Setters)).Add(setterVisibilityFalse1460);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)staMensagem).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerGerandoFalse);
            lgTextoExecutando.Source = "relatorioGeral_textoExecutando";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProviderTextoExecutando = lgTextoExecutando;
            var lgTextoExecutando__xamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgTextoExecutando__xamlServiceProvider = lgTextoExecutando__xamlServiceProvider;
            var lgTextoExecutando__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        _labelTextoExecutando,
                        staMensagem,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            lgTextoExecutando__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgTextoExecutando__valueTarget);
            lgTextoExecutando__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgTextoExecutando__valueTarget);
            var lgTextoExecutando__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgTextoExecutando__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgTextoExecutando__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgTextoExecutando__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgTextoExecutando__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgTextoExecutando__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgTextoExecutando__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgTextoExecutando__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgTextoExecutando__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgTextoExecutando__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgTextoExecutando__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgTextoExecutando__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(60, 36)));
            object lgTextoExecutando__resolvedValue = ((IMarkupExtension)__valueProviderTextoExecutando).ProvideValue(lgTextoExecutando__xamlServiceProvider);
            _labelTextoExecutando.Text = (string)lgTextoExecutando__resolvedValue;
            _labelTextoExecutando.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            bindStatusLabel.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerLabelExcluindo_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusLabel)).ProvideValue(null);
            triggerLabelExcluindo.Binding = __triggerLabelExcluindo_value;
            triggerLabelExcluindo.Value = statusLabelExcluindo;
            setterTextoLabelExcluindo.Property = global::Xamarin.Forms.Label.TextProperty;
            lgTextoExcluindo.Source = "relatorioGeral_textoExcluindo";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProviderTextoExcluindo = lgTextoExcluindo;
            var lgTextoExcluindo__xamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgTextoExcluindo__xamlServiceProvider = lgTextoExcluindo__xamlServiceProvider;
            var lgTextoExcluindo__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        setterTextoLabelExcluindo,
                        triggerLabelExcluindo,
                        _labelTextoExecutando,
                        staMensagem,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Setter), "Value"), nameScope);
            lgTextoExcluindo__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgTextoExcluindo__valueTarget);
            lgTextoExcluindo__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgTextoExcluindo__valueTarget);
            var lgTextoExcluindo__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgTextoExcluindo__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgTextoExcluindo__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgTextoExcluindo__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgTextoExcluindo__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgTextoExcluindo__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgTextoExcluindo__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgTextoExcluindo__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgTextoExcluindo__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgTextoExcluindo__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgTextoExcluindo__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgTextoExcluindo__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(63, 65)));
            object lgTextoExcluindo__resolvedValue = ((IMarkupExtension)__valueProviderTextoExcluindo).ProvideValue(lgTextoExcluindo__xamlServiceProvider);
            setterTextoLabelExcluindo.Value = lgTextoExcluindo__resolvedValue;
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerLabelExcluindo.Setters)).Add(setterTextoLabelExcluindo);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)_labelTextoExecutando).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerLabelExcluindo);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staMensagem.Children)).Add(_labelTextoExecutando);
            bindMensagem.Path = "Mensagem";
            global::Xamarin.Forms.BindingBase bindMensagem__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindMensagem)).ProvideValue(null);
            labelMensagem.SetBinding(Label.TextProperty, bindMensagem__bindingbase);
            labelMensagem.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            labelMensagem.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 5D));
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staMensagem.Children)).Add(labelMensagem);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridMotorErrors.Children)).Add(staMensagem);
            scrollFalhas.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            scrollFalhas.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            bindStatusFalhas.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerExibirErroFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusFalhas)).ProvideValue(null);
            triggerExibirErroFalse.Binding = __triggerExibirErroFalse_value;
            triggerExibirErroFalse.Value = statusExibindoFalhas;
            setterVisibilityFalse1468.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1468.Value = "True";
            setterVisibilityFalse1468.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerExibirErroFalse.Setters)).Add(setterVisibilityFalse1468);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)scrollFalhas).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerExibirErroFalse);
            bindInfo.Path = "Relatorio";
            global::Xamarin.Forms.BindingBase bindInfo__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindInfo)).ProvideValue(null);
            staFalhas.SetBinding(global::Xamarin.Forms.BindableLayout.ItemsSourceProperty, bindInfo__bindingbase);
            var templateFalhasLoader = new SistemaTemplateLoader();
            templateFalhasLoader.parentValues = new object[] {
                        templateFalhas,
                        staFalhas,
                        scrollFalhas,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral};
            templateFalhasLoader.root = _rootRelatorioGeral;
            ((global::Xamarin.Forms.Internals.IDataTemplate)templateFalhas).LoadTemplate = new global::System.Func<object>(templateFalhasLoader.LoadDataTemplate);
            staFalhas.SetValue(global::Xamarin.Forms.BindableLayout.ItemTemplateProperty, templateFalhas);
            scrollFalhas.Content = staFalhas;
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridMotorErrors.Children)).Add(scrollFalhas);
            staCompartilhar.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            staCompartilhar.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            staCompartilhar.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            staCompartilhar.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            bindStatusCompartilhando.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerCompartilhandoFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusCompartilhando)).ProvideValue(null);
            triggerCompartilhandoFalse.Binding = __triggerCompartilhandoFalse_value;
            triggerCompartilhandoFalse.Value = statusCompartilhando;
            setterVisibilityFalse1482.Property = Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1482.Value = "True";
            setterVisibilityFalse1482.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerCompartilhandoFalse.Setters)).Add(setterVisibilityFalse1482);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)staCompartilhar).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerCompartilhandoFalse);
            lgImeiLabel.Source = "relatorioGeral_textoCompartilhar";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProviderImeiLabel = lgImeiLabel;
            var lgImeiLabel__xamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgImeiLabel__xamlServiceProvider = lgImeiLabel__xamlServiceProvider;
            var lgImeiLabel__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelImeiCompartilhar,
                        staCompartilhar,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            lgImeiLabel__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgImeiLabel__valueTarget);
            lgImeiLabel__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgImeiLabel__valueTarget);
            var lgImeiLabel__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgImeiLabel__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgImeiLabel__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgImeiLabel__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgImeiLabel__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgImeiLabel__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgImeiLabel__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgImeiLabel__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgImeiLabel__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgImeiLabel__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgImeiLabel__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgImeiLabel__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(131, 36)));
            object lgImeiLabel__resolvedValue = ((IMarkupExtension)__valueProviderImeiLabel).ProvideValue(lgImeiLabel__xamlServiceProvider);
            labelImeiCompartilhar.Text = (string)lgImeiLabel__resolvedValue;
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staCompartilhar.Children)).Add(labelImeiCompartilhar);
            gridCompartilhar.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            gridCompartilhar.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            colLabel.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(gridCompartilhar.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(colLabel);
            colEntry.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(gridCompartilhar.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(colEntry);
            lgImeiPlaceholder.Source = "relatorioGeral_placa";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider5 = lgImeiPlaceholder;
            var lgImeiPlaceholder__xamlServiceProvider1488 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgImeiPlaceholder__xamlServiceProvider1488 = lgImeiPlaceholder__xamlServiceProvider1488;
            var lgImeiPlaceholder__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelImeiPlaceholder,
                        gridCompartilhar,
                        staCompartilhar,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            lgImeiPlaceholder__xamlServiceProvider1488.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgImeiPlaceholder__valueTarget);
            lgImeiPlaceholder__xamlServiceProvider1488.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgImeiPlaceholder__valueTarget);
            var lgImeiPlaceholder__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgImeiPlaceholder__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgImeiPlaceholder__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgImeiPlaceholder__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgImeiPlaceholder__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgImeiPlaceholder__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgImeiPlaceholder__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgImeiPlaceholder__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgImeiPlaceholder__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgImeiPlaceholder__xamlServiceProvider1488.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgImeiPlaceholder__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgImeiPlaceholder__xamlServiceProvider1488.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(137, 40)));
            object lgImeiPlaceholder__resolvedValue = ((IMarkupExtension)__valueProvider5).ProvideValue(lgImeiPlaceholder__xamlServiceProvider1488);
            labelImeiPlaceholder.Text = (string)lgImeiPlaceholder__resolvedValue;
            labelImeiPlaceholder.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            labelImeiPlaceholder.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 10, 0));
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridCompartilhar.Children)).Add(labelImeiPlaceholder);
            entryImeiHint.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            entryImeiHint.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 150D);
            entryImeiHint.SetValue(global::Raven.ScannerDiesel.Core.Xaml.Controls.TextBox.UppercaseProperty, true);
            bindImei.Path = "PlacaVeiculo";
            global::Xamarin.Forms.BindingBase bindImei__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindImei)).ProvideValue(null);
            entryImeiHint.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.TextBox.TextProperty, bindImei__bindingbase);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridCompartilhar.Children)).Add(entryImeiHint);
            labelPlacaPlaceholder.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            lgPlacaPlaceholder.Source = "relatorioGeral_km";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider6 = lgPlacaPlaceholder;
            var lgPlacaPlaceholder__xamlServiceProvider1497 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgPlacaPlaceholder__xamlServiceProvider1497 = lgPlacaPlaceholder__xamlServiceProvider1497;
            var lgPlacaPlaceholder__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelPlacaPlaceholder,
                        gridCompartilhar,
                        staCompartilhar,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            lgPlacaPlaceholder__xamlServiceProvider1497.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgPlacaPlaceholder__valueTarget);
            lgPlacaPlaceholder__xamlServiceProvider1497.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgPlacaPlaceholder__valueTarget);
            var lgPlacaPlaceholder__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgPlacaPlaceholder__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgPlacaPlaceholder__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgPlacaPlaceholder__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgPlacaPlaceholder__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgPlacaPlaceholder__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgPlacaPlaceholder__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgPlacaPlaceholder__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgPlacaPlaceholder__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgPlacaPlaceholder__xamlServiceProvider1497.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgPlacaPlaceholder__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgPlacaPlaceholder__xamlServiceProvider1497.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(139, 53)));
            object lgPlacaPlaceholder__resolvedValue = ((IMarkupExtension)__valueProvider6).ProvideValue(lgPlacaPlaceholder__xamlServiceProvider1497);
            labelPlacaPlaceholder.Text = (string)lgPlacaPlaceholder__resolvedValue;
            labelPlacaPlaceholder.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            labelPlacaPlaceholder.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 10, 0));
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridCompartilhar.Children)).Add(labelPlacaPlaceholder);
            entryPlaca.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            entryPlaca.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            entryPlaca.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 150D);
            bindPlaca.Path = "KM";
            global::Xamarin.Forms.BindingBase bindPlaca__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindPlaca)).ProvideValue(null);
            entryPlaca.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.TextBox.TextProperty, bindPlaca__bindingbase);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridCompartilhar.Children)).Add(entryPlaca);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staCompartilhar.Children)).Add(gridCompartilhar);
            keyBtnCompartilhar.Key = "BotaoVerde";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider7 = keyBtnCompartilhar;
            var keyBtnCompartilhar__xamlServiceProvider1506 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __keyBtnCompartilhar__xamlServiceProvider1506 = keyBtnCompartilhar__xamlServiceProvider1506;
            var keyBtnCompartilhar__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        btnCompartilhar,
                        staCompartilhar,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.StyleProperty, nameScope);
            keyBtnCompartilhar__xamlServiceProvider1506.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), keyBtnCompartilhar__valueTarget);
            keyBtnCompartilhar__xamlServiceProvider1506.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), keyBtnCompartilhar__valueTarget);
            var keyBtnCompartilhar__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            keyBtnCompartilhar__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            keyBtnCompartilhar__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            keyBtnCompartilhar__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            keyBtnCompartilhar__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            keyBtnCompartilhar__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            keyBtnCompartilhar__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            keyBtnCompartilhar__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            keyBtnCompartilhar__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            keyBtnCompartilhar__xamlServiceProvider1506.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(keyBtnCompartilhar__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            keyBtnCompartilhar__xamlServiceProvider1506.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(142, 53)));
            object styleCompartilhar = ((IMarkupExtension)__valueProvider7).ProvideValue(keyBtnCompartilhar__xamlServiceProvider1506);
            btnCompartilhar.Style = (styleCompartilhar as global::Xamarin.Forms.Style);
            bindBtnCompartilhar.Path = "CompartilharCommand";
            global::Xamarin.Forms.BindingBase __s1579_b1579_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindBtnCompartilhar)).ProvideValue(null);
            btnCompartilhar.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.ContentButton.CommandProperty, __s1579_b1579_value);
            btnCompartilhar.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            btnCompartilhar.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 200D);
            btnCompartilhar.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 50D);
            btnCompartilhar.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 10D));
            labelCompartilhar.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            labelCompartilhar.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            lgBtnCompartilhar.Source = "relatorioGeral_compartilhar";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider8 = lgBtnCompartilhar;
            var lgBtnCompartilhar__xamlServiceProvider1510 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgBtnCompartilhar__xamlServiceProvider1510 = lgBtnCompartilhar__xamlServiceProvider1510;
            var lgBtnCompartilhar__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        labelCompartilhar,
                        btnCompartilhar,
                        staCompartilhar,
                        gridMotorErrors,
                        grdResult,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, Label.TextProperty, nameScope);
            lgBtnCompartilhar__xamlServiceProvider1510.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgBtnCompartilhar__valueTarget);
            lgBtnCompartilhar__xamlServiceProvider1510.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgBtnCompartilhar__valueTarget);
            var lgBtnCompartilhar__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgBtnCompartilhar__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgBtnCompartilhar__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgBtnCompartilhar__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgBtnCompartilhar__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgBtnCompartilhar__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgBtnCompartilhar__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgBtnCompartilhar__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgBtnCompartilhar__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgBtnCompartilhar__xamlServiceProvider1510.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgBtnCompartilhar__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgBtnCompartilhar__xamlServiceProvider1510.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(143, 92)));
            object lgBtnCompartilhar__resolvedValue = ((IMarkupExtension)__valueProvider8).ProvideValue(lgBtnCompartilhar__xamlServiceProvider1510);
            labelCompartilhar.Text = (string)lgBtnCompartilhar__resolvedValue;
            labelCompartilhar.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.White);
            btnCompartilhar.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, labelCompartilhar);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staCompartilhar.Children)).Add(btnCompartilhar);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridMotorErrors.Children)).Add(staCompartilhar);
            grdResult.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, gridMotorErrors);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridViewBox.Children)).Add(grdResult);
            staBottons.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
            staBottons.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
            staBottons.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 5D);
            staBottons.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            lgBtnTermino.Source = "relatorioGeral_compartilhar";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider9 = lgBtnTermino;
            var lgBtnTermino__xamlServiceProvider1514 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgBtnTermino__xamlServiceProvider1514 = lgBtnTermino__xamlServiceProvider1514;
            var lgBtnTermino__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        btnTermino,
                        staBottons,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton.TextProperty, nameScope);
            lgBtnTermino__xamlServiceProvider1514.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgBtnTermino__valueTarget);
            lgBtnTermino__xamlServiceProvider1514.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgBtnTermino__valueTarget);
            var lgBtnTermino__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgBtnTermino__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgBtnTermino__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgBtnTermino__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgBtnTermino__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgBtnTermino__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgBtnTermino__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgBtnTermino__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgBtnTermino__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgBtnTermino__xamlServiceProvider1514.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgBtnTermino__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgBtnTermino__xamlServiceProvider1514.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(150, 44)));
            object lgBtnTermino__resolvedValue = ((IMarkupExtension)__valueProvider9).ProvideValue(lgBtnTermino__xamlServiceProvider1514);
            btnTermino.Text = (string)lgBtnTermino__resolvedValue;
            bindBtnTermino.Path = "ExibirCompartilharCommand";
            global::Xamarin.Forms.BindingBase __s1590_b1590_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindBtnTermino)).ProvideValue(null);
            btnTermino.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton.CommandProperty, __s1590_b1590_value);
            btnTermino.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 200D);
            btnTermino.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 50D);
            btnTermino.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            bindStatusBtnTermino.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerBtnTerminoFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusBtnTermino)).ProvideValue(null);
            triggerBtnTerminoFalse.Binding = __triggerBtnTerminoFalse_value;
            triggerBtnTerminoFalse.Value = statusBtnTermino;
            setterVisibilityFalse1486.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1486.Value = "True";
            setterVisibilityFalse1486.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerBtnTerminoFalse.Setters)).Add(setterVisibilityFalse1486);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)btnTermino).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerBtnTerminoFalse);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staBottons.Children)).Add(btnTermino);
            lgBtnExcluir.Source = "relatorioGeral_excluirFalhas";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider10 = lgBtnExcluir;
            var lgBtnExcluir__xamlServiceProvider1518 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgBtnExcluir__xamlServiceProvider1518 = lgBtnExcluir__xamlServiceProvider1518;
            var lgBtnExcluir__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        btnExcluir,
                        staBottons,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton.TextProperty, nameScope);
            lgBtnExcluir__xamlServiceProvider1518.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgBtnExcluir__valueTarget);
            lgBtnExcluir__xamlServiceProvider1518.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgBtnExcluir__valueTarget);
            var lgBtnExcluir__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgBtnExcluir__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgBtnExcluir__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgBtnExcluir__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgBtnExcluir__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgBtnExcluir__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgBtnExcluir__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgBtnExcluir__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgBtnExcluir__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgBtnExcluir__xamlServiceProvider1518.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgBtnExcluir__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgBtnExcluir__xamlServiceProvider1518.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(157, 44)));
            object lgBtnExcluir__resolvedValue = ((IMarkupExtension)__valueProvider10).ProvideValue(lgBtnExcluir__xamlServiceProvider1518);
            btnExcluir.Text = (string)lgBtnExcluir__resolvedValue;
            bindBtnExcluir.Path = "ExcluirFalhasCommand";
            global::Xamarin.Forms.BindingBase __s1610_b1610_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindBtnExcluir)).ProvideValue(null);
            btnExcluir.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton.CommandProperty, __s1610_b1610_value);
            btnExcluir.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 200D);
            btnExcluir.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 50D);
            btnExcluir.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            bindStatusBtnExcluir.Path = "Status";
            global::Xamarin.Forms.BindingBase __triggerBtnExcluirFalse_value = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindStatusBtnExcluir)).ProvideValue(null);
            triggerBtnExcluirFalse.Binding = __triggerBtnExcluirFalse_value;
            triggerBtnExcluirFalse.Value = statusBtnExcluir;
            setterVisibilityFalse1492.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            setterVisibilityFalse1492.Value = "True";
            setterVisibilityFalse1492.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Setter>)(triggerBtnExcluirFalse.Setters)).Add(setterVisibilityFalse1492);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(((global::Xamarin.Forms.BindableObject)btnExcluir).GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(triggerBtnExcluirFalse);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staBottons.Children)).Add(btnExcluir);
            lgBtnCancelar.Source = "cancelar";
            global::Raven.ScannerDiesel.Core.Xaml.LangExtension __valueProvider11 = lgBtnCancelar;
            var lgBtnCancelar__xamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var __lgBtnCancelar__xamlServiceProvider = lgBtnCancelar__xamlServiceProvider;
            var lgBtnCancelar__valueTarget = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                        btnCancelar,
                        staBottons,
                        gridViewBox,
                        viewBox,
                        _rootRelatorioGeral}, global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton.TextProperty, nameScope);
            lgBtnCancelar__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), lgBtnCancelar__valueTarget);
            lgBtnCancelar__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), lgBtnCancelar__valueTarget);
            var lgBtnCancelar__namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            lgBtnCancelar__namespaceResolver.Add("scanner", "clr-namespace:Raven.ScannerDiesel.Core.ViewsXF");
            lgBtnCancelar__namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            lgBtnCancelar__namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            lgBtnCancelar__namespaceResolver.Add("ex", "clr-namespace:Raven.ScannerDiesel.Core.Xaml");
            lgBtnCancelar__namespaceResolver.Add("controls", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Controls");
            lgBtnCancelar__namespaceResolver.Add("valueconverters", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.ValueConverters");
            lgBtnCancelar__namespaceResolver.Add("effects", "clr-namespace:Raven.ScannerDiesel.Core.Xaml.Effects");
            lgBtnCancelar__namespaceResolver.Add("model", "clr-namespace:Raven.ScannerDiesel.Core.Model.RelatorioGeral");
            lgBtnCancelar__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(lgBtnCancelar__namespaceResolver, typeof(RelatorioGeral).GetTypeInfo().Assembly));
            lgBtnCancelar__xamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(164, 44)));
            object lgBtnCancelar__resolvedValue = ((IMarkupExtension)__valueProvider11).ProvideValue(lgBtnCancelar__xamlServiceProvider);
            btnCancelar.Text = (string)lgBtnCancelar__resolvedValue;
            bindBtnCancelar.Path = "CancelarCommand";
            global::Xamarin.Forms.BindingBase bindBtnCancelar__bindingbase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)(bindBtnCancelar)).ProvideValue(null);
            btnCancelar.SetBinding(global::Raven.ScannerDiesel.Core.Xaml.Controls.SimpleButton.CommandProperty, bindBtnCancelar__bindingbase);
            btnCancelar.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 200D);
            btnCancelar.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 50D);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(staBottons.Children)).Add(btnCancelar);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(gridViewBox.Children)).Add(staBottons);
            viewBox.SetValue(global::Raven.ScannerDiesel.Core.Xaml.Controls.ViewBox.ContentProperty, gridViewBox);
            _rootRelatorioGeral.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, viewBox);
        }
    }
}
