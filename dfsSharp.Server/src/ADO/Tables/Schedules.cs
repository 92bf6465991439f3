/*
 * Maps a row of Schedules to public fields, with each column name also exposed as a constant.
 * schedgrp_id ties each schedule to its ScheduleGroups row, and sched_index is a separate integer
 * on each row. The frequency, modifier, duration and repeat values are plain integers here; this
 * class gives them no meaning of its own.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// The schedules of the schedule groups.
	/// </summary>
	public class Schedules : NBaseTable
	{
		//variables
		public const string ms_fld_schedule_id = "schedule_id";
		[ColumnAttributes (ms_fld_schedule_id)]
		public int schedule_id;
		/// <summary>
		/// This is the same literal as ScheduleGroups.ms_fld_schedgrp_id, declared separately, so a
		/// rename must change both.
		/// </summary>
		public const string ms_fld_schedgrp_id = "schedgrp_id";
		[ColumnAttributes (ms_fld_schedgrp_id)]
		public int schedgrp_id;
		public const string ms_fld_sched_index = "sched_index";
		[ColumnAttributes (ms_fld_sched_index)]
		public int sched_index;
		public const string ms_fld_sched_frequency = "sched_frequency";
		[ColumnAttributes (ms_fld_sched_frequency)]
		public int sched_frequency;
		public const string ms_fld_sched_modifier = "sched_modifier";
		[ColumnAttributes (ms_fld_sched_modifier)]
		public int sched_modifier;
		public const string ms_fld_sched_startdatetime = "sched_startdatetime";
		/// <summary>
		/// Both the start and the end are full DateTime values. Being value types, they can't hold
		/// null; unassigned, they hold DateTime.MinValue.
		/// </summary>
		[ColumnAttributes (ms_fld_sched_startdatetime)]
		public DateTime sched_startdatetime;
		public const string ms_fld_sched_enddate = "sched_enddate";
		[ColumnAttributes (ms_fld_sched_enddate)]
		public DateTime sched_enddate;
		public const string ms_fld_sched_duration = "sched_duration";
		[ColumnAttributes (ms_fld_sched_duration)]
		public int sched_duration;
		public const string ms_fld_sched_cancel = "sched_cancel";
		/// <summary>
		/// bool is a value type, so a NULL column cannot show up here as null. It must arrive as
		/// true or false.
		/// </summary>
		[ColumnAttributes (ms_fld_sched_cancel)]
		public bool sched_cancel;
		public const string ms_fld_sched_repeat = "sched_repeat";
		[ColumnAttributes (ms_fld_sched_repeat)]
		public bool sched_repeat;
		public const string ms_fld_sched_repeatfrequency = "sched_repeatfrequency";
		[ColumnAttributes (ms_fld_sched_repeatfrequency)]
		public int sched_repeatfrequency;
		public const string ms_fld_sched_repeatmodifier = "sched_repeatmodifier";
		[ColumnAttributes (ms_fld_sched_repeatmodifier)]
		public int sched_repeatmodifier;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "Schedules");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public Schedules() : base()
		{
			// This is assigned in both constructors, so either one binds the same table name.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public Schedules(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
