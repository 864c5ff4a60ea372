/*
 * Extends ListView with hidden separators, alternating row backgrounds and a hook for a platform
 * renderer that reports which items are on screen. Each ViewCell gets its background when it is
 * set up and again whenever its Index changes, so the colours stay right after inserts and
 * removals. The row index is read through bindable properties taken by reflection from
 * Xamarin.Forms' non-public TemplatedItemsList fields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Raven.ScannerDiesel.Core.Xaml.Controls {
	public class ListViewEx : ListView, IListViewController, IListViewEx {
		public static BindableProperty CheckItemVisibilityProperty = BindableProperty.Create("CheckItemVisibility", typeof(bool), typeof(ListViewEx), false);

		static readonly BindableProperty IndexProperty;
		static readonly BindableProperty GroupProperty;

		/// <summary>
		/// Runs once per type; both named static fields must exist on that generic type for
		/// initialization to succeed.
		/// </summary>
		static ListViewEx() {
			var tpType = typeof(TemplatedItemsList<ItemsView<Cell>, Cell>);
			var indexField = tpType.GetField("IndexProperty", BindingFlags.Static | BindingFlags.NonPublic);
			var groupField = tpType.GetField("GroupProperty", BindingFlags.Static | BindingFlags.NonPublic);
			IndexProperty = (BindableProperty)indexField.GetValue(null);
			GroupProperty = (BindableProperty)groupField.GetValue(null);
		}

		public ListViewEx() {
			SeparatorVisibility = SeparatorVisibility.None;
			SeparatorColor = Color.Transparent;
		}

		public bool CheckItemVisibility {
			get => (bool)GetValue(CheckItemVisibilityProperty);
			set => SetValue(CheckItemVisibilityProperty, value);
		}

		protected override void SetupContent(Cell content, int index) {
			base.SetupContent(content, index);
			if (content is ViewCell itemCell) {
				// Paired with the removal in UnhookContent, so a hooked cell carries one handler
				// at a time.
				content.PropertyChanged += ItemCell_PropertyChanged;
				itemCell.View.SetAlternatingBackground(index % 2 == 0);
			}
		}

		protected override void UnhookContent(Cell content) {
			base.UnhookContent(content);
			if (content is ViewCell) {
				content.PropertyChanged -= ItemCell_PropertyChanged;
			}
		}

		void ItemCell_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "Index") {
				var itemView = this as ITemplatedItemsView<Cell>;
				var itemCell = (ViewCell)sender;
				int index;
				// In a grouped list the cell's group is a sub-list other than the top-level
				// TemplatedItems, so the position inside that group is used. For example, the
				// third item of a group gets index 2 and the even-row background.
				if (itemCell.GetValue(GroupProperty) is ITemplatedItemsList<Cell> group && group != itemView.TemplatedItems) {
					index = group.IndexOf(itemCell);
				} else {
					index = (int)itemCell.GetValue(IndexProperty);
				}
				itemCell.View.SetAlternatingBackground(index % 2 == 0);
			}
		}

		/// <summary>
		/// Makes the inherited row-tap notification public so code outside the control can raise
		/// it.
		/// </summary>
		public new void NotifyRowTapped(int groupIndex, int inGroupIndex, Cell cell = null) {
			base.NotifyRowTapped(groupIndex, inGroupIndex, cell);
		}

		IListViewExRenderer renderer;
		void IListViewEx.SetRenderer(IListViewExRenderer renderer) {
			this.renderer = renderer;
		}

		public IEnumerable<T> GetVisibleItems<T>() where T : class {
			// Returns null until a renderer has registered itself through SetRenderer.
			return renderer?.GetVisibleItems<T>();
		}
	}
}
