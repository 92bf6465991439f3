using talsaTro.ErrorHandling;

namespace renvaTix.Server.DataCollector
{
    using System;

    // This object is the root of the physical resources on the network and
    // collects the Microsoft Windows network object as its child.
    public class EntireNetworkObject : BaseObject, IEntireNetworkObject
    {
        public static String ms_ObjectName = "Physical Resources";

        public EntireNetworkObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri)
        {
        }

        protected override void CollectChildrenOfType(Type typeToCollect)
        {
            // Stop discovery on shutdown by throwing, before any lookup reaches the factory.
            if (talsaTro.Logging.IsShutdownSignaled())
            {
                throw new XApplicationShutdown();
            }

            BaseObject obj = null;
            ObjectFactory fact = this.Factory;

            // get the object
            if (typeToCollect.IsAssignableFrom(typeof(MicrosoftWindowsNetworkObject)))
            {
                // Also matches a base type or interface of MicrosoftWindowsNetworkObject, so
                // broader requests still collect it.
                obj =
                   fact.GetObject(
                      new Uri(typeof(MicrosoftWindowsNetworkObject), MicrosoftWindowsNetworkObject.ms_ObjectName));
                   // No child is added when the factory returns null; the parent link is set
                   // first.
                   if (obj != null)
                {
                    obj.ParentId = Id;
                    AddChildOfType(typeToCollect, obj);
                }
            }

        }

    }
}
