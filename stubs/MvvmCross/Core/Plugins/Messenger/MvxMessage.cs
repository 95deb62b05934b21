// Replacement for MvvmCross 5's MvxMessage (not served): a message published through the messenger.
namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }
}
