using System;
using System.Collections.Specialized;

using renvaTix.Server;
using renvaTix.Server.DataCollector;
using renvaTix.Server.NetworkManagement;
using talsaTro;
using talsaTro.Collections;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// An NFS export. The instance data is expected to look like "host:/path".
	/// </summary>
	public class NFSExportObject : ConnectionPointObject, INFSExportObject
	{
		/// <summary>
		/// Ctor.  Validates the param is of the format ComputerName:/ShareName
		/// </summary>
		/// <param name="uri"></param>
		public NFSExportObject( ObjectFactory owningFactory, Uri uri ) : base( owningFactory, uri )
		{
			// Need to validate the name here...
			char[] seps = ":/".ToCharArray();
			// Splits on ':' and on '/' alike, so "host:/export" yields "host", "", "export". Any
			// data containing either separator passes the check.
			string[] parts = uri.InstanceData.Split( seps );

			// Validated the structure of the path.. 
			if (parts == null || parts.Length < 2)
			{
				throw new ArgumentException("Path does not resemble a NFS path", "strName");
			}

			// The host part before the first ':' or '/' becomes the parent name.
			m_strParentName = parts[0];
		}


		protected override void CollectChildrenOfType( Type typeToCollect )
		{
			BaseObject oChild = null;

			// Look up the Factory Object
			ObjectFactory factory = this.Factory;
			
			// Get me the directories
			StringCollection colDirectories;
			StringCollection colFiles;

			ConnectionPointDirectories getter = new ConnectionPointDirectories();
			// Directories and files are listed in one call even when only one of the two kinds is
			// collected.
			getter.Get( this.Name, out colDirectories, out colFiles );

			// The test is whether typeToCollect can hold a DirectoryObject, so collecting a shared
			// base type gathers both directories and files.
			if (typeToCollect.IsAssignableFrom( typeof( DirectoryObject ) ))
			{
				// Add the child directories
				foreach ( string child in colDirectories )
				{
					oChild = factory.GetObject( new Uri(typeof(DirectoryObject), child ) );
					if ( oChild != null )
					{
						oChild.ParentId = this.Id;
						AddChildOfType( typeToCollect, oChild );
					}

					// Check app thread state
					if (Logging.IsShutdownSignaled())
						throw new talsaTro.ErrorHandling.XApplicationShutdown();

				}
			}

			if( typeToCollect.IsAssignableFrom( typeof( FileObject ) ) )
			{
				// Add the child files
				foreach ( string child in colFiles )
				{
					oChild = factory.GetObject( new Uri( typeof( FileObject ), child ) );
					if ( oChild != null )
					{
						oChild.ParentId = this.Id;
						AddChildOfType( typeToCollect, oChild );
					}

					// Check app thread state
					if (Logging.IsShutdownSignaled())
						throw new talsaTro.ErrorHandling.XApplicationShutdown();
				}
			}

		}
	}
}
