/*
 * Declares the bindable properties of the partial Grafico oscilloscope view so that a page or view
 * model can bind to it. They fall into four kinds: data objects for the oscilloscope, chart,
 * channels, trigger, time, cursor and references; ICommand slots the control can invoke; plain
 * strings for cursor and measurement readouts; and collections. Every property defaults to
 * BindingMode.TwoWay, so a value set on the control also flows back to the bound source. Only the
 * three single-channel properties register change callbacks; the other properties are only stored
 * and read.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using SkiaSharp;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = Xamarin.Forms.Grid;
using NLog;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Grafico : ContentView
    {
        /// <summary>
        /// Static NLog logger, so one instance is shared by every Grafico control; its log name is
        /// the full name of the type given to typeof.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(GraficoTesteCompressaoMotor).FullName);

        /// <summary>
        /// The propertyName string is the key that bindings and XAML use to find this property, so
        /// it must be renamed together with any binding path that refers to it. Passing `default`
        /// into the object-typed defaultValue parameter gives null, so this property starts unset
        /// until a binding supplies a value.
        /// </summary>
        public static readonly BindableProperty DadosOsciloscopioProperty = BindableProperty.Create(
             propertyName: "DadosOsciloscopio",
             returnType: typeof(DadosOsciloscopio),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DadosGraficoProperty = BindableProperty.Create(
             propertyName: "DadosGrafico",
             returnType: typeof(DadosGrafico),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The static OnDadosCanal1Changed callback runs after the stored value changes and
        /// receives the old and new values. BindableProperty skips it when the same object is
        /// assigned again, so mutating the current DadosCanal in place does not trigger it.
        /// </summary>
        public static readonly BindableProperty DadosCanal1Property = BindableProperty.Create(
             propertyName: "DadosCanal1",
             returnType: typeof(DadosCanal),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay, 
             propertyChanged: OnDadosCanal1Changed);

        /// <summary>
        /// Works like DadosCanal1, but routes changes to OnDadosCanal2Changed.
        /// </summary>
        public static readonly BindableProperty DadosCanal2Property = BindableProperty.Create(
             propertyName: "DadosCanal2",
             returnType: typeof(DadosCanal),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay,
             propertyChanged: OnDadosCanal2Changed);

        /// <summary>
        /// Works like DadosCanal1, but routes changes to OnDadosCanal3Changed.
        /// </summary>
        public static readonly BindableProperty DadosCanal3Property = BindableProperty.Create(
             propertyName: "DadosCanal3",
             returnType: typeof(DadosCanal),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay,
             propertyChanged: OnDadosCanal3Changed);

        public static readonly BindableProperty DadosTriggerProperty = BindableProperty.Create(
             propertyName: "DadosTrigger",
             returnType: typeof(DadosTrigger),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DadosTempoProperty = BindableProperty.Create(
             propertyName: "DadosTempo",
             returnType: typeof(DadosTempo),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DadosCursorProperty = BindableProperty.Create(
             propertyName: "DadosCursor",
             returnType: typeof(DadosCursor),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Holds every channel as one array, with no change callback. Replacing an element inside
        /// the array raises no property change; only assigning a new array does.
        /// </summary>
        public static readonly BindableProperty DadosCanaisProperty = BindableProperty.Create(
             propertyName: "DadosCanais",
             returnType: typeof(DadosCanal[]),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Command slots like this one are filled by the bound source. The TwoWay mode means that
        /// if the control ever assigns the property, the new command replaces the one on the
        /// source.
        /// </summary>
        public static readonly BindableProperty OnAtualizarDadosCursorCommandProperty = BindableProperty.Create(
          propertyName: "OnAtualizarDadosCursorCommand",
          returnType: typeof(ICommand),
          declaringType: typeof(Grafico),
          defaultValue: default,
          defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DadosReferenciasProperty = BindableProperty.Create(
             propertyName: "DadosReferencias",
             returnType: typeof(DadosReferencia[]),
             declaringType: typeof(Grafico),
             defaultValue: default,
             defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty OnTriggerAtualizaPosicaoCommandProperty = BindableProperty.Create(
            propertyName: "OnTriggerAtualizaPosicaoCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(Grafico),
            defaultValue: default,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty OnTempoAjustePosicaoMoverCommandProperty = BindableProperty.Create(
         propertyName: "OnTempoAjustePosicaoMoverCommand",
         returnType: typeof(ICommand),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty OnTriggerAjustePosicaoMoverCommandProperty = BindableProperty.Create(
         propertyName: "OnTriggerAjustePosicaoMoverCommand",
         returnType: typeof(ICommand),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The returnType is int and the default is null. Xamarin.Forms replaces a null default for
        /// a value type with that type's zero, so TemaGrafico starts at 0.
        /// </summary>
        public static readonly BindableProperty TemaGraficoProperty = BindableProperty.Create(
            propertyName: "TemaGrafico",
            returnType: typeof(int),
            declaringType: typeof(Grafico),
            defaultValue: default,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// A plain List raises no collection notifications. Adding or removing entries in place is
        /// invisible to bindings unless a new list is assigned.
        /// </summary>
        public static readonly BindableProperty MedidasSelecionadasCanalProperty = BindableProperty.Create(
            propertyName: "MedidasSelecionadasCanal",
            returnType: typeof(List<OsciloscopioMedidasCanal>),
            declaringType: typeof(Grafico),
            defaultValue: default,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty LabelsReferenciaProperty = BindableProperty.Create(
            propertyName: "LabelsReferencia",
            returnType: typeof(Referencia),
            declaringType: typeof(Grafico),
            defaultValue: default,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Cursor readouts are exposed as strings. Because the binding is TwoWay, text written here
        /// by the control reaches the bound source.
        /// </summary>
        public static readonly BindableProperty DadosCursorTempoProperty = BindableProperty.Create(
            propertyName: "DadosCursorTempo",
            returnType: typeof(string),
            declaringType: typeof(Grafico),
            defaultValue: default,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DadosCursorAmplitudeProperty = BindableProperty.Create(
          propertyName: "DadosCursorAmplitude",
          returnType: typeof(string),
          declaringType: typeof(Grafico),
          defaultValue: default,
          defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Three separate string properties, one each for channels 1 to 3, carry the measurement
        /// text. A fourth channel would need its own property added the same way.
        /// </summary>
        public static readonly BindableProperty DadosMedidasCh1Property = BindableProperty.Create(
         propertyName: "DadosMedidasCh1",
         returnType: typeof(string),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty DadosMedidasCh2Property = BindableProperty.Create(
       propertyName: "DadosMedidasCh2",
       returnType: typeof(string),
       declaringType: typeof(Grafico),
       defaultValue: default,
       defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty DadosMedidasCh3Property = BindableProperty.Create(
       propertyName: "DadosMedidasCh3",
       returnType: typeof(string),
       declaringType: typeof(Grafico),
       defaultValue: default,
       defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The four Regua commands and OnReguaLimparCommand form one group, with a vertical and a
        /// horizontal pair, each split into principal and intermediaria. None of them has a change
        /// callback, so swapping a command takes effect only when the control next reads the
        /// property.
        /// </summary>
        public static readonly BindableProperty OnReguaVerticalPrincipalCommandProperty = BindableProperty.Create(
          propertyName: "OnReguaVerticalPrincipalCommand",
          returnType: typeof(ICommand),
          declaringType: typeof(Grafico),
          defaultValue: default,
          defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty OnReguaVerticalIntermediariaCommandProperty = BindableProperty.Create(
         propertyName: "OnReguaVerticalIntermediariaCommand",
         returnType: typeof(ICommand),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty OnReguaHorizontalPrincipalCommandProperty = BindableProperty.Create(
         propertyName: "OnReguaHorizontalPrincipalCommand",
         returnType: typeof(ICommand),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty OnReguaHorizontalIntermediariaCommandProperty = BindableProperty.Create(
         propertyName: "OnReguaHorizontalIntermediariaCommand",
         returnType: typeof(ICommand),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Clearing command for the Regua group, declared the same way as the four commands above
        /// it.
        /// </summary>
        public static readonly BindableProperty OnReguaLimparCommandProperty = BindableProperty.Create(
         propertyName: "OnReguaLimparCommand",
         returnType: typeof(ICommand),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// An ObservableCollection raises CollectionChanged on Add or Remove, but this bindable
        /// property reports a change only when a different collection instance is assigned. Code
        /// that reacts to item edits has to subscribe to the collection itself.
        /// </summary>
        public static readonly BindableProperty ReguaItemsVerticalProperty = BindableProperty.Create(
         propertyName: "ReguaItemsVertical",
         returnType: typeof(ObservableCollection<DadosRegua>),
         declaringType: typeof(Grafico),
         defaultValue: default,
         defaultBindingMode: BindingMode.TwoWay);
    }
}
