/*
 * Android application class that the runtime creates through the JNI-handle constructor. The
 * Application attribute supplies its icon, theme and label.
 */
using Android.App;
using Android.Runtime;
using System;

namespace Scanner3.Droid
{
	[Application(Debuggable = false, Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcher_round", Theme =
		"@style/MainTheme",
		Label = "Raven Scanner Diesel")]
	public class AppContext : Application
	{
		public AppContext(IntPtr handle, JniHandleOwnership transfer)
		   : base(handle, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
		}
	}
}
