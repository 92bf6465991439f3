/*
 * Maps a row of ScheduleGroups to public fields. sx_Insert_ScheduleGroup sends schedgrp_enabled
 * and schedgrp_uid under these same names and gets schedgrp_id back.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// Schedule groups; the schedules of a group are the Schedules rows with its schedgrp_id.
	/// </summary>
	public class ScheduleGroups : NBaseTable
	{
		//variables
		public const string ms_fld_schedgrp_id = "schedgrp_id";
		[ColumnAttributes (ms_fld_schedgrp_id)]
		public int schedgrp_id;
		public const string ms_fld_schedgrp_enabled = "schedgrp_enabled";
		[ColumnAttributes (ms_fld_schedgrp_enabled)]
		public bool schedgrp_enabled;
		public const string ms_fld_schedgrp_uid = "schedgrp_uid";
		[ColumnAttributes (ms_fld_schedgrp_uid)]
		public Guid schedgrp_uid;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "ScheduleGroups");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public ScheduleGroups() : base()
		{
			// This is assigned after the base constructor in both constructors, so either one
			// binds the same table.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public ScheduleGroups(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
