/*
 * Mutable start and end pair, both -1 until set.
 */
namespace Scanner3.Droid.XamarinForms.Renderers.Mask {

    public class Range {
		public Range() {
			Start = -1;
			End = -1;
		}
		public int Start { get; set; }
		public int End { get; set; }
	}

}
