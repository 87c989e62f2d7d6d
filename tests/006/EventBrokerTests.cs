using TeltaTro.MelsaNex;
using Xunit;

namespace Tests.App006
{
    public class EventBrokerTests
    {
        // The core raises a layer's adding through Module1's entry point; the broker hands the
        // window and layer to its subscribers, and drops the event while it is suspended.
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
                broker.SuspendEvents();
                Module1.RaiseLayerAdded(7, 2);
                broker.ResumeEvents();
                Assert.Null(received);
                Module1.RaiseLayerAdded(7, 3);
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
