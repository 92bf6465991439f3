/*
 * Exposes one Active Directory container as a collected object whose children are the domain
 * users, domain groups, computers and nested containers found beneath it. The constructor binds a
 * DirectoryEntry to the URI's instance data. CollectChildrenOfType then picks, for each requested
 * type, a helper that runs a subtree LDAP search. Users and groups come back as DOMAIN\account
 * strings that CreateBaseObjects turns into factory objects; machines and containers are built and
 * attached inside their own search loops. Every child gets this object's Id as ParentId, and the
 * domain prefix comes from DomainName, which climbs the directory to the enclosing domainDNS
 * entry.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.IO;
using System.DirectoryServices;

using renvaTix;
using talsaTro;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Summary description for ActiveDirectoryGroupObject.
	/// </summary>
	public class ActiveDirectoryGroupObject : BaseObject, IActiveDirectoryGroupObject, IBaseObject, IMachineObjectContainer, IWindowsDomainGroupObjectContainer, IWindowsDomainUserObjectContainer, IActiveDirectoryGroupObjectContainer, IBaseContainer
	{
		/// <summary>
		/// Entry for this object's own path; it stays null if the constructor's bind fails, and
		/// both DomainName and GetActiveDirectoryGroups read it.
		/// </summary>
		private System.DirectoryServices.DirectoryEntry m_directoryEntry = null;

		public ActiveDirectoryGroupObject(ObjectFactory owningFactory,Uri uri) : base(owningFactory, uri)
		{
			// Any failure to bind or read the entry is swallowed, leaving m_directoryEntry null
			// and the name not set here.
			try
			{
				m_directoryEntry = new System.DirectoryServices.DirectoryEntry(uri.InstanceData);
				// The display name is everything after the first '=' of the entry's relative name,
				// so "OU=Sales" gives "Sales"; with no '=' IndexOf returns -1, the start becomes 0
				// and the whole name is kept.
				m_strName = m_directoryEntry.Name.Substring(m_directoryEntry.Name.IndexOf('=') + 1);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Turns each string into a factory object of oType and skips strings for which the factory
		/// returns null. On any exception it logs and returns false; outputArray then holds the
		/// objects made before the failure, or stays null if reading the input list itself failed.
		/// </summary>
		private bool CreateBaseObjects(Type oType,TimeSpan TTL,StringCollection oInputArray,out ArrayList outputArray)
		{
			string msgHdr = "dfsSharp.Server.DataCollectorWindowsDomainObject.CreateBaseObjects";

			BaseObject baseObject = null;
			outputArray = null;			
			string		sError;

			try
			{
				outputArray = new System.Collections.ArrayList(oInputArray.Count);

				foreach(string objectData in oInputArray)
				{
					baseObject = this.Factory.GetObject(new Uri(oType, objectData));
					if (baseObject != null)
					{
						baseObject.ParentId = this.Id;

						// Machines also take this object's Name as their domain name.
						if (oType == typeof(renvaTix.Server.DataCollector.MachineObject))
						{
							((renvaTix.Server.DataCollector.MachineObject)baseObject).DomainName = this.Name;
						}

						outputArray.Add(baseObject);
					}
				}
			}
			catch(System.Exception e)
			{
				sError = string.Format("{0}: Error creating child base objects for object: {1}  of type {2}",
					msgHdr,
					this.Id,
					oType.ToString());
				Logging.LogException(e, sError);
				
				return false;
			}
			return true;
		}

		private bool GetDomainUsers(out StringCollection outputArray)
		{
			string msgHdr = "dfsSharp.Server.DataCollectorWindowsDomainObject.GetDomainUsers";

			outputArray = new StringCollection();			
			string		sError;

			try
			{
				// create the directory searcher; it holds the search's directory connection, which the
				// results share, until it is disposed
				using (System.DirectoryServices.DirectoryEntry oLDAP = new DirectoryEntry(m_Uri.InstanceData))
				using (System.DirectoryServices.DirectorySearcher oSearcher = new DirectorySearcher(oLDAP))
				{
					// Subtree scope with the person class matches user objects at any depth under
					// this object's URI path.
					oSearcher.Filter = "(objectclass=person)";
					oSearcher.SearchScope = SearchScope.Subtree;

					// iterate through the Users returned from the search
					using (System.DirectoryServices.SearchResultCollection oResults = oSearcher.FindAll())
					{
						foreach (System.DirectoryServices.SearchResult oResult in oResults)
						{
							System.DirectoryServices.DirectoryEntry oEntry = oResult.GetDirectoryEntry();

							// Each account becomes DOMAIN\sAMAccountName, and DomainName climbs
							// the parent chain anew for every result. An entry without a
							// sAMAccountName value throws, which ends the whole search with false.
							string strAccount = this.DomainName  + "\\" + oEntry.Properties["sAMAccountName"][0].ToString() ;
							outputArray.Add(strAccount);
						}
					}
				}
			}
			catch(System.Exception e)
			{
				sError = string.Format("{0}: Error retrieving domain {1} users collection for object: {2}",
					msgHdr,
					this.Name,
					this.Id);
				Logging.LogException(e, sError);

				// Callers skip the partial list when this returns false.
				return false;
			}

			return true;
		}
		private bool GetDomainGroups(out StringCollection outputArray)
		{
			string msgHdr = "dfsSharp.Server.DataCollectorWindowsDomainObject.GetDomainGroups";

			outputArray = new StringCollection();			
			string		sError;

			try
			{
				// create the directory searcher; it holds the search's directory connection, which the
				// results share, until it is disposed
				using (System.DirectoryServices.DirectoryEntry oLDAP = new DirectoryEntry(m_Uri.InstanceData))
				using (System.DirectoryServices.DirectorySearcher oSearcher = new DirectorySearcher(oLDAP))
				{
					oSearcher.Filter = "(objectclass=group)";
					oSearcher.SearchScope = SearchScope.Subtree;

					// iterate through the Groups returned from the search
					using (System.DirectoryServices.SearchResultCollection oResults = oSearcher.FindAll())
					{
						foreach (System.DirectoryServices.SearchResult oResult in oResults)
						{
							System.DirectoryServices.DirectoryEntry oEntry = oResult.GetDirectoryEntry();
					
							// Same account form as for users: a group under DC=corp,DC=example
							// becomes corp.example\GroupName.
							string strAccount = this.DomainName  + "\\" + oEntry.Properties["sAMAccountName"][0].ToString() ;
							outputArray.Add(strAccount);
						}
					}
				}
			}
			catch(System.Exception e)
			{
				sError = string.Format("{0}: Error retrieving domain {1} users collection for object: {2}",
					msgHdr,
					this.Name,
					this.Id);
				Logging.LogException(e, sError);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike the user and group paths, machines are attached here directly rather than
		/// returned. Errors are only logged, and machines added before a failure stay attached.
		/// </summary>
		private void GetDomainMachines(Type typeToCollect)
		{
			string msgHdr = "dfsSharp.Server.DataCollectorWindowsDomainObject.GetDomainMachines";
			string sError;

			ObjectFactory factory = this.Factory;

			try
			{
				// create the directory searcher; it holds the search's directory connection, which the
				// results share, until it is disposed
				using (System.DirectoryServices.DirectoryEntry oLDAP = new DirectoryEntry(m_Uri.InstanceData))
				using (System.DirectoryServices.DirectorySearcher oSearcher = new DirectorySearcher(oLDAP))
				{
					oSearcher.Filter = "(objectclass=computer)";
					oSearcher.SearchScope = SearchScope.Subtree;

					// The domain is found (up the directory) once, and before any machine is taken,
					// which a machine's canonical name may supersede at any time.
					string strDomainName = this.DomainName;

					// iterate through the computers returned from the search
					using (System.DirectoryServices.SearchResultCollection oResults = oSearcher.FindAll())
					{
						foreach (System.DirectoryServices.SearchResult oResult in oResults)
						{
							System.DirectoryServices.DirectoryEntry oEntry = oResult.GetDirectoryEntry();

							// The computer's name attribute, not its distinguished name, becomes
							// the machine URI's instance data.
							BaseObject baseObject = factory.GetObject(new Uri(typeof(MachineObject), 
								oEntry.Properties["name"][0].ToString()));

							if (baseObject != null)
							{
								MachineObject machine = (MachineObject)baseObject;
								machine.ParentId = this.Id;
								machine.DomainName = strDomainName;

								this.AddChildOfType(typeToCollect, baseObject);
							}
						}
					}
				}
			}
			catch(System.Exception e)
			{
				sError = string.Format("{0}: Error retrieving domain {1} machine collection for object: {2}",
					msgHdr,
					this.Name,
					this.Id);
				Logging.LogException(e, sError);
			}
		}


		private void GetActiveDirectoryGroups(Type typeToCollect)
		{
			ObjectFactory factory = this.Factory;

			try
			{
				// create the directory searcher; it holds the search's directory connection, which the
				// results share, until it is disposed
				using (System.DirectoryServices.DirectorySearcher groupSearcher = new DirectorySearcher(m_directoryEntry))
				{
					// Because the scope is Subtree, every nested container, however deep, becomes
					// a direct child of this object rather than of its own container.
					groupSearcher.Filter = "(|(objectclass=container)(objectclass=organizationalUnit)(objectclass=builtinDomain))";
					groupSearcher.SearchScope = SearchScope.Subtree;

					// iterate through the containers returned from the search
					using (System.DirectoryServices.SearchResultCollection oResults = groupSearcher.FindAll())
					{
						foreach (System.DirectoryServices.SearchResult searchResult in oResults)
						{
							System.DirectoryServices.DirectoryEntry searchEntry = searchResult.GetDirectoryEntry();

							// Each container is keyed by its full ADsPath, the same form the
							// constructor binds to.
							BaseObject baseObject = factory.GetObject(new Uri(typeof(ActiveDirectoryGroupObject), 
								searchEntry.Path));
							// The subtree search also returns the searched container itself, which is no child of its own.
							if (baseObject != null && !baseObject.Id.Equals(this.Id))
							{
								baseObject.ParentId = this.Id;
								this.AddChildOfType(typeToCollect, baseObject);
							}
						}
					}
				}
			}
			catch(System.Exception e)
			{
				string error = string.Format("Error retrieving Active Directory Information for domain {0} for object: {1}",
					this.Name,
					this.Id);
				Logging.LogException(e, error);
			}
		}

		/// <summary>
		/// Walks up from the parent of this entry until it reaches the domainDNS object, then turns
		/// that object's distinguished name into dotted form. For example, "DC=corp,DC=example"
		/// loses each "DC=" to give "corp,example", and the commas become dots, giving
		/// "corp.example".
		/// </summary>
		private string DomainName
		{
			get
			{
				string domain ="";
				DirectoryEntry entry = m_directoryEntry.Parent;

				while(entry.SchemaClassName!="domainDNS")
				{
					entry = entry.Parent;
				}

				domain = entry.Properties["distinguishedName"][0].ToString();
				domain = domain.Replace("DC=","");
				domain = domain.Replace(",",".");

				return domain;
			}
		}
		/// <summary>
		/// Each branch below is tested on its own, so a requested type that several concrete child
		/// classes satisfy, such as a shared base type, runs several searches in turn. The shutdown
		/// check happens only once, before any search starts.
		/// </summary>
		protected override void CollectChildrenOfType(Type typeToCollect)
		{
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			if (typeToCollect.IsAssignableFrom(typeof(WindowsDomainUserObject)))
			{
				ArrayList outputArray;
				StringCollection accountNames;

				if (GetDomainUsers(out accountNames))
				{
					// The false result of CreateBaseObjects is not checked, so any objects made
					// before a failure are still added, as long as the list is not null.
					CreateBaseObjects(typeof(WindowsDomainUserObject), TimeSpan.MaxValue, accountNames, out outputArray);

					if (outputArray != null)
					{
						foreach(BaseObject oBase in outputArray)
						{
							AddChildOfType(typeToCollect, oBase);
						}
					}
				}
			}

			if (typeToCollect.IsAssignableFrom(typeof(WindowsDomainGroupObject)))
			{
				ArrayList outputArray;
				StringCollection accountNames;

				if (GetDomainGroups(out accountNames))
				{
					CreateBaseObjects(typeof(WindowsDomainGroupObject), TimeSpan.MaxValue, accountNames, out outputArray);

					if (outputArray != null)
					{
						foreach(BaseObject oBase in outputArray)
						{
							AddChildOfType(typeToCollect, oBase);
						}
					}
				}
			}

			// Machines and containers are attached inside their own helpers instead.
			if(typeToCollect.IsAssignableFrom(typeof(MachineObject)))
			{
				GetDomainMachines(typeToCollect);
			}

			if(typeToCollect.IsAssignableFrom(typeof(ActiveDirectoryGroupObject)))
			{
				GetActiveDirectoryGroups(typeToCollect);
			}
		}
	}
}
