/*
 * Represents a Windows domain group named domain\group and gathers its members as child objects.
 * The constructor splits the Uri instance data into domain and group parts. CollectChildrenOfType
 * builds a WinNT path from them, enumerates the group's members and asks the factory for a group,
 * user or machine object for each member the requested type accepts.
 */
using System;
using System.Collections;
using Stubs.DirectoryServices;

using talsaTro;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Object that represents a group of a Windows domain
	/// </summary>
	public class WindowsDomainGroupObject : BaseObject, IWindowsDomainGroupObject
	{
        #region Private Members
        private string m_strDomainName;
        #endregion

        #region Constructors
        // NB: Must remain public, since it is called by reflection inside ObjectFactory
        public WindowsDomainGroupObject(ObjectFactory owningFactory, Uri uri)
            : base(owningFactory, uri)
		{
            // Need to validate the name here...
            char[] seps = "\\".ToCharArray();
            // With a limit of 2, "CORP\Admins" gives CORP and Admins, and "A\B\C" gives A and
            // "B\C". A name with no backslash gives one part and throws below.
            string[] parts = uri.InstanceData.Split(seps, 2);

            // Validated the structure of the path.. 
            if ((parts == null) || (parts.Length < 2))
            {
                throw new ArgumentException("Invalid Domain Group Name", "strName");
            }

            // The group part goes into the inherited name field and the domain part into
            // m_strDomainName.
            m_strName = parts[1];
            m_strDomainName = parts[0];
        }
		#endregion

        #region Public Members

        public string DomainName
        {
            get { return m_strDomainName; }
            set { m_strDomainName = value; }
        }
        #endregion

		#region Protected Methods
        protected override void CollectChildrenOfType( Type typeToCollect )
		{
            string Path = "WinNT://" + DomainName + "/" + Name;

            BaseObject oChild = null;

            // Look up the Factory Object
            ObjectFactory factory = Factory;

            // List this group's members (groups, users, computers) through the WinNT provider
           using (DirectoryEntry myDirectoryEntry = new DirectoryEntry( Path ))
            {
                object members = myDirectoryEntry.Invoke("Members", null);
                
                foreach (object groupMember in (IEnumerable) members)
                {
                    // Reset on each pass, so that a member of another schema class, or one the
                    // requested type rejects, is not added under the previous member's object.
                    oChild = null;
                    DirectoryEntry child = new DirectoryEntry(groupMember);
                    // Groups and users are requested as domain\member, the same form the
                    // constructor parses.
                    string name = DomainName + @"\" + child.Name;
                    if (child.SchemaClassName == "Group")
                    {
                        // A member is fetched only when the requested type is its own type or a
                        // base of it, so a request for BaseObject gathers groups, users and
                        // computers.
                        if (typeToCollect.IsAssignableFrom(typeof( WindowsDomainGroupObject )))
                        {
                            oChild = factory.GetObject(new Uri(typeof(WindowsDomainGroupObject), name));
                        }
                    }
                    else if (child.SchemaClassName == "User")
                    {
                        if (typeToCollect.IsAssignableFrom(typeof( WindowsDomainUserObject )))
                        {
                            oChild = factory.GetObject(new Uri(typeof(WindowsDomainUserObject), name));
                        }
                    }
                    else if (child.SchemaClassName == "Computer")
                    {
                       if (typeToCollect.IsAssignableFrom(typeof( MachineObject )) )
                        {
                            // Computers are requested under the bare member name, so they go
                            // through the factory's MachineObjectCache container. The group's
                            // domain is then set on the returned object.
                            oChild = (MachineObject)factory.GetObject(new Uri(typeof(MachineObject), child.Name));
                            ((MachineObject)oChild).DomainName = DomainName;
                        }                      
                    }

                    if (oChild != null)
                    {
                        oChild.ParentId = Id;
                        // The child is filed under the requested type, not under its own type.
                        AddChildOfType(typeToCollect, oChild);
                    }

                    // Check app thread state
                    if (talsaTro.Logging.IsShutdownSignaled())
                        throw new talsaTro.ErrorHandling.XApplicationShutdown();

                }
            }
		}
	#endregion
	}
}
