/*
 * Serves as a view with two two-way bindable properties, Tipo and Local, and as a one-way value
 * converter that turns a comma-separated list of cell codes such as "B3" into a list of Thickness
 * margins, one per code, each placing a 53-unit square with a 10-unit offset.
 */
using Raven.ScannerDiesel.Core.Model.Conectar;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LocalConector : ContentView, IValueConverter
	{
		public static BindableProperty TipoProperty = BindableProperty.Create("Tipo", typeof(TipoLocal), typeof(LocalConector), null, BindingMode.TwoWay, null, null);
		public static BindableProperty LocalProperty = BindableProperty.Create("Local", typeof(String), typeof(LocalConector), null, BindingMode.TwoWay, null, null);

		public string Local
		{
			get { return ((string)GetValue(LocalProperty)); }
			set { SetValue(LocalProperty, value); }
		}

		public TipoLocal Tipo
		{
			get { return ((TipoLocal)GetValue(TipoProperty)); }
			set { SetValue(TipoProperty, value); }
		}

		public LocalConector()
		{
			InitializeComponent();
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			List<Thickness> list = new List<Thickness>();
			if(value is String texto)
			{
				String[] ar = texto.Split(',');
				foreach (String s in ar)
				{
					int coluna = s[0] - 'A';
					int linha = Int32.Parse(s.Substring(1));
					if (coluna > (8))
					{
						coluna -= 1;   //Pula o I
					}
					// For "B3", column 1 and row 3 give Thickness(63, 169, 382, 223).
					list.Add(new Thickness((coluna * 53) + 10, (linha * 53) + 10, 478 - (coluna * 53) - 53 + 10, 425 - (linha * 53) - 53 + 10));
				}
			}
			// Input that is not a string yields an empty list.
			return list;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
