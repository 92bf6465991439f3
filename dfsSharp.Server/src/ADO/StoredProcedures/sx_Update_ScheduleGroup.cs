/*
 * Sends a schedule group's id, enabled flag and Guid to the sx_Update_ScheduleGroup stored
 * procedure. It returns true only when NStoredProcedure.Execute returns 0 without throwing. Any
 * exception inside the try block is logged with the procedure name and turned into false. The
 * private constructor leaves the static Execute as the only entry point.
 */
using System;
using System.Data;
using Stubs.SqlClient;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.StoredProcedures
{
	// --------------------------------------------------
	public sealed class sx_Update_ScheduleGroup
	{
		//variables+constants
		private const 	string ms_strProcedureName = "sx_Update_ScheduleGroup";

		//constructors
		private sx_Update_ScheduleGroup()
		{
		}
		//public methods
		public static bool Execute( int iScheduleGroupId, bool bEnabled, Guid UID )
		{
			int                   iErrorValue;
			SqlParameterArray     aParams = new SqlParameterArray();
		
			try
			{   
				SqlParameter  paramIn;

				//build an array of parmeters for the store procedure. this is not required 
				//but makes it easier to call the sp with the correct parameters.
				//Parameter is added.
				paramIn = new SqlParameter();
				// schedgrp_id is the same parameter name sx_Update_Schedule uses for a schedule's
				// group, and the same column name Link_ReportScheduleGroup_ScheduleGroup maps.
				paramIn.ParameterName   = "schedgrp_id";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iScheduleGroupId;
				aParams.Add( paramIn );   
			
				paramIn = new SqlParameter();
				paramIn.ParameterName   = "schedgrp_enabled";
				paramIn.DbType			= DbType.Boolean;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= bEnabled;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "schedgrp_uid";
				// The Guid is passed as is, with no check on its value in this method.
				paramIn.DbType			= DbType.Guid;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= UID;
				aParams.Add( paramIn );   

				SqlParameterArray paramRet;

				iErrorValue = NStoredProcedure.Execute(  NDb.GetConnectionString(), 
														 ms_strProcedureName, 
														 aParams, 
														 out paramRet );

				// Nonzero return codes are not logged, unlike exceptions.
				if( iErrorValue != 0 )
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Logging.LogException( e, String.Format( "Error executing stored procedure {0} ", ms_strProcedureName ));
				return false;
			}

			return true;
		}


	}
	// --------------------------------------------------
}
