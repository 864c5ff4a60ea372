using System;

namespace Scanner3.Droid
{
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event with empty arguments when it has listeners.
        /// </summary>
        public static void RaiseEvent(this EventHandler Handler, object Sender)
        {
            Handler?.Invoke(Sender, EventArgs.Empty);
        }
    }
}
