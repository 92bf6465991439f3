/*
 * Sends one schedule's values to the sx_Update_Schedule stored procedure and reports success as a
 * bool. Execute packs its twelve arguments into input parameters in signature order. It hands
 * them, with the connection string from NDb, to NStoredProcedure.Execute and maps a zero result to
 * true. A nonzero result, or any exception inside the try block, yields false; exceptions are
 * logged first. The class holds no state, and its private constructor blocks instantiation, so
 * callers use the static method.
 */
using System;
using System.Data;
using Stubs.SqlClient;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.StoredProcedures
{
	// --------------------------------------------------
	public sealed class sx_Update_Schedule
	{
		//variables+constants
		private const 	string ms_strProcedureName = "sx_Update_Schedule";

		//constructors
		private sx_Update_Schedule()
		{
		}
		//public methods
		public static bool Execute( int iScheduleId, int iScheduleGroupId, int iIndex, int iFrequency, int iModifier,
									DateTime dtStartTime, DateTime dtEndTime, int	iDuration, bool bCancel, bool bRepeat, 
									int iRepeatFrequency, int iRepeatModifier )
		{
			// Receives NStoredProcedure.Execute's return code; only 0 counts as success, so a
			// return of 1 or -1 makes Execute return false.
			int                   iErrorValue;
			SqlParameterArray     aParams = new SqlParameterArray();
		
			try
			{   
				SqlParameter  paramIn;

				//build an array of parmeters for the store procedure. this is not required 
				//but makes it easier to call the sp with the correct parameters.
				//Parameter is added.
				paramIn = new SqlParameter();
				// Each ParameterName is the name the procedure receives the value under, so
				// renaming one here alone breaks the call; schedgrp_id is the same name
				// sx_Update_ScheduleGroup sends.
				paramIn.ParameterName   = "schedule_id";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iScheduleId;
				aParams.Add( paramIn );   
			
				paramIn = new SqlParameter();
				paramIn.ParameterName   = "schedgrp_id";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iScheduleGroupId;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_index";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iIndex;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_frequency";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iFrequency;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_modifier";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iModifier;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_startdatetime";
				paramIn.DbType			= DbType.DateTime;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= dtStartTime;
				aParams.Add( paramIn );   
			
				paramIn = new SqlParameter();
				// The end is sent as sched_enddate while the start is sched_startdatetime; both
				// carry the caller's full DateTime unchanged.
				paramIn.ParameterName   = "sched_enddate";
				paramIn.DbType			= DbType.DateTime;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= dtEndTime;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_duration";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iDuration;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_cancel";
				paramIn.DbType			= DbType.Boolean;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= bCancel;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_repeat";
				paramIn.DbType			= DbType.Boolean;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= bRepeat;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_repeatfrequency";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iRepeatFrequency;
				aParams.Add( paramIn );   

				paramIn = new SqlParameter();
				paramIn.ParameterName   = "sched_repeatmodifier";
				paramIn.DbType			= DbType.Int32;
				paramIn.Direction		= ParameterDirection.Input;
				paramIn.Value			= iRepeatModifier;
				aParams.Add( paramIn );   


				SqlParameterArray paramRet;

				// The connection string is fetched from NDb on each call; nothing is cached in
				// this class.
				iErrorValue = NStoredProcedure.Execute(  NDb.GetConnectionString(), 
														 ms_strProcedureName, 
														 aParams, 
														 out paramRet );

				// A nonzero code returns false without logging, so only exceptions leave a log
				// entry.
				if( iErrorValue != 0 )
				{
					return false;
				}
			}
			catch (Exception e)
			{
				// The message reads "Error executing stored procedure sx_Update_Schedule " with a
				// trailing space, and the exception is not rethrown.
				Logging.LogException( e, String.Format( "Error executing stored procedure {0} ", ms_strProcedureName ));
				return false;
			}

			// Reached only when the try block finished and the code was 0.
			return true;
		}


	}
	// --------------------------------------------------
}
