/*
 * Builds the Windows network level of an object tree: when domain children are requested, it walks
 * the entries of the "WinNT:" directory root, gets an object from the owning factory for each
 * Domain entry and attaches it as a child. A shutdown signal is checked after every entry.
 */
using System;
using Stubs.DirectoryServices;
using talsaTro;
using talsaTro.ErrorHandling;

namespace renvaTix.Server.DataCollector
{
  public class MicrosoftWindowsNetworkObject : BaseObject, IMicrosoftWindowsNetworkObject
  {
    #region constructor/destructor

    public MicrosoftWindowsNetworkObject(ObjectFactory owningFactory, Uri uri)
      : base(owningFactory, uri)
    {
    }

    #endregion

    #region helper functions

    protected override void CollectChildrenOfType(Type typeToCollect)
    {
      // The check also passes for base types of WindowsDomainObject, so a broader request still
      // collects domains; any other type collects nothing.
      if (typeToCollect.IsAssignableFrom(typeof(WindowsDomainObject)))
      {
        ObjectFactory objectFactory = Factory;

        using (DirectoryEntry directoryEntry = new DirectoryEntry("WinNT:"))
        {
          // loop over children
          foreach (DirectoryEntry subDirectoryEntry in directoryEntry.Children)
          {
            // only domain entries are of interest
            if (subDirectoryEntry.SchemaClassName == "Domain")
            {
              // create object for tree
              BaseObject domainObject = null;
              domainObject = objectFactory.GetObject(new Uri(typeof(WindowsDomainObject), subDirectoryEntry.Name));

              // Domains the factory cannot resolve are skipped.
              if (domainObject != null)
              {
                domainObject.ParentId = Id;
                this.AddChildOfType(typeToCollect, domainObject);
              }
            }

            // Throwing leaves the loop early, and the using block still disposes the root entry.
            if (Logging.IsShutdownSignaled())
            {
              throw new XApplicationShutdown();
            }
          }
        }
      }
    }

    #endregion

    #region member vars

    public static string ms_ObjectName = "Microsoft Windows Network";

    #endregion
  }
}
