/*
 * Represents a DFS link and exposes its properties as read through DfsWrapper.GetDfsLinkProps,
 * caching them after the first successful call. Each public property getter calls
 * CollectProperties first, so the fetch happens on first access. The constructor derives Name and
 * ParentName from the instance data, and CollectProperties joins them back into the link path.
 * Directory and file children are gathered by listing the file system at the instance data path,
 * as the folder object does.
 */
using System;
using System.Collections.Specialized;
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
	/// Summary description for DFSLinkObject.
	/// </summary>
	public class DFSLinkObject : renvaTix.Server.DataCollector.BaseObject, RemotingTypes.IDFSLinkObject, renvaTix.Server.DataCollector.IDirectoryObjectContainer, renvaTix.Server.DataCollector.IFileObjectContainer
	{
		protected string		m_strParentName;
		
		/// <summary>
		/// Cached link properties, written together only by CollectProperties; until a fetch
		/// succeeds they hold their initial values, such as false, null, 0, Guid.Empty and an empty
		/// collection.
		/// </summary>
		internal bool			m_bExists;
		internal string			m_strComment;
		internal uint			m_uiState;
		internal bool			m_bTimeoutAndGuidValid;
		internal uint			m_uiTimeout;
		internal Guid			m_Guid;
		internal StringCollection	m_StoragePaths = new StringCollection();

		
		public string ParentName
		{
			set { m_strParentName = value; }
			get { return m_strParentName; }
		}

		
		/// <summary>
		/// If the fetch fails, the getter still returns the current field value and the next access
		/// tries again, since the flag stays false.
		/// </summary>
		public bool				Exists						{ get { CollectProperties(); return m_bExists; } }
		public string			Comment						{ get	{ CollectProperties(); return m_strComment; } }
		public uint				State						{ get	{ CollectProperties(); return m_uiState; } }
		public bool				TimeoutAndGuidValid			{ get	{ CollectProperties(); return m_bTimeoutAndGuidValid; } }
		public uint				Timeout						{ get	{ CollectProperties(); return m_uiTimeout; } }
		public Guid				GuidValue					{ get	{ CollectProperties(); return m_Guid; } }
		public StringCollection	StoragePaths				{ get	{ CollectProperties(); return m_StoragePaths; } }


		public DFSLinkObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
			// Same split as the folder object: the text after the last backslash is the link name,
			// the rest the parent path.
			int nidx = uri.InstanceData.LastIndexOf( @"\" );
			if( nidx == -1 )
			{
				throw new ArgumentException( "Name does not resemble a DFS Link", "strName" );
			}

			m_strName = uri.InstanceData.Substring( nidx + 1 );
			m_strParentName = uri.InstanceData.Substring( 0, nidx );
		}

		
	
		protected override void CollectChildrenOfType( Type typeToCollect )
		{
			BaseObject	oChildObject = null;
			ObjectFactory factory = base.Factory;

			string[] arrFiles = null;
			string[] arrDirectories = null;


			// A type shared by DirectoryObject and FileObject collects both lists, directories
			// first.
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


		protected override bool CollectProperties()
		{
			string strMethod = "dfsSharp.Server.DataCollector.DFSLinkObject._GetPropertiesNoLock";
			// Rebuilds the path the constructor split, e.g. ParentName \\srv\root and Name lnk
			// give \\srv\root\lnk.
			string	strLinkName = ParentName + @"\" + Name;

			bool		bExists;
			string		strComment;
			uint		uiState;
			bool		bTimeoutAndGuidValid;
			uint		uiTimeout;
			Guid		Guid;
			StringCollection	pStoragePaths;
			bool bPropertiesCollected = false;


			// look for backup thread shutdown here---and other places
			if( Logging.IsShutdownSignaled() )
			{
				// This check is outside the try, so the shutdown exception reaches the caller
				// instead of being logged.
				throw new XApplicationShutdown();
			}
			
			try
			{
				lock (this)
				{
					// Tested inside the lock so a thread that waited while another fetched does
					// not fetch again.
					if (m_bHavePropertiesBeenCollected == false)
					{
						bPropertiesCollected = dfsInterop.Server.DfsWrapper.GetDfsLinkProps(
							strLinkName,
							out bExists, 
							out strComment, 
							out uiState, 
							out bTimeoutAndGuidValid,
							out uiTimeout,
							out Guid, 
							out pStoragePaths);
						// Results sit in locals and are copied only on success, so a false return
						// leaves the earlier values and the flag untouched.
						if( bPropertiesCollected )
						{
							m_bExists = bExists;
							m_strComment = strComment;
							m_uiState = uiState;
							m_bTimeoutAndGuidValid = bTimeoutAndGuidValid;
							m_uiTimeout = uiTimeout;
							m_Guid = Guid;
							m_StoragePaths = pStoragePaths;

							m_bHavePropertiesBeenCollected = true;
						}
					}
				}
			}
			catch ( talsaTro.ErrorHandling.AllatorApplicationException )
			{
				// Errors are logged and not rethrown; the method then reports false unless an
				// earlier call succeeded.
				string strMsg = String.Format( "{0}: Error retrieving children collection for object: {1}", strMethod, Id );
				Logging.LogPrintf( LogType.FILE, LogSeverity.ERROR, strMsg );
			}
			catch (Exception e)
			{
				string strMsg = String.Format("{0}: Error retrieving children collection for object: {1}", strMethod, Id);
				Logging.LogException(e, strMsg);
			}

			return m_bHavePropertiesBeenCollected;
		}
		

	}
}
