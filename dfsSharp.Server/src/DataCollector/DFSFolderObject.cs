/*
 * Represents a folder level inside a DFS namespace and holds the folders and links placed under
 * it. The constructor splits the instance data at its last backslash into a name and a parent
 * path. AddChild files an object under the folder type, the link type or both, depending on which
 * interfaces it implements. CollectChildrenOfType instead fills directory and file children by
 * listing the file system at the instance data path.
 */
using System;
using System.IO;

using renvaTix.Server.DataCollector;

using dfsInterop.Server;

using talsaTro;
using talsaTro.ErrorHandling;
using static talsaTro.Logging;

using renvaTix;

using Uri = renvaTix.Server.DataCollector.Uri;


namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// Summary description for DFSFolderObject.
	/// </summary>
	public class DFSFolderObject : BaseObject, RemotingTypes.IDFSFolderObject, RemotingTypes.IDFSFolderObjectContainer, RemotingTypes.IDFSLinkObjectContainer
	{
		protected string			m_strParentName;

		public string ParentName
		{
			set { m_strParentName = value; }
			get { return m_strParentName; }
		}

		public DFSFolderObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
			// Example: \\srv\root\a\b gives Name b and ParentName \\srv\root\a; data with no
			// backslash is rejected.
			int nidx = uri.InstanceData.LastIndexOf( @"\" );
			if( nidx == -1 )
			{
				throw new ArgumentException( "Name does not resemble a DFS Folder", "strName" );
			}

			m_strName = uri.InstanceData.Substring( nidx + 1 );
			m_strParentName = uri.InstanceData.Substring( 0, nidx );
		}


		internal void AddChild( BaseObject oChild )
		{
			Type folderType = typeof( RemotingTypes.IDFSFolderObject );
			Type linkType = typeof( RemotingTypes.IDFSLinkObject );

			
			// The two checks are independent, so an object implementing both interfaces is added
			// under both types.
			if( folderType.IsInstanceOfType( oChild ) )
			{
				AddChildOfType( folderType, oChild );
			}
			if( linkType.IsInstanceOfType( oChild ) )
			{
				AddChildOfType( linkType, oChild );
			}

		}


		protected override void CollectChildrenOfType( Type typeToCollect )
		{
			BaseObject	oChildObject = null;
			ObjectFactory factory = base.Factory;


			string[] arrDirectories = null;
			string[] arrFiles = null;


			// IsAssignableFrom means a request for DirectoryObject or any of its base types or
			// interfaces collects directories; a type shared with FileObject collects directories
			// and then files.
			if( typeToCollect.IsAssignableFrom( typeof( DirectoryObject ) ) )
			{
				arrDirectories = Directory.GetDirectories( Id.InstanceData, "*" );
				if( arrDirectories != null )
				{
					for( int i = 0; i < arrDirectories.Length; i++ )
					{
						string dirPath = System.IO.Path.Combine( Name, arrDirectories[i] );

						oChildObject = factory.GetObject( new Uri( typeof(DirectoryObject), dirPath ) );
						if( oChildObject != null )
						{
							oChildObject.ParentId = Id;
							AddChildOfType( typeToCollect, oChildObject );
						}
						// look for backup thread shutdown here---and other places
						if( Logging.IsShutdownSignaled() )
						{
							// Shutdown is checked after each entry; children already added stay in
							// place when the exception leaves the loop.
							throw new XApplicationShutdown();
						}
					}
				}
			}

			if( typeToCollect.IsAssignableFrom( typeof( FileObject ) ) )
			{
				arrFiles = Directory.GetFiles( Id.InstanceData, "*" );
				if( arrFiles != null )
				{

					for( int i = 0; i < arrFiles.Length; i++ )
					{
						string filePath = System.IO.Path.Combine( Name, arrFiles[i] );

						oChildObject = factory.GetObject( new Uri( typeof(FileObject), filePath ) );
						if( oChildObject != null )
						{
							oChildObject.ParentId = Id;
							AddChildOfType( typeToCollect, oChildObject );
						}
						// look for backup thread shutdown here---and other places
						if( Logging.IsShutdownSignaled() )
						{
							throw new XApplicationShutdown();
						}
					}
				}

			}

		}
	}
}
