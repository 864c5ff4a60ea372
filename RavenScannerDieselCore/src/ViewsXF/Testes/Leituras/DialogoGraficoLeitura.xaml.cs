/*
 * Copies the first four entries of the bound context's Items collection into the bindable slots
 * Item1 to Item4, so the XAML can bind each slot on its own. When BindingContext changes, the
 * dialog listens to the new context's property changes. When Items is replaced, it moves its
 * collection-change handler to the new collection, and any change refreshes all four slots.
 */
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Collections.ObjectModel;
using System.ComponentModel;
using Raven.ScannerDiesel.Core.Model;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
	[ViewMapping(typeof(IDialogoGraficoLeituraView))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DialogoGraficoLeitura : DialogGraficoLeituraBase, IDialogoGraficoLeituraView
	{
		public DialogoGraficoLeitura()
		{
			InitializeComponent();
			// Subscribed here so that a later BindingContext assignment hooks the context and
			// fills the slots for the first time.
			PropertyChanged += DialogoGraficoLeitura_PropertyChanged;
		}

		private void DialogoGraficoLeitura_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "BindingContext")
			{
				// Listening on the new context catches later replacement of its Items collection.
				BindingContext.PropertyChanged += BindingContext_PropertyChanged;
				UpdateItemsProperty();
			}
		}

		private void BindingContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Items")
				UpdateItemsProperty();
		}

		private void UpdateItemsProperty()
		{
			// Unhooking the previous collection stops edits to a replaced collection from
			// overwriting the slots.
			if (items!=null)
				items.CollectionChanged -= Items_CollectionChanged;

			items = BindingContext.Items;
			if (items != null)
				items.CollectionChanged += Items_CollectionChanged;

			UpdateItemsList();
		}

		private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			UpdateItemsList();
		}

		private void UpdateItemsList()
		{
			// Slots past the end of the list become null. With two items, Item3 and Item4 are
			// null, and items beyond the fourth are not shown. A null collection clears all four
			// slots.
			Item1 = items?.FirstOrDefault();
			Item2 = items?.Skip(1)?.FirstOrDefault();
			Item3 = items?.Skip(2)?.FirstOrDefault();
			Item4 = items?.Skip(3)?.FirstOrDefault();
		}

		public static BindableProperty Item1Property = BindableProperty.Create(nameof(Item1), typeof(ItemGraficoLeitura), typeof(DialogoGraficoLeitura));
		public static BindableProperty Item2Property = BindableProperty.Create(nameof(Item2), typeof(ItemGraficoLeitura), typeof(DialogoGraficoLeitura));
		public static BindableProperty Item3Property = BindableProperty.Create(nameof(Item3), typeof(ItemGraficoLeitura), typeof(DialogoGraficoLeitura));
		public static BindableProperty Item4Property = BindableProperty.Create(nameof(Item4), typeof(ItemGraficoLeitura), typeof(DialogoGraficoLeitura));

		public ItemGraficoLeitura Item1 { get => (ItemGraficoLeitura)GetValue(Item1Property); set => SetValue(Item1Property, value); }
		public ItemGraficoLeitura Item2 { get => (ItemGraficoLeitura)GetValue(Item2Property); set => SetValue(Item2Property, value); }
		public ItemGraficoLeitura Item3 { get => (ItemGraficoLeitura)GetValue(Item3Property); set => SetValue(Item3Property, value); }
		public ItemGraficoLeitura Item4 { get => (ItemGraficoLeitura)GetValue(Item4Property); set => SetValue(Item4Property, value); }
		private ObservableCollection<ItemGraficoLeitura> items;

		/// <summary>
		/// Routes the interface's BindingContext to the BindableObject property, so setting it
		/// through IXFView raises the same change handled above.
		/// </summary>
		object IXFView.BindingContext { get => ((BindableObject)this).BindingContext; set => ((BindableObject)this).BindingContext = value; }
	}
}
