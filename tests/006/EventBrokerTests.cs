using TeltaTro.MelsaNex;
using Xunit;

namespace Tests.App006
{
    public class EventBrokerTests
    {
        // What Module1.RaiseLayerAdded hands the broker when the core adds a layer.
        [Fact]
        public void ALayerAddedReachesTheSubscribedHandlerWithItsWindowAndLayer()
        {
            var broker = EventBroker.GetEventBroker();
            LayerEventArgs received = null;
            object sender = null;
            LayerEventHandler handler = (s, e) => { sender = s; received = e; };
            broker.LayerAdded += handler;
            try
            {
                broker.OnLayerAdded(7, 3);
            }
            finally
            {
                broker.LayerAdded -= handler;
            }
            Assert.Same(broker, sender);
            Assert.Equal(7, received.GetMapWindowID());
            Assert.Equal(3, received.GetLayerID());
            Assert.Equal(LayerEventTypes.LA_ADD, received.GetLayerEventType());
            Assert.False(received.GetIdIsGroup());
        }

        // The Raise* entry points drop events while the broker is suspended; suspensions nest.
        [Fact]
        public void SuspensionsNestAndAnExtraResumeDoesNotUnderflow()
        {
            var broker = EventBroker.GetEventBroker();
            broker.SuspendEvents();
            broker.SuspendEvents();
            broker.ResumeEvents();
            Assert.True(broker.EventsSuspended);
            broker.ResumeEvents();
            Assert.False(broker.EventsSuspended);
            broker.ResumeEvents();
            broker.SuspendEvents();
            Assert.True(broker.EventsSuspended);
            broker.ResumeEvents();
        }
    }
}
