namespace renvaTix.Server.DataCollector
{
	using System;
	using System.Data.SqlTypes;
	using System.Diagnostics;
	using System.DirectoryServices;

	using talsaTro.ErrorHandling;


	public class WindowsDomainUserObject : BaseObject, IWindowsDomainUserObject
	{
		private string m_strDomainName;

		public WindowsDomainUserObject(ObjectFactory owningFactory, renvaTix.Server.DataCollector.Uri uri) : base (owningFactory, uri )
		{
			string strDelimiter = @"\";
			char[] cDelimiters = strDelimiter.ToCharArray();

			// The limit of 2 splits only at the first backslash, so any later backslashes stay in
			// the user name.
			string[] arrParts = uri.InstanceData.Split(cDelimiters,2);
			if ((arrParts == null) || (arrParts.Length < 2)) throw new ArgumentException("Invalid User Name", "strName");
			m_strName = arrParts[1];
			m_strDomainName = arrParts[0];
			
		}

		public string DomainName
		{ 
			get { return m_strDomainName; } 
			set { m_strDomainName = value; } 
		}

	}
}
