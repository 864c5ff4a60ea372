/*
 * Turns press and release notifications, delivered through the explicitly implemented
 * IPressedEventInvoker methods, into Pressed and Released events. A pressed flag tracks the state,
 * and while it is set the effect listens for the main view changing, so a press interrupted by a
 * view change still ends with a canceled Released.
 */
using System;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	public class PressedEventEffect : RoutingEffect, IPressedEventInvoker
	{
		public event EventHandler<PressedEventArgs> Pressed;
		public event EventHandler<ReleasedEventArgs> Released;

		private bool pressed;

		public PressedEventEffect() : base("Raven.ScannerDiesel.Effects.PressedEventEffect")
		{
			// The singleton main view is subscribed to only while pressed, so the effect is not
			// kept referenced by that view otherwise.
		}

		private void MainView_CurrentViewChanging(object sender, EventArgs e)
		{
			// Raises a synthetic release at 0,0 marked canceled, which also unsubscribes and
			// clears the flag.
			if (pressed)
			{
				InvokeReleasedInternal(new ReleasedEventArgs(0, 0, true));
			}
		}

		void IPressedEventInvoker.InvokePressed(PressedEventArgs args)
		{
			// Subscribes only on the first press, so repeated presses add no duplicate handlers.
			if (!pressed)
				Aplicativo.Instance.MainView.CurrentViewChanging += MainView_CurrentViewChanging;
			pressed = true;
			Pressed?.Invoke(this, args);
		}

		void IPressedEventInvoker.InvokeReleased(ReleasedEventArgs args)
		{
			InvokeReleasedInternal(args);
		}

		private void InvokeReleasedInternal(ReleasedEventArgs args)
		{
			// Unsubscribes only if pressed, so a release without a prior press removes nothing.
			if (pressed)
				Aplicativo.Instance.MainView.CurrentViewChanging -= MainView_CurrentViewChanging;
			pressed = false;
			Released?.Invoke(this, args);
		}
	}

	public class PressedEventArgs : EventArgs
	{
		public int X { get; private set; }
		public int Y { get; private set; }
		public bool Handled { get; set; }

		public PressedEventArgs(int X, int Y)
		{
			this.X = X;
			this.Y = Y;
		}
	}

	public class ReleasedEventArgs : PressedEventArgs
	{
		public bool Canceled { get; set; }

		public ReleasedEventArgs(int X, int Y, bool Canceled) : base(X, Y)
		{
			this.Canceled = Canceled;
		}
	}
}
