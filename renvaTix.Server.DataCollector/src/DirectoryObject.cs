/*
 * Represents a directory reached either by a backslash (UNC) path or by a forward-slash path, and
 * lists its subdirectories and files as child objects. The constructor decides which form applies
 * and records the parent path. CollectChildrenOfType then reads the file system directly for the
 * backslash form and asks ConnectionPointDirectories for the other form, creating DirectoryObject
 * and FileObject children through the factory. A shutdown check after every child aborts
 * collection by throwing XApplicationShutdown.
 */
using System;
using System.Collections.Specialized;
using System.IO;

using renvaTix;
using talsaTro;


namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Directory object.
	/// </summary>
	public class DirectoryObject : BaseObject, IDirectoryObject, IBaseObject, IDirectoryObjectContainer, IFileObjectContainer, IBaseContainer
	{
		/// <summary>
		/// True when the instance data contains a backslash; it picks the listing path taken in
		/// CollectChildrenOfType.
		/// </summary>
		internal bool				m_bUNC;
		protected string			m_strParentPath;

		public DirectoryObject(ObjectFactory owningFactory,Uri uri) 
			: base(owningFactory,uri)
		{
			int iPos;

			// Any backslash selects the UNC form, even if forward slashes appear too. The parent
			// path is everything before the last separator, so "\\host\share\dir" gives
			// "\\host\share".
			iPos = uri.InstanceData.LastIndexOf("\\");
			if (iPos != -1)
			{
				iPos = uri.InstanceData.LastIndexOf("\\");
				m_strParentPath = uri.InstanceData.Substring(0,iPos);
				m_bUNC = true;
			}
			else
			{
				iPos = uri.InstanceData.LastIndexOf("/");
				m_strParentPath = uri.InstanceData.Substring(0,iPos);
				m_bUNC = false;
			}
			// m_strName is cut to its last path segment.
			m_strName = System.IO.Path.GetFileName(m_strName);
		}

		public string ParentPath
		{
			get {return m_strParentPath;}
			set {m_strParentPath = value;}
		}
		protected override void CollectChildrenOfType(Type typeToCollect)
		{
			BaseObject		baseObject = null;
			ObjectFactory	factory = this.Factory;
			string[]		arrDirectories = null;
			string[]		arrFiles = null;

			if (m_bUNC)
			{
				if (typeToCollect.IsAssignableFrom(typeof(DirectoryObject)))
				{
					// The returned entries carry the searched path, and a UNC path is rooted, so
					// Path.Combine below returns each entry unchanged.
					arrDirectories = Directory.GetDirectories(this.Id.InstanceData,"*");

					if (arrDirectories != null)
					{
						for(int ii = 0; ii < arrDirectories.Length; ii++)
						{
							string strPath = System.IO.Path.Combine(this.Name,arrDirectories[ii]);

							baseObject = factory.GetObject(new Uri(typeof(DirectoryObject),strPath));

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
				if (typeToCollect.IsAssignableFrom(typeof(FileObject)))
				{
					arrFiles = Directory.GetFiles(this.Id.InstanceData,"*");

					if (arrFiles != null)
					{
						for(int ii = 0; ii < arrFiles.Length; ii++)
						{
							string strPath = System.IO.Path.Combine(this.Name,arrFiles[ii]);

							baseObject = factory.GetObject(new Uri(typeof(FileObject),strPath));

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
			else
			{
				renvaTix.Server.NetworkManagement.ConnectionPointDirectories exportDir = new renvaTix.Server.NetworkManagement.ConnectionPointDirectories();
				StringCollection subDirectories = null;
				StringCollection files = null;

				// One call fills both lists; either may come back null and is then skipped.
				exportDir.Get(this.Id.InstanceData,out subDirectories,out files);

				// The concrete classes are checked here, as in the UNC branch.
				if (typeToCollect.IsAssignableFrom(typeof(DirectoryObject)))
				{
					if (subDirectories != null)
					{
						foreach(string subDir in subDirectories)
						{
							baseObject = factory.GetObject(new Uri(typeof(DirectoryObject),subDir));
							if (baseObject != null)
							{
								// Besides the parent id, subdirectories in this branch have
								// ParentPath overwritten with this directory's name; files keep
								// the parent path their constructor derived.
								baseObject.ParentId = this.Id;
								((DirectoryObject)baseObject).ParentPath = this.Name;
								this.AddChildOfType(typeToCollect, baseObject);
							}

							if (Logging.IsShutdownSignaled())
							{
								throw new talsaTro.ErrorHandling.XApplicationShutdown();
							}
						}
					}
				}

				if (files != null && typeToCollect.IsAssignableFrom(typeof(FileObject)))
				{
					foreach(string file in files)
					{
						baseObject = factory.GetObject(new Uri(typeof(FileObject),file));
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
	}
}
