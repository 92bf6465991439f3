/*
 * Forwards snapshot and export requests from AgentSnapshotingWrapper to delegates that the hosting
 * code stores in its static fields. These cover listing volumes and snapshots; creating,
 * destroying and exposing snapshots; marking and querying whether a snapshot is in use; reading
 * its details; and creating or deleting NFS exports. Failures come back as int status codes: each
 * method returns whatever its handler returns, or E_NOTIMPL when the field is null. On that path
 * each out parameter is set to null, or to false for bIsInUse, so callers must test the code
 * before using any output.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using static RemotingTypes.Enums;

namespace dfsInterop.Server
{
	/// <summary>
	/// The ids come back in an untyped ArrayList; nothing in this signature fixes the element type,
	/// which is up to the handler.
	/// </summary>
	public delegate int GetSnapshotListMethod
	(
		[In] string strMachineName,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strVolume,
		out ArrayList arrSnapshotIds
	);

	public delegate int GetVolumeListMethod
	(
		[In] string strMachineName,
		out ArrayList arrVolumes
	);

	public delegate int CreateSnapshotMethod
	(
		[In] string strAgentMachine,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSourceVolume,
		out string strSnapshotId
	);

	/// <summary>
	/// bForce reaches the handler as given; DestroySnapshot marshals it as a one-byte boolean for
	/// interop callers.
	/// </summary>
	public delegate int DestroySnapshotMethod
	(
		[In] string strMachineName,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strVolume,
		[In] string strSnapshotId,
		[In] bool bForce
	);

	public delegate int ExposeSnapshotAsVolumeMethod
	(
		[In] string strMachineName,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSourceVolume,
		[In] string strSnapshotId,
		out string strExposedVolume
	);

	public delegate int ExposeSnapshotAsShareMethod
	(
		[In] string strMachineName,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSnapshotId,
		out string strExposedUNCPath
	);

	/// <summary>
	/// MarkSnapshotInUse and MarkSnapshotNotInUse share one signature: machine, provider and
	/// snapshot id in, with only a status code returned.
	/// </summary>
	public delegate int MarkSnapshotInUseMethod
	(
		[In] string strAgentMachine,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSnapshotId
	);

	public delegate int MarkSnapshotNotInUseMethod
	(
		[In] string strAgentMachine,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSnapshotId
	);

	public delegate int IsSnapshotInUseMethod
	(
		[In] string strAgentMachine,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSnapshotId,
		out bool bIsInUse
	);

	public delegate int GetSnapshotInformationMethod
	(
		[In] string strAgentMachine,
		[In] SnapshotProvider eSnapshotProvider,
		[In] string strSnapshotId,
		out SnapshotInformationHelper oSnapshotInfo
	);

	/// <summary>
	/// Takes a password and a PPK file path along with a ShellType and a PlatformType;
	/// CreateNFSExport forwards all ten values in order and adds no validation.
	/// </summary>
	public delegate int CreateNFSExportMethod
	(
		[In] string strMachine,
		[In] string strExportName,
		[In] string strSourcePath,
		[In] string strExposedPath,
		[In] string strDescription,
		[In] PlatformType ePlatformType,
		[In] ShellType eShellType,
		[In] string strUsername,
		[In] string strPassword,
		[In] string strPPKFile
	);

	public delegate int DeleteNFSExportMethod
	(
		[In] string strMachine,
		[In] string strExportName,
		[In] PlatformType ePlatformType,
		[In] ShellType eShellType,
		[In] string strUsername,
		[In] string strPassword,
		[In] string strPPKFile
	);

	/// <summary>
	/// Result record that a GetSnapshotInformationMethod handler returns through its out parameter;
	/// m_iFlags is a plain int carrying the E_SNAPSHOT_* values described beside it.
	/// </summary>
	public class SnapshotInformationHelper
	{
		// Unique identifier of the snapshot
		public string m_strID;

		// Set Unique identifier of the snapshot
		public string m_strSetID;

		// Originating machine (the machine for which snapshot is taken)
		public string m_strOriginatingMachine;

		// Service/Probng machine (the machine where snapshot is taken or probed)
		public string m_strServiceMachine;

		// Exposed Name. For FS snapshot it will be Exposed volume.For share snapshot it will be Share name
		public string m_strExposedName;

		// Exposed Path. For FS snapshot it will be Mount path.For share snapshot it will be UNC path
		public string m_strExposedPath;

		// Source Volume/Share for which snapshot is taken
		public string m_strSourceVolume;
		// Snapshot creation UTC Time
		public DateTime m_dtUTCCreationTime;

		// - E_SNAPSHOT_PERSISTENT - snapshot is stored persistantly (one to be exposed).
		// - E_SNAPSHOT_NO_WRITERS - no VSS writers are allowed to write to the snapshot volume.
		// - E_SNAPSHOT_TRANSPORTABLE - snapshot available for export via TSPI (T/S) method.
		// - E_SNAPSHOT_HARDWARE_ASSISTED - hardware assisted (do not treat as software snap).
		// - E_SNAPSHOT_IMPORTED - snapshot imported from another machine
		// - E_SNAPSHOT_EXPOSED_LOCALLY - snapshot is exposed locally like a LUN
		// - E_SNAPSHOT_EXPOSED_REMOTELY - snapshot is exposed by another app (i.e 
		//		adding windows backup to S/W snapshot set)
		public int m_iFlags;

		//Snapshot
		public SnapshotState m_eState;
	}

	/// <summary>
	/// Handler slots are static, so every instance of this wrapper shares the same handlers.
	/// </summary>
	public class AgentSnapshotingWrapper
	{
		/// <summary>
		/// The standard COM HRESULT for a method that is not implemented. unchecked is needed
		/// because the hex literal exceeds int.MaxValue; the cast yields a negative value, which
		/// HRESULT conventions treat as failure.
		/// </summary>
		private const int E_NOTIMPL = unchecked((int)0x80004001);

		public static GetSnapshotListMethod m_GetSnapshotListMethod;
		public static GetVolumeListMethod m_GetVolumeListMethod;
		public static CreateSnapshotMethod m_CreateSnapshotMethod;
		public static DestroySnapshotMethod m_DestroySnapshotMethod;
		public static ExposeSnapshotAsVolumeMethod m_ExposeSnapshotAsVolumeMethod;
		public static ExposeSnapshotAsShareMethod m_ExposeSnapshotAsShareMethod;
		public static MarkSnapshotInUseMethod m_MarkSnapshotInUseMethod;
		public static MarkSnapshotNotInUseMethod m_MarkSnapshotNotInUseMethod;
		public static IsSnapshotInUseMethod m_IsSnapshotInUseMethod;
		public static GetSnapshotInformationMethod m_GetSnapshotInformationMethod;
		public static CreateNFSExportMethod m_CreateNFSExportMethod;
		public static DeleteNFSExportMethod m_DeleteNFSExportMethod;

		/// <summary>
		/// Construction runs Class.InitCRT before any snapshot call can be made.
		/// </summary>
		public AgentSnapshotingWrapper()
		{
			Class.InitCRT();
		}

		public int GetSnapshotList(
			[In] string strMachineName,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strVolume,
			out ArrayList arrSnapshotIds
		)
		{
			// The handler's status code is returned as is; the wrapper does not interpret success
			// or failure.
			if (m_GetSnapshotListMethod != null)
				return m_GetSnapshotListMethod(strMachineName, eSnapshotProvider, strVolume, out arrSnapshotIds);
			// C# requires out parameters to be assigned before returning, so the list is set to
			// null; a null list together with E_NOTIMPL marks a missing handler.
			arrSnapshotIds = null;
			return E_NOTIMPL;
		}

		public int GetVolumeList(
			[In] string strMachineName,
			out ArrayList arrVolumes
		)
		{
			if (m_GetVolumeListMethod != null)
				return m_GetVolumeListMethod(strMachineName, out arrVolumes);
			arrVolumes = null;
			return E_NOTIMPL;
		}

		public int CreateSnapshot([In] string strAgentMachine,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSourceVolume,
			out string strSnapshotId)
		{
			if (m_CreateSnapshotMethod != null)
				return m_CreateSnapshotMethod(strAgentMachine, eSnapshotProvider, strSourceVolume, out strSnapshotId);
			strSnapshotId = null;
			return E_NOTIMPL;
		}

		public int DestroySnapshot(
			[In] string strMachineName,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strVolume,
			[In] string strSnapshotId,
			[In, MarshalAs(UnmanagedType.U1)] bool bForce
		)
		{
			if (m_DestroySnapshotMethod != null)
				return m_DestroySnapshotMethod(strMachineName, eSnapshotProvider, strVolume, strSnapshotId, bForce);
			// There is no output to clear here, so only the status code is returned.
			return E_NOTIMPL;
		}

		public int ExposeSnapshotAsVolume(
			[In] string strMachineName,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSourceVolume,
			[In] string strSnapshotId,
			out string strExposedVolume
		)
		{
			if (m_ExposeSnapshotAsVolumeMethod != null)
				return m_ExposeSnapshotAsVolumeMethod(strMachineName, eSnapshotProvider, strSourceVolume, strSnapshotId, out strExposedVolume);
			strExposedVolume = null;
			return E_NOTIMPL;
		}

		public int ExposeSnapshotAsShare(
			[In] string strMachineName,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSnapshotId,
			out string strExposedUNCPath
		)
		{
			if (m_ExposeSnapshotAsShareMethod != null)
				return m_ExposeSnapshotAsShareMethod(strMachineName, eSnapshotProvider, strSnapshotId, out strExposedUNCPath);
			strExposedUNCPath = null;
			return E_NOTIMPL;
		}

		public int MarkSnapshotInUse([In] string strAgentMachine,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSnapshotId
		)
		{
			if (m_MarkSnapshotInUseMethod != null)
				return m_MarkSnapshotInUseMethod(strAgentMachine, eSnapshotProvider, strSnapshotId);
			return E_NOTIMPL;
		}

		public int MarkSnapshotNotInUse([In] string strAgentMachine,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSnapshotId
		)
		{
			if (m_MarkSnapshotNotInUseMethod != null)
				return m_MarkSnapshotNotInUseMethod(strAgentMachine, eSnapshotProvider, strSnapshotId);
			return E_NOTIMPL;
		}

		public int IsSnapshotInUse([In] string strAgentMachine,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSnapshotId,
			out bool bIsInUse
		)
		{
			if (m_IsSnapshotInUseMethod != null)
				return m_IsSnapshotInUseMethod(strAgentMachine, eSnapshotProvider, strSnapshotId, out bIsInUse);
			// false here is a default, not an answer; it means nothing about the snapshot unless
			// the return code shows the handler ran.
			bIsInUse = false;
			return E_NOTIMPL;
		}

		public int GetSnapshotInformation([In] string strAgentMachine,
			[In] SnapshotProvider eSnapshotProvider,
			[In] string strSnapshotId,
			out SnapshotInformationHelper oSnapshotInfo
		)
		{
			if (m_GetSnapshotInformationMethod != null)
				return m_GetSnapshotInformationMethod(strAgentMachine, eSnapshotProvider, strSnapshotId, out oSnapshotInfo);
			// oSnapshotInfo is null on this path, so a caller that skips the status check would
			// dereference null.
			oSnapshotInfo = null;
			return E_NOTIMPL;
		}

		public int CreateNFSExport
		(
			[In] string strMachine,
			[In] string strExportName,
			[In] string strSourcePath,
			[In] string strExposedPath,
			[In] string strDescription,
			[In] PlatformType ePlatformType,
			[In] ShellType eShellType,
			[In] string strUsername,
			[In] string strPassword,
			[In] string strPPKFile
		)
		{
			if (m_CreateNFSExportMethod != null)
				return m_CreateNFSExportMethod(strMachine, strExportName, strSourcePath, strExposedPath, strDescription,
					ePlatformType, eShellType, strUsername, strPassword, strPPKFile);
			return E_NOTIMPL;
		}

		public int DeleteNFSExport
		(
			[In] string strMachine,
			[In] string strExportName,
			[In] PlatformType ePlatformType,
			[In] ShellType eShellType,
			[In] string strUsername,
			[In] string strPassword,
			[In] string strPPKFile
		)
		{
			if (m_DeleteNFSExportMethod != null)
				return m_DeleteNFSExportMethod(strMachine, strExportName, ePlatformType, eShellType, strUsername, strPassword, strPPKFile);
			return E_NOTIMPL;
		}
	}
}
