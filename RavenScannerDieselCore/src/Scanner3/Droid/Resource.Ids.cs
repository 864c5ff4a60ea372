namespace Scanner3.Droid
{
	/// <summary>
	/// Resource ids the head uses that Resource.Designer.cs lacks (drawables 0x7f08xxxx, styles 0x7f0fxxxx).
	/// </summary>
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int ListItemAlt1 = 2131230720;
			public const int ListItemAlt2 = 2131230721;
			public const int ListItemSelected = 2131230722;
		}

		public partial class Style
		{
			public const int BaseListView = 2131689701;
			public const int BaseScrollView = 2131689702;
		}
	}
}
