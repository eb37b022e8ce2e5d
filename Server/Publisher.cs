using System;
using Server.Events;

namespace Server
{
    /// <summary>
    /// The one channel through which Server tells the GUI what happened: every view model
    /// subscribes to Raise_custom_event.
    /// </summary>
    public class Publisher
    {
        public static Publisher Instance { get; } = new Publisher();

        public event EventHandler<BaseEventArgs> Raise_custom_event;

        public void Publish(BaseEventArgs event_to_publish)
        {
            event_to_publish.Publish_time = DateTime.Now;
            Raise_custom_event?.Invoke(this, event_to_publish);
        }
    }
}
