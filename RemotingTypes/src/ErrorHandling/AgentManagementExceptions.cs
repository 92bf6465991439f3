/*
 * Two serializable exceptions built on AllatorApplicationException carry the context of a failure:
 * a failed agent operation or a failed snapshot-based replication. Each has a normal constructor,
 * a deserialization constructor that reads named entries, and a GetObjectData override that writes
 * the same names. The key strings in each pair must stay identical, or the object cannot be
 * rebuilt after it crosses a serialization boundary.
 */
using System;
using System.Runtime.Serialization;

using talsaTro;
using talsaTro.ErrorHandling;

namespace RemotingTypes.ErrorHandling
{
	[Serializable]
	public class AgentManagementException : AllatorApplicationException
	{
		protected string				m_strServerName;
		protected Enums.AgentType		m_eType;
		protected Enums.AgentOperation	m_eOperation;

		/// <summary>
		/// The message is composed from the arguments, and hr is also passed to the base. For
		/// example, ("Deploy", "HOST1", AgentType.Server, AgentOperation.Install, 5) produces
		/// "Deploy: Operation Install on machine HOST1, with agent type Server caused an error 5".
		/// The error code is printed in decimal.
		/// </summary>
		public	AgentManagementException(string			strFunctionName, 
										 string			strServerName, 
										 Enums.AgentType		eType,
										 Enums.AgentOperation	eOperation,
										 uint			hr) : 
			base(string.Format("{0}: Operation {1} on machine {2}, with agent type {3} caused an error {4}",
							   strFunctionName,
							   eOperation.ToString(),
							   strServerName, 
							   eType.ToString(),
							   hr.ToString()),
							   hr)
		{
			m_eType			 = eType;
			m_eOperation	 = eOperation;
			m_strServerName  = strServerName;
		}

		/// <summary>
		/// The keys "AgentType", "Operation" and "ServerName" must match those written by
		/// GetObjectData. SerializationInfo throws SerializationException when a requested name is
		/// absent.
		/// </summary>
		public AgentManagementException(SerializationInfo	info, 
										StreamingContext	context) : 
										base(info, context)
		{
			m_eType			 = (Enums.AgentType)info.GetValue("AgentType", typeof(RemotingTypes.Enums.AgentType));
			m_eOperation	 = (Enums.AgentOperation)info.GetValue("Operation", typeof(RemotingTypes.Enums.AgentOperation));
			m_strServerName  = info.GetString("ServerName");
		}

		public string ServerName
		{
			get { return m_strServerName; }
		}

		public Enums.AgentType AgentType
		{
			get { return m_eType; }
		}

		public Enums.AgentOperation Operation
		{
			get { return m_eOperation; }
		}

		// Serialize Data 
		override public void GetObjectData(SerializationInfo	info,
										   StreamingContext		context)
		{
			// The base writes its own state first, so the inherited message and error code travel
			// with the added fields.
			base.GetObjectData (info, context);
			info.AddValue ("AgentType", m_eType);
			info.AddValue ("Operation", m_eOperation);
			info.AddValue ("ServerName", m_strServerName);
		}
	}

	[Serializable]
	public class SnapshotBasedReplicationException : AllatorApplicationException
	{
		protected string				m_strSnapshotServerName;
		protected Enums.AgentType		m_eAgentType;
		protected Enums.PlatformType	m_eSnapshotServerPlatformType;
		protected string				m_strSourcePath;
		protected string				m_strPolicyUri;
		protected string				m_strExposedPath;
		protected string				m_strSnapshotId;
		protected string				m_strSourceVolume;

		/// <summary>
		/// Unlike AgentManagementException, the caller's strDetailedErrorMessage becomes the
		/// message unchanged, and no context is formatted into it.
		/// </summary>
		public	SnapshotBasedReplicationException(string				strSnapshotServerName,
												  Enums.AgentType		eAgentType,
												  Enums.PlatformType	eSnapshotServerPlatformType,
												  string				strSourcePath,
												  string				strPolicyUri,
												  string				strExposedPath,
												  string				strSnapshotId,
												  string				strSourceVolume,
												  string				strDetailedErrorMessage,
												  uint					hr) :
			base(strDetailedErrorMessage, hr)
		{
			m_strSnapshotServerName			= strSnapshotServerName;
			m_eAgentType					= eAgentType;
			m_eSnapshotServerPlatformType	= eSnapshotServerPlatformType;
			m_strSourcePath					= strSourcePath;
			m_strPolicyUri					= strPolicyUri;
			m_strExposedPath				= strExposedPath;
			m_strSnapshotId					= strSnapshotId;
			m_strSourceVolume				= strSourceVolume;
		}

		public SnapshotBasedReplicationException(SerializationInfo	info,
												 StreamingContext	context) :
												 base(info, context)
		{
			m_strSnapshotServerName			= info.GetString("SnapshotServerName");
			m_eAgentType					= (Enums.AgentType)info.GetValue("AgentType", typeof(RemotingTypes.Enums.AgentType));
			// The entry named "PlatformType" holds the platform of the snapshot server, not of the
			// agent.
			m_eSnapshotServerPlatformType	= (Enums.PlatformType)info.GetValue("PlatformType", typeof(RemotingTypes.Enums.PlatformType));
			m_strSourcePath					= info.GetString("SourcePath");
			m_strPolicyUri					= info.GetString("PolicyUri");
			m_strExposedPath				= info.GetString("ExposedPath");
			m_strSnapshotId					= info.GetString("SnapshotId");
			m_strSourceVolume				= info.GetString("SourceVolume");
		}

		public string SnapshotServerName
		{
			get { return m_strSnapshotServerName; }
		}

		public Enums.AgentType AgentType
		{
			get { return m_eAgentType; }
		}

		public Enums.PlatformType PlatformType
		{
			get { return m_eSnapshotServerPlatformType; }
		}

		public string PolicyUri
		{
			get { return m_strPolicyUri; }
		}

		public string ExposedPath
		{
			get { return m_strExposedPath; }
		}

		public string SnapshotId
		{
			get { return m_strSnapshotId; }
		}

		public string SourceVolume
		{
			get { return m_strSourceVolume; }
		}

		// Serialize Data 
		override public void GetObjectData(SerializationInfo	info,
										   StreamingContext		context)
		{
			// Every key written here is read back by the deserialization constructor. A key that
			// is added or renamed must be changed in both places.
			base.GetObjectData (info, context);
			info.AddValue ("SnapshotServerName", m_strSnapshotServerName);
			info.AddValue ("AgentType", m_eAgentType);
			info.AddValue ("PlatformType", m_eSnapshotServerPlatformType);
			info.AddValue ("SourcePath", m_strSourcePath);
			info.AddValue ("PolicyUri", m_strPolicyUri);
			info.AddValue ("ExposedPath", m_strExposedPath);
			info.AddValue ("SnapshotId", m_strSnapshotId);
			info.AddValue ("SourceVolume", m_strSourceVolume);
		}
	}
}
