/*
 * Represents one networked machine named by the URI, whose children are its NFS exports, shares,
 * local users and local groups, and whose properties come from a level-101 NetServerGetInfo query.
 * CollectChildrenOfType runs one branch for each concrete child type the requested type accepts,
 * asking the factory for each child and attaching it with this object as parent. CollectProperties
 * fills the server-info structure only while its platform id is zero, so a successful query is
 * kept until ResetCollectionStatus clears it. DomainName holds whatever a caller assigns, as the
 * Active Directory container does when it lists computers.
 */
using System;

using renvaTix;
using talsaTro;
using System.Collections.Specialized;
using Stubs.DirectoryServices;

using talsaTro.NetUtils;

using renvaTix.Server.DataCollector;
using System.Runtime.InteropServices;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Summary description for MachineObject.
	/// </summary>
	public class MachineObject : BaseObject, IMachineObject, IBaseObject, IWindowsShareObjectContainer, IWindowsLocalGroupObjectContainer, IWindowsLocalUserObjectContainer, INFSExportObjectContainer, IBaseContainer
	{
		/// <summary>
		/// A zero platform id here means the info is not fetched yet or the fetch failed;
		/// CollectProperties treats that as its cue to query.
		/// </summary>
		internal Win32API.SERVER_INFO_101	m_Win32ServerInfo101;
		internal string				m_strDnsName;
		internal string				m_strCanonicalName;
		internal bool				m_bIsWorkstation = false;
		internal string				m_strDomainName;
		
		#region Underlying Windows Server data
		/// <summary>
		/// Data structure passed back by a creator objects
		/// </summary>
		public Win32API.SERVER_INFO_101 Win32ServerInfo101
		{
			get { return m_Win32ServerInfo101; }
			set { m_Win32ServerInfo101 = value; }
		}
		#endregion

		public string DomainName
		{
			get { return m_strDomainName; }
			set { m_strDomainName = value; }
		}

		public bool IsWorkstation
		{
			get
			{
				bool		bIsWorkstation = false;
				// Filling happens first, so reading IsWorkstation may make a network call.
				CollectProperties();

				// True only when the server info was fetched (nonzero platform id) and none of the
				// bits in mask 0x8818 are set in the type field. A failed query leaves the
				// platform id zero, so the result is false.
				if (m_Win32ServerInfo101.sv101_platform_id != 0 &&
					((m_Win32ServerInfo101.sv101_type & 0x8818) == 0))
				{
					bIsWorkstation = true;
				}

				return bIsWorkstation;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MachineObject"/> class.
		/// </summary>
		/// <param name="uri">The URI.</param>
		public MachineObject(ObjectFactory owningFactory, Uri uri) 
			: base(owningFactory,uri)
		{
			m_strDnsName = null;
			m_strCanonicalName = null;
			m_strDomainName = null;
		}

		/// <summary>
		/// Collects the children that are of a specific type (optimization - instead of collecting all the children).
		/// </summary>
		/// <param name="typeToCollect">Type of the collect.</param>
		protected override void CollectChildrenOfType(Type typeToCollect)
		{
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			string msgHdr = "dfsSharp.Server.DataCollector.MachineObject.CollectChildrenOfType";
			string sError = string.Format("{0}: Error retrieving children collection for object: {1}",
				msgHdr,
				this.Id);

			string			machinePath;
			ObjectFactory	factory = this.Factory;
			BaseObject		baseObject = null;

			/*
			 *  Next NFS Exports
			 */
			if (typeToCollect.IsAssignableFrom(typeof(NFSExportObject)))
			{
				// A ListExportsException silently ends the export listing. Children already
				// attached stay, and other exception types reach the caller.
				renvaTix.Server.NetworkManagement.MachineExports machineExports = new renvaTix.Server.NetworkManagement.MachineExports();
				try
				{
					StringCollection exportPaths = machineExports.Get(Name, false);

					foreach(string exportPath in exportPaths)
					{
						baseObject = factory.GetObject(new Uri(typeof(NFSExportObject), exportPath));

						if (baseObject != null)
						{
							baseObject.ParentId = this.Id;
							this.AddChildOfType(typeToCollect, baseObject);
						}
						if (Logging.IsShutdownSignaled())
						{
							throw new talsaTro.ErrorHandling.XApplicationShutdown();
						}
					}
				}
				catch(talsaTro.ErrorHandling.ListExportsException)
				{
				}
			}

			/*
			 *  Next shares (the hard part)
			 */
			if (typeToCollect.IsAssignableFrom(typeof(WindowsShareObject)))
			{
				// GetMachineSharesException is swallowed the same way as for exports.
				try
				{
					renvaTix.Server.NetworkManagement.MachineShares machineShares = new renvaTix.Server.NetworkManagement.MachineShares();
					StringCollection shareNames = machineShares.Get(Name, false);

					foreach(string shareName in shareNames)
					{
						baseObject = factory.GetObject(new Uri(typeof(WindowsShareObject), shareName));

						if (baseObject != null)
						{
							baseObject.ParentId = this.Id;
							this.AddChildOfType(typeToCollect, baseObject);
						}
						if (Logging.IsShutdownSignaled())
						{
							throw new talsaTro.ErrorHandling.XApplicationShutdown();
						}
					}
				}
				catch(talsaTro.ErrorHandling.GetMachineSharesException)
				{
				}
			}

			/*
			 *  Local users
			 */
			if (typeToCollect.IsAssignableFrom(typeof(WindowsLocalUserObject)))
			{
				// The WinNT provider enumerates every child of the machine, and only entries whose
				// schema class is User are kept. The account string is MACHINE\name, so Name
				// "srv01" and user "admin" give "srv01\admin".
				machinePath = string.Format("WinNT://{0}", Name);

				using (DirectoryEntry machineEntry = new DirectoryEntry(machinePath))
				{
					foreach(DirectoryEntry childEntry in machineEntry.Children)
					{
						baseObject = null;
						string accountName = Name + "\\" + childEntry.Name;

						if (childEntry.SchemaClassName.Equals("User"))
						{
							baseObject = factory.GetObject(new Uri(typeof(WindowsLocalUserObject), accountName));
							if (baseObject != null)
							{
								((WindowsLocalUserObject)baseObject).MachineName = Name;
							}
						}

						if (baseObject != null)
						{
							baseObject.ParentId = this.Id;
							this.AddChildOfType(typeToCollect, baseObject);
						}
						if (Logging.IsShutdownSignaled())
						{
							throw new talsaTro.ErrorHandling.XApplicationShutdown();
						}
					}
				}
			}

			/*
			 *  Local groups
			 */
			if (typeToCollect.IsAssignableFrom(typeof(WindowsLocalGroupObject)))
			{
				// Same enumeration as for users, filtered to Group entries; when both users and
				// groups are requested, the machine's children are enumerated twice.
				machinePath = string.Format("WinNT://{0}", Name);

				using (DirectoryEntry machineEntry = new DirectoryEntry(machinePath))
				{
					foreach(DirectoryEntry childEntry in machineEntry.Children)
					{
						baseObject = null;
						string accountName = Name + "\\" + childEntry.Name;

						if (childEntry.SchemaClassName.Equals("Group"))
						{
							baseObject = factory.GetObject(new Uri(typeof(WindowsLocalGroupObject), accountName));
							if (baseObject != null)
							{
								((WindowsLocalGroupObject)baseObject).MachineName = Name;
							}
						}

						if (baseObject != null)
						{
							baseObject.ParentId = this.Id;
							this.AddChildOfType(typeToCollect, baseObject);
						}
						if (Logging.IsShutdownSignaled())
						{
							throw new talsaTro.ErrorHandling.XApplicationShutdown();
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects the properties for the object.  Note this operation is reentrant, allowing the object
		/// to recollect only the missing properties.
		/// </summary>
		/// <returns></returns>
		protected override bool CollectProperties()
		{
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			// Fetches only while the platform id is zero, so repeated calls after a success cost
			// nothing. A failed call leaves the fresh zeroed struct, and the query is retried on
			// the next call.
			if ((m_Win32ServerInfo101.sv101_platform_id == 0))
			{
				// Initialize info first -- otherwise garbage...
				m_Win32ServerInfo101 = new Win32API.SERVER_INFO_101();

				// Try to get it...
				IntPtr infoPtr;
				// A zero return means success. The native buffer is then copied into the managed
				// struct and freed, so no pointer into it is kept.
				if (Win32API.NetServerGetInfo(Name, 101, out infoPtr) == 0)
				{
					m_Win32ServerInfo101 = (Win32API.SERVER_INFO_101)Marshal.PtrToStructure(infoPtr, typeof(Win32API.SERVER_INFO_101));

					Win32API.NetApiBufferFree(infoPtr);
				}
			}
			// Returns true whether or not the query succeeded.
			return true;
		}

		protected override void ResetCollectionStatus()
		{
			// Zeroing the struct sets the platform id back to zero, which makes the next
			// CollectProperties call query the machine again.
			m_Win32ServerInfo101 = new Win32API.SERVER_INFO_101();

		}
	}
}
