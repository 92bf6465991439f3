/*
 * Converts between a directory distinguished name such as "OU=region,DC=company,DC=com" and a
 * slash display path such as "company.com/region". Both forms map to one list of type/value pairs,
 * ordered from the top-level domain component down to the leaf. Setting DN or DisplayPath clears
 * the object, parses the text into that list and then rebuilds both strings from it. The domain,
 * parent, leaf and LDAP properties are derived from the list on each read, and AppendChild extends
 * the list and both strings together. Parse errors surface as StringFormatException, which carries
 * the rejected input.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using talsaTro.ErrorHandling;


namespace talsaTro.DirectoryServices
{
	#region DistinguishedName
	public class DistinguishedName
	{
		/// <summary>
		/// A new instance has blank strings and an empty list, so IsEmpty is true until DN or
		/// DisplayPath is set.
		/// </summary>
		public DistinguishedName()
		{
			m_DN = string.Empty;
			m_DisplayPath = string.Empty;
			m_arrayRDN = new System.Collections.ArrayList();
		}
		/// <summary>
		/// Returns the base object text, which is the type name and not the name held here; use DN
		/// or DisplayPath for the name itself.
		/// </summary>
		public override string ToString ()
		{
			return base.ToString();
		}
		public string DisplayPath
		{
			// Returns the cached display path, or empty when unset; the getter never re-parses.
			get
			{
				if( null != m_DisplayPath )
					return m_DisplayPath;

				return string.Empty;
			}
			set
			{
				// Everything is cleared first, so a new parse never merges with the previous name.
				// Entries added before a throw stay in the list while both strings remain empty.
				try
				{
					ClearMembers();
					setFromDisplayPath( value );
				}
				catch( StringFormatException )
				{
					throw; // Rethrowing the same exception
				}
				catch( Exception exx )
				{
					// Parse errors pass through unchanged; any other failure is wrapped together
					// with the input, so callers see StringFormatException either way.
					string strErr = "Error occured in set of Property:DisplayPath due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( value, strErr, exx );
				}
			}
		}
		
		public string DN
		{
			get
			{
				if( null != m_DN )
					return m_DN;

				return string.Empty;
			}
			set
			{
				try
				{
					ClearMembers();
					setFromDistinguishedName( value );
				}
				catch( StringFormatException )
				{
					throw; // Rethrowing the same exception
				}
				catch( Exception exx )
				{
					// A null value fails at dnStr.Trim(), and that NullReferenceException is
					// wrapped here.
					string strErr = "Error occured in set of Property:DN due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( value, strErr, exx );
				}
			}
		}

		public string LDAPQuery
		{
			get
			{
				return string.Format("LDAP://{0}", DN.Replace("/","\\/"));
			}
		}

		public string DomainStr
		{
			get
			{
				try
				{
					string strDomainNode = string.Empty;

					// Walks the list root first and prepends each DC value with a dot, ignoring
					// other entries: [DC=com, DC=company] gives ".com", then ".company.com", and
					// finally "company.com".
					for( int iIndex = 0; iIndex  < m_arrayRDN.Count; ++ iIndex )
					{
						NamingAttribute nAttr = (NamingAttribute)m_arrayRDN[iIndex];
						if( nAttr.AttrType == NamingAttributeType.DC )
						{
							strDomainNode = "." + nAttr.AttrValue + strDomainNode;
						}
					}

					// With no DC entries the string stays empty and is returned as is.
					if( strDomainNode.Length >= 2 ) // to take out the preceding '.'
					{
						strDomainNode = strDomainNode.Substring( 1 );
					}

					return strDomainNode;
				}
				catch(Exception exx )
				{
					string strErr = "Error occured in get of Property:DomainStr due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}

		/// <summary>
		/// Rebuilds a DN from every entry except the leaf. The result is empty when HasParent is
		/// false, so a domain-only name has no parent.
		/// </summary>
		public string ParentDN
		{
			get
			{
				try
				{
					string strParentDN = string.Empty;

					if( HasParent )
					{
						ArrayList arrayRDNTrunc = new ArrayList();

						for( int iIndex = 0; iIndex  < m_arrayRDN.Count - 1; ++ iIndex )
						{
							arrayRDNTrunc.Add( m_arrayRDN[iIndex] );
							// The DN is reformatted on each pass and only the last result, which
							// covers all entries but the leaf, is kept. If that shorter list has
							// one entry, getFormattedDN yields empty: [DC=com, OU=x] gives an
							// empty parent.
							strParentDN = getFormattedDN( arrayRDNTrunc );
						}
					}
					
					return strParentDN;
				}
				catch(Exception exx )
				{
					string strErr = "Error occured in get of Property:ParentDN due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}
		
		public bool HasParent
		{
			get
			{
				try
				{
					bool bHasParent = false;
					bool bTrueIfFirstDCFound = false;

					for( int iIndex = 0; iIndex  < m_arrayRDN.Count ; ++ iIndex )
					{
						NamingAttribute nAttr = (NamingAttribute)m_arrayRDN[iIndex];
						if( nAttr.AttrType == NamingAttributeType.DC )
						{
							bTrueIfFirstDCFound = true;							
						}
						else
						{
							// The first non-DC entry decides the result: true if a DC came before
							// it, false if the list starts with it. Empty or all-DC lists fall
							// through to false.
							return bTrueIfFirstDCFound;
						}
					}
					return bHasParent;
				}
				catch(Exception exx )
				{
					string strErr = "Error occured in set of Property:HasParent due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}

		public bool IsEmpty
		{
			get
			{
				try
				{
					return ( null == m_arrayRDN || 0 == m_arrayRDN.Count ) ;
				}
				catch( Exception exx )
				{
					string strErr = "Error occured in set of Property:IsEmpty due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}

		public bool IsDomainOnly
		{
			get
			{
				try
				{
					// True only for a non-empty list made entirely of DC entries; the loop stops
					// at the first OU or CN.
					bool bIsDomain = false;
					for( int iIndex = 0; iIndex  < m_arrayRDN.Count; ++ iIndex )
					{
						NamingAttribute nAttr = (NamingAttribute)m_arrayRDN[iIndex];

						if( nAttr.AttrType == NamingAttributeType.DC )
						{
							bIsDomain = true;
						}
						else
						{
							bIsDomain = false;
							break;
						}
					}
					
					return bIsDomain;
				}
				catch(Exception exx )
				{
					string strErr = "Error occured in set of Property:IsDomainOnly due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}

		public string LeafNode
		{
			get
			{
				try
				{
					// Takes the value of the last list entry, which is the leftmost RDN in DN; the
					// result is empty for an empty list.
					string strLeafNode = string.Empty;

					if( m_arrayRDN.Count > 0 )
					{
						int iLeafIndex = m_arrayRDN.Count - 1;
						NamingAttribute nAttrForLeaf = (NamingAttribute)m_arrayRDN[iLeafIndex];

						strLeafNode = nAttrForLeaf.AttrValue;
					}

					return strLeafNode;
				}
				catch(Exception exx )
				{
					string strErr = "Error occured in get of Property:LeafNode due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}

		public string LeafNodeRDN
		{
			get
			{
				try
				{
					string strLeafNode = string.Empty;

					if( m_arrayRDN.Count > 0 )
					{
						int iLeafIndex = m_arrayRDN.Count - 1;
						NamingAttribute nAttrForLeaf = (NamingAttribute)m_arrayRDN[iLeafIndex];

						// Concatenating the enum writes its member name, so an OU leaf gives
						// "OU=employee".
						strLeafNode = strLeafNode + nAttrForLeaf.AttrType + "=" + nAttrForLeaf.AttrValue;
					}

					return strLeafNode;
				}
				catch(Exception exx )
				{
					string strErr = "Error occured in get of Property:LeafNodeRDN due to some system exception";
					throw new talsaTro.DirectoryServices.StringFormatException( strErr, exx );
				}
			}
		}

		/// <summary>
		/// Resets both strings and empties the existing list in place instead of replacing it.
		/// </summary>
		private void ClearMembers()
		{
			m_DN = string.Empty;
			m_DisplayPath = string.Empty;
			if( null != m_arrayRDN )
				m_arrayRDN.Clear();
		}

		/// <summary>
		/// Labels before the first '/' become DC entries added right to left, then each
		/// '/'-separated segment becomes an OU in order. For example, "company.com/region/employee"
		/// gives [DC=com, DC=company, OU=region, OU=employee]. Every failure throws, so the method
		/// never returns false.
		/// </summary>
		private bool setFromDisplayPath( string displayStr )
		{
			bool bOK = true;

			Regex regex = new Regex( "/" );
			string[] aAllNodes;
			if( displayStr != null )
			{
				// A limit of 2 splits only at the first '/', leaving the whole OU path in the
				// second element.
				aAllNodes = regex.Split( displayStr, 2 );
			}
			else
			{
				bOK = false;
				string strMessage = "Error: Incorrect input string format, Trying to parse a null string";
				throw new talsaTro.DirectoryServices.StringFormatException( displayStr, strMessage );
			}

			string strGroupOfOUs;
			if( aAllNodes.Length >= 2 )
			{
				strGroupOfOUs = aAllNodes[1];
			}
			else
			{
				strGroupOfOUs = string.Empty;
			}

			regex = new Regex( @"[.]" );
			string[] aNodes = regex.Split( aAllNodes[0] );

			// At least two labels are required, so "com" or an empty string is rejected.
			if( aNodes.Length < 2 )
			{
				bOK = false;
				string strMessage = "Error: Incorrect input string format, incorrect DNS name format e.g. ' com' or empty string";
				throw new talsaTro.DirectoryServices.StringFormatException( displayStr, strMessage );
			}

			// Runs from the last label so the top-level domain lands at index 0. A blank label, as
			// in " .com", throws.
			for( int iIndex = aNodes.Length - 1; iIndex >= 0 ; -- iIndex )
			{
				if( aNodes[iIndex].Trim().Equals( string.Empty ) )
				{
					bOK = false;
					string strMessage = "Error: Incorrect input string format, incorrect DNS name format e.g. ' .com'";
					throw new talsaTro.DirectoryServices.StringFormatException( displayStr, strMessage );
				}

				NamingAttribute nAttr = new NamingAttribute( NamingAttributeType.DC, aNodes[iIndex] );
				m_arrayRDN.Add( nAttr );
			}

			if( !strGroupOfOUs.Trim().Equals( string.Empty ) )
			{
				ArrayList arrOUs = new ArrayList();

				int			iFirstOU		= 0;
				int			iLastSlash		= 0;
				// Search for '/'  
				for( int iOUIndex = 0; iOUIndex < strGroupOfOUs.Length; ++ iOUIndex )
				{
					// A backslash consumes the following character, so "a\/b" stays one OU whose
					// value keeps the backslash.
					if( strGroupOfOUs[iOUIndex].Equals( '\\' ) )
					{
						if( ( strGroupOfOUs.Length - 1 ) != iOUIndex )
							++ iOUIndex; // SKip the next '/' char
					}
					else if( strGroupOfOUs[iOUIndex].Equals( '/' ) )
					{
						iLastSlash = iOUIndex + 1;
						arrOUs.Add( strGroupOfOUs.Substring(iFirstOU , iLastSlash - iFirstOU - 1 ) );
						iFirstOU = iLastSlash;
					}
				}
				// The text after the last unescaped '/' becomes the final segment. Here iFirstOU
				// equals iLastSlash, so the length covers the rest of the string.
				arrOUs.Add( strGroupOfOUs.Substring( iFirstOU , strGroupOfOUs.Length - iLastSlash ) );

				// Every segment except the last must be non-empty, so "region//employee" throws.
				for( int iOUIndex = 0; iOUIndex < arrOUs.Count - 1; ++ iOUIndex )
				{
					if( !arrOUs[iOUIndex].ToString().Equals( string.Empty ) )
					{
						NamingAttribute nAttr = new NamingAttribute( NamingAttributeType.OU, arrOUs[iOUIndex].ToString() );
						m_arrayRDN.Add( nAttr );
					}
					else
					{
						bOK = false;
						string strMessage = "Error: Incorrect input string format, extra '/' present e.g. company.com/region//employee";
						throw new talsaTro.DirectoryServices.StringFormatException( displayStr, strMessage );
					}
				}

				// An empty last segment, left by a trailing '/', is skipped rather than rejected.
				if( !arrOUs[arrOUs.Count - 1].ToString().Equals( string.Empty ) )
				{
					NamingAttribute nAttr = new NamingAttribute( NamingAttributeType.OU, arrOUs[arrOUs.Count - 1].ToString() );
					m_arrayRDN.Add( nAttr );
				}
			}

			// Both strings are rebuilt from the list, so "company.com/region/" reads back as
			// "company.com/region".
			m_DN				= getFormattedDN( m_arrayRDN );
			m_DisplayPath		= getFormattedDisplayPath( m_arrayRDN );
			return bOK;
		}

		/// <summary>
		/// Splits at unescaped commas and inserts each RDN at the front of the list.
		/// "CN=bob,OU=staff,DC=example,DC=org" becomes [DC=org, DC=example, OU=staff, CN=bob], with
		/// DisplayPath "example.org/staff/bob". Types must match DC, OU or CN exactly, and the
		/// order of types is not checked. Blank input leaves the object empty.
		/// </summary>
		private bool setFromDistinguishedName( string dnStr )
		{
			bool bOK = true;

			if( !dnStr.Trim().Equals( string.Empty ) )
			{
				ArrayList arrRDN = new ArrayList();

				int	iFirstRDN		= 0;
				int iLastComma		= 0;
				for( int iRDNIndex = 0; iRDNIndex < dnStr.Length; ++ iRDNIndex )
				{
					// A backslash skips the next character, so an escaped comma stays inside the
					// value along with its backslash.
					if( dnStr[iRDNIndex].Equals( '\\' ) )
					{
						if( ( dnStr.Length  - 1) != iRDNIndex )
							++ iRDNIndex; // skip the escaped character
					}
					else if( dnStr[iRDNIndex].Equals( ',' ) )
					{
						iLastComma = iRDNIndex + 1;
						arrRDN.Add( dnStr.Substring(iFirstRDN , iLastComma - iFirstRDN - 1 ) );
						iFirstRDN = iLastComma;
					}
				}
				arrRDN.Add( dnStr.Substring( iFirstRDN , dnStr.Length - iLastComma ) );

				// Group "type" takes the word before '='. The unnamed value group is numbered 1,
				// which is why the code reads Groups["1"].
				Regex regex = new Regex( @"(?<type>\w+)\s*=\s*(.*)" );
				
				for( int iRDNIndex = 0; iRDNIndex < arrRDN.Count; ++ iRDNIndex )
				{
					System.Text.RegularExpressions.Match m = regex.Match( arrRDN[iRDNIndex].ToString() );

					if( regex.IsMatch( arrRDN[iRDNIndex].ToString() ) )
					{
						if( getIntNamingAttributeType( m.Groups["type"].Value.Trim() ) != NamingAttributeType.Invalid )
						{
							// Values are trimmed, so "OU=" and "OU= " both throw.
							if( !m.Groups["1"].Value.Trim().Equals( string.Empty ) )
							{
								NamingAttribute nAttr = new NamingAttribute( getIntNamingAttributeType( m.Groups["type"].Value.Trim() ), m.Groups["1"].Value.Trim());
								m_arrayRDN.Insert( 0, nAttr ); // insert at the front
							}
							else
							{
								bOK = false;
								string strMessage = "Error: Incorrect input string format, No value is set for one or more of the naming attribute type e.g. 'OU=,'";
								throw new talsaTro.DirectoryServices.StringFormatException( dnStr, strMessage );
							}
						}
						else
						{
							bOK = false;
							string strMessage = "Error: Incorrect input string format, Incorrect type of naming attribute is set e.g. 'Invalid=value'";
							throw new talsaTro.DirectoryServices.StringFormatException( dnStr, strMessage );
						}
					}
					else
					{
						bOK = false;
						string strMessage = "Error: Incorrect input string format";
						throw new talsaTro.DirectoryServices.StringFormatException( dnStr, strMessage );
					}
				}

				// With a single RDN such as "DC=com" the list holds one entry, but both formatters
				// need two or more, so DN and DisplayPath come back empty.
				m_DN				= getFormattedDN( m_arrayRDN );
				m_DisplayPath		= getFormattedDisplayPath( m_arrayRDN );
			}
			else
			{
				m_DN = string.Empty;
				m_DisplayPath = string.Empty;
			}
			return bOK;
		}

		private void PrintArrayList( ArrayList arrayList )
		{
			for(int iIndex = 0; iIndex < arrayList.Count ; ++ iIndex)
			{
				NamingAttribute nAttr = (NamingAttribute)arrayList[iIndex];
				Console.WriteLine("attr_type: {0}, attr_value:{1} ",getStrNamingAttributeType(nAttr.AttrType),  nAttr.AttrValue );
			}
		}

		/// <summary>
		/// Writes the list leaf first: entries 0 to Count-2 are each prepended with a comma, then
		/// the last entry goes in front without one. [DC=com, DC=company, OU=region] becomes
		/// "OU=region,DC=company,DC=com". Fewer than two entries give an empty string.
		/// </summary>
		private string getFormattedDN( ArrayList arrayList )
		{
			string strRetVal = string.Empty;

			if( arrayList.Count > 1 )
			{
				for(int iIndex = 0; iIndex < arrayList.Count-1 ; ++ iIndex)
				{
					NamingAttribute nAttr = (NamingAttribute)arrayList[iIndex];
					strRetVal = "," + getStrNamingAttributeType(nAttr.AttrType) + "=" + nAttr.AttrValue + strRetVal;
				}
				strRetVal = getStrNamingAttributeType(((NamingAttribute)(arrayList[arrayList.Count-1])).AttrType) + "=" + ((NamingAttribute)(arrayList[arrayList.Count-1])).AttrValue + strRetVal ;
			}
			return strRetVal;
		}

		/// <summary>
		/// Starts from entry 0, then prepends each further DC with a dot and appends every other
		/// entry after a '/'. [DC=com, DC=company, OU=region] builds "com", then "company.com",
		/// then "company.com/region". Fewer than two entries give empty.
		/// </summary>
		private string getFormattedDisplayPath( ArrayList arrayList )
		{
			string strRetVal = string.Empty;

			if( arrayList.Count >= 2 )
			{
				strRetVal = ((NamingAttribute)arrayList[0]).AttrValue + strRetVal;
				for(int iIndex = 1; iIndex < arrayList.Count ; ++ iIndex)
				{
					NamingAttribute nAttr = (NamingAttribute)arrayList[iIndex];

					if(nAttr.AttrType == NamingAttributeType.DC) // DNS Notation, reversed
					{					
						strRetVal =  nAttr.AttrValue + "." + strRetVal;
					}					
					else
					{
						strRetVal = strRetVal + "/" + nAttr.AttrValue;
					}
				}
			}
			return strRetVal;
		}

		/// <summary>
		/// Maps a type to its DN keyword; any value outside the three known ones prints as
		/// "Invalid".
		/// </summary>
		private string getStrNamingAttributeType( NamingAttributeType nAttrType )
		{
			switch( nAttrType )
			{
				case NamingAttributeType.Invalid:
					return string.Format( "Invalid" ); 
				case NamingAttributeType.DC:
					return string.Format( "DC" );
				case NamingAttributeType.OU:
					return string.Format( "OU" );
				case NamingAttributeType.CN:
					return string.Format( "CN" );
			}
			return string.Format( "Invalid" );
		}

		/// <summary>
		/// The match is exact and case-sensitive: "ou" maps to Invalid, which callers reject.
		/// </summary>
		private NamingAttributeType getIntNamingAttributeType( string nAttrType )
		{
			switch( nAttrType )
			{
				case "Invalid":
					return NamingAttributeType.Invalid; 
				case "DC":
					return NamingAttributeType.DC;
				case "OU":
					return NamingAttributeType.OU;
				case "CN":
					return NamingAttributeType.CN;
			}
			return NamingAttributeType.Invalid;
		}

		public void Clear()
		{
			ClearMembers();
		}

		/// <summary>
		/// Adds one RDN below the current leaf and updates the list, DN and DisplayPath directly,
		/// without re-parsing. It needs an existing name of at least two entries. CN may follow
		/// anything, OU may not follow CN, and DC may follow only DC. DN "DC=company,DC=com" plus
		/// ("OU","region") gives "OU=region,DC=company,DC=com" and "company.com/region".
		/// </summary>
		public void AppendChild( string attrType, string attrValue )
		{
			if( m_arrayRDN.Count < 2 ) // At least two domain components
			{
				string strError = "Please set the DisplayPath or DN before trying to append child";
				throw new talsaTro.DirectoryServices.StringFormatException( strError );
			}

			NamingAttributeType ntype = getIntNamingAttributeType( attrType );
			if( ntype == NamingAttributeType.Invalid )
			{
				string strError = "Error: Incorrect naming attribute type (Possible options: 'DC', 'OU', 'CN'";
				throw new talsaTro.DirectoryServices.StringFormatException( strError );
			}

			// A null attrValue throws NullReferenceException here rather than
			// StringFormatException.
			if( attrValue.Trim().Equals( string.Empty ) )
			{
				string strError = "Error: You have entered an empty string for the naming attribute value, e.g. 'DC= '";
				throw new talsaTro.DirectoryServices.StringFormatException( strError );
			}

			NamingAttribute nAttr = new NamingAttribute( ntype, attrValue );

			// Extract out the last element from ArrayList to check if you are trying to add OU after CN
			int iIndex = m_arrayRDN.Count - 1;

			if( ntype == NamingAttributeType.CN )
			{
				m_DisplayPath = m_DisplayPath + "/" + attrValue;
			}
			if( ntype == NamingAttributeType.OU )
			{
				if( ((NamingAttribute)m_arrayRDN[iIndex]).AttrType == NamingAttributeType.CN )
				{
					string strError = "Error: You are trying to append an OU to a CN";
					throw new talsaTro.DirectoryServices.StringFormatException( strError );
				}
				m_DisplayPath = m_DisplayPath + "/" + attrValue;
			}
			if( ntype == NamingAttributeType.DC )
			{
				if( ((NamingAttribute)m_arrayRDN[iIndex]).AttrType != NamingAttributeType.DC )
				{
					string strError = "Error: You are trying to append an DC to a OU/CN";
					throw new talsaTro.DirectoryServices.StringFormatException( strError );
				}
				m_DisplayPath = attrValue + "." + m_DisplayPath;
			}
			
			m_arrayRDN.Add( nAttr );
			// attrType is used as passed; the type check above ensures it is exactly DC, OU or CN.
			m_DN = attrType + "=" + attrValue + "," + m_DN; 
		}

		public override bool Equals(object obj)
		{
			// Equality needs the same runtime type and an ordinal match of the DN strings, so case
			// differences count and DisplayPath is not compared.
			if( null != obj && obj.GetType() == this.GetType() )
				return ((DistinguishedName)obj).DN == this.DN;

			return false;
		}

		public override int GetHashCode()
		{
			// Hashes DN, the same value Equals compares, so equal names hash alike.
			return DN.GetHashCode();
		}

		/// <summary>
		/// Cached outputs, rewritten by the setters, ClearMembers and AppendChild and read by the
		/// DN and DisplayPath getters.
		/// </summary>
		private string	m_DN;
		private string	m_DisplayPath;
		/// <summary>
		/// Entries are ordered root first, with the top-level DC at index 0 and the leaf last, the
		/// reverse of DN text order.
		/// </summary>
		private ArrayList	m_arrayRDN;
	}
	#endregion

	/// <summary>
	/// A mutable pair of naming type and value; the default is Invalid with an empty value.
	/// </summary>
	public class NamingAttribute
	{
		public NamingAttribute()
		{
			m_attrType		= NamingAttributeType.Invalid;
			m_attrValue		= string.Empty;
		}

		public NamingAttribute( NamingAttributeType attrType, string attrValue)
		{
			m_attrType		= attrType;
			m_attrValue		= attrValue;
		}

		public NamingAttributeType AttrType
		{
			get
			{
				return m_attrType;
			}
			set
			{
				m_attrType = value;
			}
		}

		public string	AttrValue
		{
			get
			{
				return m_attrValue;
			}
			set
			{
				m_attrValue = value;
			}
		}

		private NamingAttributeType	m_attrType;
		private string		m_attrValue;
	}

	#region StringFormatException
	/// <summary>
	/// Records the string being parsed in InputStr. Through its base, Message also gains an HResult
	/// line, which is 0 for all four constructors here.
	/// </summary>
	public class StringFormatException : talsaTro.ErrorHandling.AllatorApplicationException
	{
		public StringFormatException( string message ) : base( message ) 
		{
			// Without an input string, InputStr holds fixed placeholder text rather than null.
			m_inputStr = "Nothing is being parsed";
		} 

		public StringFormatException( string inputStr, string message ) : base( message ) 
		{
			m_inputStr = inputStr;
		} 

		public StringFormatException( string inputStr, string message, Exception inner ) : base( message, inner ) 
		{
			m_inputStr = inputStr;
		} 
		
		public StringFormatException( string message, Exception inner ) : base( message, inner ) 
		{
			m_inputStr = "Nothing is being parsed";
		} 

		public string InputStr 
		{
			get
			{
				return m_inputStr;
			}
		} 
		private string m_inputStr;
	}
	#endregion
}
