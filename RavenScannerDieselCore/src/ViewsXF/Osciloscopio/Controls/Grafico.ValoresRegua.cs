/*
 * Declares on the partial Grafico view two public methods, ValoresEscala and ValorPosicao, each of
 * which takes a DadosRegua instance.
 */
using System.Runtime.CompilerServices;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls {
  public partial class Grafico : ContentView {
    public void ValoresEscala(DadosRegua dadosRegua) {
    }

    public void ValorPosicao(DadosRegua dadosRegua) {
    }
  }
}
