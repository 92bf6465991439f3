/*
 * Represents a single file; its constructor splits the instance data at the last backslash or,
 * when there is none, at the last forward slash, recording the parent path and whether the UNC
 * form applies.
 */
using System;
using System.IO;

using renvaTix;
using talsaTro;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// File object.
	/// </summary>
	public class FileObject : BaseObject, IFileObject, IBaseObject
	{
		protected string			m_strParentPath;
		internal bool				m_bUNC;

		public FileObject(ObjectFactory owningFactory, Uri uri) 
			: base(owningFactory,uri)
		{
			int iPos;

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
			m_strName = System.IO.Path.GetFileName(m_strName);
		}

		public string ParentPath
		{
			get {return m_strParentPath;}
			set {m_strParentPath = value;}
		}
	}
}
