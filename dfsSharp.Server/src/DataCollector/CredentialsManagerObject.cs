/*
 * Manages vaulted credentials as a database list of names paired with a legacy vault that receives
 * the passwords. VaultCredentials and RemoveCredentials keep the two in step: they add or delete
 * the name row as needed, then pass the change to LegacySubSystemsWrapper, holding a lock on the
 * instance so only one of them runs at a time per object. GetVaultedCredentials reads the names
 * back from the table, and GetPasswordForUser asks AgentManagementWrapper for a stored password.
 */
using System;

using renvaTix;
using renvaTix.Server.DataCollector;

using talsaTro.ErrorHandling;
using talsaTro;
using static talsaTro.Logging;

using dfsInterop.Server;

using Uri = renvaTix.Server.DataCollector.Uri;


namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// Summary description for CredentialsManagerObject.
	/// </summary>
	public class CredentialsManagerObject : renvaTix.Server.DataCollector.BaseObject, RemotingTypes.ICredentialsManagerObject, RemotingTypes.ICredentialsManagerObjectContainer
	{
		public static string		ms_ObjectName			= "Credentials Manager";
		
		public CredentialsManagerObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
			
		}


		/// <summary>
		/// The password comes from the wrapper alone; this method does not touch the database.
		/// </summary>
		public void GetPasswordForUser( string strUsername, out string strPassword )
		{
			AgentManagementWrapper oAgentManagement = new AgentManagementWrapper();
			oAgentManagement.GetLecacyVaultedCredentials( strUsername, out strPassword );
		}


		/// <summary>
		/// Returns null both when the table is empty and when the query fails, the failure being
		/// only logged, so callers cannot tell the two apart.
		/// </summary>
		public string[] GetVaultedCredentials()
		{
			string strMethod = "dfsSharp.Server.DataCollector.CredentialsManagerObject.GetVaultedUsers";
			try
			{
				using (dfsSharp.Server.ADO.Tables.VaultedCredentials dbObj = new dfsSharp.Server.ADO.Tables.VaultedCredentials())
				{
					dbObj.Query();

					int nCount = dbObj.RecordCount;
					if (nCount == 0)
						return null;

					// The array is sized from RecordCount; the loop also stops at end of data, so
					// if fewer rows are read than counted, the remaining slots stay null.
					string[] arrRetVal = new string[nCount];
					for (int i = 0; (dbObj.IsEoF() == false) && (i < nCount); i++)
					{
						arrRetVal[i] = dbObj.Name;
						dbObj.MoveNext();
					}
					return arrRetVal;
				}
			}
			catch ( Exception e )
			{
				string strMsg = String.Format( "{0}: Error '{1}' retrieving Vaulted users: {2}", strMethod, e.Message, Id );
				Logging.LogPrintf( LogType.FILE, LogSeverity.ERROR, strMsg );
			}

			return null;

		}

        public void RemoveCredentials(string strUsername)
        {
            string strMethod = "dfsSharp.Server.DataCollector.CredentialsManagerObject.RemoveCredential";

            // A null or empty name is rejected before any database or vault work.
            if (strUsername == null || strUsername.Length == 0)
            {
                throw new NullReferenceException("Username ");
            }

            // Need to synchronize resetting these attribute in the database
            lock (this)
            {
                try
                {
                    using (dfsSharp.Server.ADO.Tables.VaultedCredentials dbObj = new dfsSharp.Server.ADO.Tables.VaultedCredentials())
                    {
                        dbObj.Criteria = String.Format("{0}=N'{1}'", "vaulted_name", strUsername.Replace("'", "''"));
                        dbObj.Query();

                        // The delete runs only when a row exists, but the legacy unvault below
                        // runs either way.
                        if (dbObj.RecordCount != 0)
                        {
                            dfsSharp.Server.ADO.StoredProcedures.sx_Delete_VaultedCredentials.Execute(strUsername);
                        }
                    }
                    LegacySubSystemsWrapper oLegacyWrapper = new LegacySubSystemsWrapper();
                    oLegacyWrapper.UnVaultCredential(strUsername);
                }
                catch (AllatorApplicationException)
                {
                    // Exceptions already of this type pass through unchanged; anything else is
                    // logged and wrapped in one below.
                    throw;
                }
                catch (Exception e)
                {
                    string strMsg = String.Format("{0}: Error '{1}' retrieving Vaulted users: {2}", strMethod, e.Message, Id);
                    Logging.LogPrintf(LogType.FILE, LogSeverity.ERROR, strMsg);
                    throw new AllatorApplicationException(e);
                }
            }
        }

        public void VaultCredentials(string strUsername, string strPassword)
        {
            string strMethod = "dfsSharp.Server.DataCollector.CredentialsManagerObject.VaultCredential";

            if (strUsername == null || strUsername.Length == 0)
            {
                throw new NullReferenceException("Username ");
            }
            // A null password is vaulted as an empty string.
            if (strPassword == null)
            {
                strPassword = "";
            }

            // Need to synchronize resetting these attribute in the database
            lock (this)
            {
                try
                {
                    using (dfsSharp.Server.ADO.Tables.VaultedCredentials dbObj = new dfsSharp.Server.ADO.Tables.VaultedCredentials())
                    {
                        dbObj.Criteria = String.Format("{0}=N'{1}'", "vaulted_name", strUsername.Replace("'", "''"));
                        dbObj.Query();

                        // Only the name is inserted, and only if absent; the password goes solely
                        // to the legacy vault, so vaulting an existing name again just passes the
                        // new password on.
                        if (dbObj.RecordCount == 0)
                        {
                            dfsSharp.Server.ADO.StoredProcedures.sx_Insert_VaultedCredentials.Execute(strUsername);
                        }
                    }
                    LegacySubSystemsWrapper oLegacyWrapper = new LegacySubSystemsWrapper();
                    oLegacyWrapper.VaultCredential(strUsername, strPassword);
                }
                catch( AllatorApplicationException )
                {
                    throw;
                }
                catch (Exception e)
                {
                    string strMsg = String.Format("{0}: Error '{1}' retrieving Vaulted users: {2}", strMethod, e.Message, Id);
                    Logging.LogPrintf(LogType.FILE, LogSeverity.ERROR, strMsg);
                    throw new AllatorApplicationException(e);
                }
            }
		}

	}
}
