/*
 * Represents a local group whose URI instance data reads machine\group: "PC1\Admins" gives machine
 * "PC1" and name "Admins", and data without a backslash throws ArgumentException.
 */
namespace renvaTix.Server.DataCollector
{
	using System;

	public class WindowsLocalGroupObject : BaseObject, IWindowsLocalGroupObject
	{
		protected string m_strMachineName;

		public WindowsLocalGroupObject(ObjectFactory owningFactory, Uri uri) : base (owningFactory, uri )
		{
			string strDelimiter = @"\";
			char[] cDelimiters = strDelimiter.ToCharArray();

			string[] arrParts = uri.InstanceData.Split(cDelimiters,2);
			if ((arrParts == null) || (arrParts.Length < 2)) throw new ArgumentException("Invalid Group Name", "strName");
			m_strName = arrParts[1];
			m_strMachineName = arrParts[0];
			
		}

		public string MachineName
		{ 
			get { return m_strMachineName; } 
			set { m_strMachineName = value; } 
		}

	}
}
