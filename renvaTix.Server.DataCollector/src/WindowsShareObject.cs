/*
 * Models a UNC share such as \\server\share, keeping the server as the parent name and the share
 * as the name. Child collection lists the share root's subdirectories and files and asks the
 * owning factory for an object for each, setting this share's Id as its parent. Shutdown is
 * checked before work and after every child, so a long listing stops by throwing
 * XApplicationShutdown.
 */
namespace renvaTix.Server.DataCollector
{
	using System;
	using System.IO;
	using System.DirectoryServices;

	using talsaTro;
	using talsaTro.ErrorHandling;

	public class WindowsShareObject : ConnectionPointObject, IWindowsShareObject
	{
		private static object	ms_DummyLock	= new Object();

		internal bool			m_bHidden;

		public WindowsShareObject(ObjectFactory owningFactory, Uri uri) : base (owningFactory, uri )
		{
			talsaTro.Path	path	= new talsaTro.Path(uri.InstanceData);
			// Only a bare share root is accepted; a UNC path reaching below the share is rejected.
			if (!path.IsUncPath  || path.HasSubpath)
				throw new ArgumentException("Path does not resemble a UNC Share path", "strName");

			m_strParentName	= path.Server;
			m_strName		= path.Share;
		}



		protected override void CollectChildrenOfType(Type typeToCollect)
		{
			if (Logging.IsShutdownSignaled()) throw new XApplicationShutdown();

			BaseObject	o			= null;
			ObjectFactory	factory	= Factory;
			// Directories and files are tested separately, so requesting a common base type
			// collects both kinds.
			if (typeToCollect.IsAssignableFrom(typeof(DirectoryObject)))
			{
				talsaTro.Path	pathDir		= new talsaTro.Path(ePathFormat.Unc);
				pathDir.SetUncPathParts(ParentName, Name, null);

				string[]	arrDirs	= Directory.GetDirectories(pathDir.ToString(), @"*");
				if (arrDirs != null)
				{
					for (int iDir=0; iDir<arrDirs.Length; iDir++)
					{
						// GetDirectories returns full paths, so Combine yields each entry
						// unchanged as the child URI.
						o	= factory.GetObject(new Uri(typeof(DirectoryObject), System.IO.Path.Combine(pathDir.ToString(), arrDirs[iDir])));
						if (o != null)
						{
							o.ParentId	= Id;
							AddChildOfType(typeToCollect, o);
						}

						if (Logging.IsShutdownSignaled()) throw new XApplicationShutdown();
					}
				}
			}

			if (typeToCollect.IsAssignableFrom(typeof(FileObject)))
			{
				talsaTro.Path	pathFile	= new talsaTro.Path(ePathFormat.Unc);
				pathFile.SetUncPathParts(ParentName, Name, null);

				string[]	arrFiles	= Directory.GetFiles(pathFile.ToString(), @"*");
				if (arrFiles != null)
				{
					for (int iFile=0; iFile<arrFiles.Length; iFile++)
					{
						o	= factory.GetObject(new Uri(typeof(FileObject), System.IO.Path.Combine(pathFile.ToString(), arrFiles[iFile])));
						if (o != null)
						{
							o.ParentId	= Id;
							AddChildOfType(typeToCollect, o);
						}
						
						if (Logging.IsShutdownSignaled()) throw new XApplicationShutdown();
					}
				}
			}
		}

		protected override bool CollectProperties()
		{
			string		strMethodName	= "dfsSharp.Server.DataCollector.WindowsDomainObject.CollectProperties";
			string		strErr			= String.Format("{0}: Error retrieving children of object {1} type {2}", strMethodName, Name, this.GetType().Name);

			if (Logging.IsShutdownSignaled()) throw new XApplicationShutdown();
			
			try
			{
				// A trailing dollar sign marks a hidden share, e.g. "C$" gives true.
				m_bHidden = Name.EndsWith("$");
				return true;
			}
			catch (Exception x)
			{
				Logging.LogException(x, strErr);
			}

			return false;
		}



		/// <summary>
		/// Each read recomputes the flag from Name.
		/// </summary>
		public bool Hidden
		{ get { CollectProperties(); return m_bHidden; } }
	}
}
