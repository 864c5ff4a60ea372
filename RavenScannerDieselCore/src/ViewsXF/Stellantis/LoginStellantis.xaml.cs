/*
 * A login dialog that loads a page in a WebView, checks each finished navigation's URL for a code
 * parameter, and passes that code to Login subscribers; OpenUrl starts the flow.
 */
#pragma warning disable
using System;
using System.Text.RegularExpressions;
using Raven.ScannerDiesel.Core.Presenter.Stellantis;
using Raven.ScannerDiesel.Core.ViewsXF.Stellantis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Stellantis
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ILoginStellantisView))]
    public partial class LoginStellantis : XFDialogBase, ILoginStellantisView
    {
        /// <summary>
        /// Captures the text between the first "code=" and the next "&amp;";
        /// "…?code=abc&amp;state=x" gives "abc", while a URL with nothing after the code does not
        /// match.
        /// </summary>
        Regex regex = new Regex(@"^.*?code=(.*?)&.*?$");
        public event EventHandler<string> Login;
        object IXFView.BindingContext { get => this.BindingContext; set { this.BindingContext = value; } }

        public LoginStellantis()
        {
            InitializeComponent();
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            var match = regex.Match(e.Url.ToString());
            if (match.Success)
            {
                var code = match.Groups[1].Value;
                // Raised for every matching navigation, so subscribers may get it more than once.
                Login?.Invoke(this, code);
            }
        }

        public void OpenUrl(string Url)
        {
            // Shows a blank page first so the old page is cleared before Url loads.
            webView.Source = new HtmlWebViewSource() { Html = "&nbsp;" };
            webView.Source = Url;
        }
    }
}
