using System;
using System.Collections.Specialized;

using renvaTix.Server.DataCollector;

using dfsInterop.Server;

using talsaTro;
using talsaTro.ErrorHandling;
using static talsaTro.Logging;

using Uri = renvaTix.Server.DataCollector.Uri;


namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// Summary description for DFSRootObject.
	/// </summary>
	public class DFSRootObject : BaseObject, RemotingTypes.IDFSRootObject, RemotingTypes.IDFSFolderObjectContainer, RemotingTypes.IDFSLinkObjectContainer
	{
		public DFSRootObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
			// For a \\server\share name the server part is replaced with the resolved name so the
			// same root read through different host names gets one key.
			talsaTro.Path oPath = new talsaTro.Path( m_strName );
			if( oPath.IsUncPath && oPath.HasShare && !oPath.HasSubpath )
			{
				string serverName = oPath.Server;
				string shareName = oPath.Share;
				

				// Convert from FQDN or Netbios name to IP address using the NetworkNamesObject
				INetworkNamesObject	oNetworkNamesObject = (INetworkNamesObject)( base.Factory.GetObject( new Uri( typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName ) ) );
				serverName = oNetworkNamesObject.ResolveNetworkName( serverName );

				// This will recreate the name with the new serverName
				// and will maintain the shareName
				m_strName = @"\\" + serverName + @"\" + shareName;
			}
		}


		/// <summary>
		/// An object may match both interfaces and is then added under each type.
		/// </summary>
		internal void AddChild( BaseObject oChild )
		{
			Type folderType = typeof( RemotingTypes.IDFSFolderObject );
			Type linkType = typeof( RemotingTypes.IDFSLinkObject );

			
			if( folderType.IsInstanceOfType( oChild ) )
			{
				AddChildOfType( folderType, oChild );
			}
			if( linkType.IsInstanceOfType( oChild ) )
			{
				AddChildOfType( linkType, oChild );
			}

		}


		/// <summary>
		/// Collects every folder and link at once, whatever type was asked for, by splitting each
		/// link path on backslashes.
		/// </summary>
		protected override void CollectChildrenOfType( Type typeToCollect )
		{
			BaseObject	oChildObject = null;
			IBaseObject oParentObject = null;
			ObjectFactory factory = base.Factory;
			string childName = null;
			int	nidx = 0;

			StringCollection children = null;
			dfsInterop.Server.DfsWrapper.GetDfsRootLinks( Name, out children );
			if( children != null )
			{
				foreach( string relativePath in children )
				{
					// look for backup thread shutdown here---and other places
					if( Logging.IsShutdownSignaled() )
					{
						throw new XApplicationShutdown();
					}

					childName = Name + @"\" + relativePath;
					oChildObject = null;
					oParentObject = null;

					// start at the end of Name since Name may contain 
					// "\\\\" if this is a UNC path to a DFS root
					nidx = Name.Length;
					// Searching starts one past the end of Name, so backslashes inside the root
					// itself are skipped. For root \\s\r and path a\b\L, folders \\s\r\a and
					// \\s\r\a\b are made, then link L under b.
					nidx = childName.IndexOf( "\\", nidx += 1 );
					while( nidx != -1 )
					{
						string folderPath = childName.Substring( 0, nidx );

						oChildObject = factory.GetObject( new Uri( typeof(DFSFolderObject), folderPath ) );
						if( oParentObject == null )
						{
							// An existing parent id is kept, so a folder reached through many
							// links keeps its first parent.
							if( oChildObject.ParentId == null )
								oChildObject.ParentId = Id;
							AddChild( oChildObject );
						}
						else
						{
							if( oChildObject.ParentId == null )
								oChildObject.ParentId = oParentObject.Id;
							((DFSFolderObject)oParentObject).AddChild( oChildObject );
						}
						oParentObject = oChildObject;

						// look for next folder delimiter
						nidx = childName.IndexOf( "\\", nidx += 1 );
					}

					// we're done looking for folders, so we must have a link
					oChildObject = factory.GetObject( new Uri( typeof(DFSLinkObject), childName ) );
					if( oChildObject != null )
					{
						if( oParentObject == null )
						{
							if( oChildObject.ParentId == null )
								oChildObject.ParentId = Id;
							AddChild( oChildObject );
						}
						else
						{
							if( oChildObject.ParentId == null )
								oChildObject.ParentId = oParentObject.Id;
							((DFSFolderObject)oParentObject).AddChild( oChildObject );
						}
					}
				}
			}
		}
	}
}
