/*
 * Exposes host services through LegacySubSystemsWrapper, which forwards each call to a delegate
 * the host stores in a static field. The services refresh the machine and agent managers, vault
 * and remove credentials, encrypt and decrypt credential text, probe a machine, check what kind of
 * machine it is, and set or read an agent's app snapshot save location. Each method throws
 * NotImplementedException when its field is null; the bool and int queries do the same and never
 * fall back to a default. Outputs come back through out parameters or the delegate's return value,
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace dfsInterop.Server
{
	public delegate void RefreshMachineManagerMethod();

	public delegate void RefreshAgentManagerMethod();

	/// <summary>
	/// The password is handed to the handler as plain text; what is stored, and where, is decided
	/// entirely by the handler.
	/// </summary>
	public delegate void VaultCredentialMethod([In] string strUsername, [In] string strPassword);

	public delegate void UnVaultCredentialMethod([In] string strUsername);

	/// <summary>
	/// A single ciphertext is produced from username and password together; DecryptUsername and
	/// DecryptPassword each take a ciphertext string and return one value.
	/// </summary>
	public delegate void EncryptMethod([In] string strUsername, [In] string strPassword, out string strCypherText);

	public delegate void DecryptUsernameMethod([In] string strCypherText, out string strUsername);

	public delegate void DecryptPasswordMethod([In] string strCypherText, out string strPassword);

	/// <summary>
	/// Returns an int status chosen by the handler; NetProbeMachine returns it without interpreting
	/// it.
	/// </summary>
	public delegate int NetProbeMachineMethod([In] string strMachineName);

	public delegate bool IsMachineWin2k3Method([In] string strMachineName);

	public delegate bool IsMachineNetAppFilerMethod([In] string strMachineName);

	public delegate void SetMonitoringAgentAppSnapSaveLocationMethod([In] string strAgentGUID, [In] string strSaveLocation);

	public delegate void GetMonitoringAgentAppSnapSaveLocationMethod([In] string strAgentGUID, out string strSaveLocation);

	public class LegacySubSystemsWrapper
	{
		/// <summary>
		/// Static handler slots shared by every instance; assigning one affects all wrappers at
		/// their next call.
		/// </summary>
		public static RefreshMachineManagerMethod m_RefreshMachineManagerMethod;
		public static RefreshAgentManagerMethod m_RefreshAgentManagerMethod;
		public static VaultCredentialMethod m_VaultCredentialMethod;
		public static UnVaultCredentialMethod m_UnVaultCredentialMethod;
		public static EncryptMethod m_EncryptMethod;
		public static DecryptUsernameMethod m_DecryptUsernameMethod;
		public static DecryptPasswordMethod m_DecryptPasswordMethod;
		public static NetProbeMachineMethod m_NetProbeMachineMethod;
		public static IsMachineWin2k3Method m_IsMachineWin2k3Method;
		public static IsMachineNetAppFilerMethod m_IsMachineNetAppFilerMethod;
		public static SetMonitoringAgentAppSnapSaveLocationMethod m_SetMonitoringAgentAppSnapSaveLocationMethod;
		public static GetMonitoringAgentAppSnapSaveLocationMethod m_GetMonitoringAgentAppSnapSaveLocationMethod;

		/// <summary>
		/// Constructor
		///		1) CRT library initialization, must be performed before any dfsInteropServer managed calls are made.
		/// </summary>
		/// <remarks>
		/// </remarks>
		public LegacySubSystemsWrapper()
		{
			Class.InitCRT();
		}

		public void RefreshMachineManager()
		{
			if (m_RefreshMachineManagerMethod != null)
				m_RefreshMachineManagerMethod();
			else
				throw new NotImplementedException();
		}

		public void RefreshAgentManager()
		{
			if (m_RefreshAgentManagerMethod != null)
				m_RefreshAgentManagerMethod();
			else
				throw new NotImplementedException();
		}

		public void UnVaultCredential(
			[In] string strUsername)
		{
			if (m_UnVaultCredentialMethod != null)
				m_UnVaultCredentialMethod(strUsername);
			else
				throw new NotImplementedException();
		}

		public void VaultCredential(
			[In] string strUsername,
			[In] string strPassword)
		{
			if (m_VaultCredentialMethod != null)
				m_VaultCredentialMethod(strUsername, strPassword);
			else
				throw new NotImplementedException();
		}

		public void Encrypt(
			[In] string strUsername,
			[In] string strPassword,
			out string strCypherText)
		{
			if (m_EncryptMethod != null)
				m_EncryptMethod(strUsername, strPassword, out strCypherText);
			else
				throw new NotImplementedException();
		}

		public void DecryptUsername(
			[In] string strCypherText,
			out string strUsername)
		{
			if (m_DecryptUsernameMethod != null)
				m_DecryptUsernameMethod(strCypherText, out strUsername);
			else
				throw new NotImplementedException();
		}

		public void DecryptPassword(
			[In] string strCypherText,
			out string strPassword)
		{
			if (m_DecryptPasswordMethod != null)
				m_DecryptPasswordMethod(strCypherText, out strPassword);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// To check whether Inter Agent Communication is working proper with the Provided Machine Name
		/// </summary>
		/// <param name="strMachineName"></param>
		/// <remarks>
		/// </remarks>
		public int NetProbeMachine(
			[In] string strMachineName)
		{
			// Throws rather than returning a status when no handler is set, so a missing handler
			// cannot be mistaken for a probe result.
			if (m_NetProbeMachineMethod != null)
				return m_NetProbeMachineMethod(strMachineName);
			throw new NotImplementedException();
		}

		/// <summary>
		/// With no handler this throws instead of answering false, so a false result always comes
		/// from a handler.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsMachineWin2k3(
			[In] string strMachineName)
		{
			if (m_IsMachineWin2k3Method != null)
				return m_IsMachineWin2k3Method(strMachineName);
			throw new NotImplementedException();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsMachineNetAppFiler(
			[In] string strMachineName)
		{
			if (m_IsMachineNetAppFilerMethod != null)
				return m_IsMachineNetAppFilerMethod(strMachineName);
			throw new NotImplementedException();
		}

		/// <summary>
		/// strAgentGUID is a string, not a Guid, and is forwarded without any format check.
		/// </summary>
		public void SetMonitoringAgentAppSnapSaveLocation(
			[In] string strAgentGUID,
			[In] string strSaveLocation)
		{
			if (m_SetMonitoringAgentAppSnapSaveLocationMethod != null)
				m_SetMonitoringAgentAppSnapSaveLocationMethod(strAgentGUID, strSaveLocation);
			else
				throw new NotImplementedException();
		}

		public void GetMonitoringAgentAppSnapSaveLocation(
			[In] string strAgentGUID,
			out string strSaveLocation)
		{
			if (m_GetMonitoringAgentAppSnapSaveLocationMethod != null)
				m_GetMonitoringAgentAppSnapSaveLocationMethod(strAgentGUID, out strSaveLocation);
			else
				throw new NotImplementedException();
		}
	}
}
