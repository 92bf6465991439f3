namespace renvaTix.Server.DataCollector
{
	using System;

	public class WindowsLocalUserObject : BaseObject, IWindowsLocalUserObject
	{
		protected string m_strMachineName;

		public WindowsLocalUserObject(ObjectFactory owningFactory, Uri uri) : base (owningFactory, uri )
		{
			string strDelimiter = @"\";
			char[] cDelimiters = strDelimiter.ToCharArray();

			// Split on the first backslash only, so the user part may itself contain backslashes.
			string[] arrParts = uri.InstanceData.Split(cDelimiters,2);
			// Rejects input lacking a backslash, but "PC\" passes with an empty user name.
			if ((arrParts == null) || (arrParts.Length < 2)) throw new ArgumentException("Invalid User Name", "strName");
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
