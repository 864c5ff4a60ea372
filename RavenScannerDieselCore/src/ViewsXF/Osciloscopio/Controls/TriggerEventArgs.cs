/*
 * Carries a pair of integers, Tensao and Tempo, which are set once in the constructor and are
 * read-only to other code.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls {
  public class TriggerEventArgs {
    public int Tensao { get; private set; }
    public int Tempo { get; private set; }

    public TriggerEventArgs(int tensao, int tempo) {
      Tensao = tensao;
      Tempo = tempo;
    }
  }
}
