using System;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// A check box is about to take Value; a handler that sets CancelChange keeps the old one.
    /// </summary>
    public class CheckedChangingEventArgs : EventArgs
    {
        public bool Value { get; }
        public bool CancelChange { get; set; }

        public CheckedChangingEventArgs(bool Value)
        {
            this.Value = Value;
        }
    }
}
