/*
 * Identifies an object in the object factory by a type name plus instance data, written as text of
 * the form of:type:instance. A Uri is built from a Type and any value (using its FullName and
 * ToString), from the two strings, or by parsing that text. All three constructors reject null.
 * Within this namespace the name Uri means this class, not System.Uri.
 */
namespace renvaTix.Server.DataCollector
{
	using System;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using talsaTro;

	/// <summary>
	/// UriException
	/// </summary>
	[Serializable]
	public class UriException : talsaTro.ErrorHandling.AllatorApplicationException
	{
		public UriException() { }
		public UriException(string message) : base(message) { }
		public UriException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}


	/// <summary>
	/// InvalidUriStringException: the string is not of the form of:type:instance.
	/// </summary>
	[Serializable]
	public class InvalidUriStringException : UriException
	{
		public InvalidUriStringException() : base("Invalid object URI string") { }
		public InvalidUriStringException(string message) : base(message) { }
		public InvalidUriStringException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}


	/// <summary>
	/// Uri
	/// </summary>
	[Serializable]
	public class Uri
	{
		public const string ObjectFactoryTokenString = "of";

		public Uri(System.Type t, object instanceData)
		{
			if (t == null)
			{
				throw new System.ArgumentNullException("t");
			}

			if (instanceData == null)
			{
				throw new System.ArgumentNullException("instanceData");
			}

			m_sTypeName = t.FullName;
			m_sInstanceData = instanceData.ToString();
		}

		public Uri(string strTypeName, string instanceData)
		{
			if (strTypeName == null)
			{
				throw new System.ArgumentNullException("strTypeName");
			}

			if (instanceData == null)
			{
				throw new System.ArgumentNullException("instanceData");
			}

			m_sTypeName = strTypeName;
			m_sInstanceData = instanceData;
		}

		public Uri(string sUri)
		{
			if (sUri == null)
			{
				throw new System.ArgumentNullException("sUri");
			}

			// Parse either fills both fields or returns false, and a malformed string throws
			// instead of leaving a half-built Uri.
			if (!Parse(sUri, out this.m_sTypeName, out this.m_sInstanceData))
			{
				throw new InvalidUriStringException();
			}
		}

		public override string ToString()
		{
			return (string.Format("{0}:{1}:{2}", ObjectFactoryTokenString, m_sTypeName, m_sInstanceData));
		}

		public override bool Equals(object obj)
		{
			// Only an object of exactly the same runtime type can be equal. Both parts are
			// compared case-sensitively.
			if ((obj == null) || (this.GetType() != obj.GetType()))
				return (false);

			Uri uri = (Uri)obj;

			return (this.m_sTypeName.Equals(uri.m_sTypeName) && this.m_sInstanceData.Equals(uri.m_sInstanceData));
		}

		public override int GetHashCode()
		{
			// Hashing the ToString text agrees with Equals, because equal type names and instance
			// data give equal text.
			return (this.ToString().GetHashCode());
		}

		public string TypeName
		{
			get
			{
				return(m_sTypeName);
			}
		}

		public string InstanceData
		{
			get
			{
				return(m_sInstanceData);
			}
		}

		/// <summary>
		/// Parse
		/// </summary>
		public static bool Parse(string Uri, out string strType, out string strInstanceData)
		{
			strType = strInstanceData = null;
			bool bOk = false;

			if (Uri != null)
			{
				// The limit of three pieces puts everything after the second colon into the
				// instance data. Example: "of:A.B:x:y" gives type A.B and instance x:y. "OF:A.B:x"
				// also parses, since the token check ignores case. "A.B:x" fails, and both outputs
				// stay null.
				string[] strArr = Uri.Split(":".ToCharArray(), 3);
				if ((strArr != null) && (strArr.Length > 2))
				{
					if (String.Compare(strArr[0], ObjectFactoryTokenString, true) == 0)
					{	// 'of' token matches
						strType = strArr[1];				// type
						strInstanceData = strArr[2];		// instance info
						bOk = true;
					}
				}
			}
			return(bOk);
		}

		#region Data
		private string m_sTypeName;
		private string m_sInstanceData;
		#endregion
	}
}
