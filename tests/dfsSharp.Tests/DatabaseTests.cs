/*
 * Runs the stored procedures and table classes against a live database and checks the rows they
 * leave. Each test makes names or keys from a fresh Guid, so runs against the same database do not
 * collide. The machine test cleans up through its own delete procedure. The other tests remove
 * their rows in finally blocks, so a failed assertion leaves nothing behind.
 */
using System;
using System.Data;
using dfsSharp.Server.ADO.StoredProcedures;
using dfsSharp.Server.ADO.Tables;
using renvaTix.Server.DataCollector;
using Stubs.SqlClient;
using talsaTro.ADO;
using Xunit;
using static RemotingTypes.Enums;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The ADO layer of talsaTro and dfsSharp.Server against the schema db/sx.sql (db/setup.sh makes it); the
	/// connection string is the ConnectionString setting of App.config.
	/// </summary>
	public class DatabaseTests
	{
		/// <summary>
		/// One fixed timestamp is passed to every insert and update, so the stored values are the
		/// same on every run.
		/// </summary>
		static readonly DateTime ms_dtModified = new DateTime(2020, 1, 2, 3, 4, 5);

		static string NewMachineName()
		{
			// The "N" format gives 32 hex digits without hyphens, so the name is "machine-" plus
			// 32 characters.
			return "machine-" + Guid.NewGuid().ToString("N");
		}

		static bool InsertMachine(string strName, out int iMachineId)
		{
			// Returns the procedure's success and hands back the new row's id. The four ulong
			// values lie above uint's maximum of 4294967295, while the update further down passes
			// small ones.
			return sx_Insert_Machines.Execute(strName, "info", 3, "filer", true, false, true, ms_dtModified, "key.ppk",
				ShellType.RSH, 100, 200, "public", "secret", 1, 8000000000UL, 2, 7000000000UL, 3, 6000000000UL, 4, 5000000000UL,
				false, PlatformType.PlatformIdLinux, out iMachineId);
		}

		/// <summary>
		/// The caller owns the returned object and must dispose it, as the using blocks do.
		/// </summary>
		static Machines ReadMachine(string strName)
		{
			Machines machines = new Machines();
			// Top = 1 asks for at most one row.
			machines.Top = 1;
			// Gives e.g. machine_name = N'machine-…'; the N prefix makes SQL Server read the
			// literal as Unicode.
			machines.Criteria = string.Format("{0} = N'{1}'", "machine_name", strName);
			machines.Query();
			return machines;
		}

		[Fact]
		public void MachineProceduresInsertUpdateAndDeleteOneRow()
		{
			string strName = NewMachineName();
			int iMachineId;
			Assert.True(InsertMachine(strName, out iMachineId));
			Assert.True(iMachineId > 0);

			// The row is found by id; the extended info changes from "info" to "updated" and the
			// shell type from RSH to SSL, and both are checked below.
			Assert.True(sx_Update_Machines.Execute(iMachineId, strName, "updated", 3, "filer", true, false, true, ms_dtModified,
				"key.ppk", ShellType.SSL, 100, 200, "public", "secret", 1, 8, 2, 7, 3, 6, 4, 5, true, PlatformType.PlatformIdWin));
			using (Machines machines = ReadMachine(strName))
			{
				Assert.Equal("updated", machines.ExtendedInfo);
				Assert.Equal((int)ShellType.SSL, machines.ShellType);
			}

			Assert.True(sx_Delete_Machines.Execute(strName));
			using (Machines machines = ReadMachine(strName))
			{
				// After the delete, the name matches no row, so the count is 0.
				Assert.Equal(0, machines.RecordCount);
			}
		}

		[Fact]
		public void FailingProcedureGivesNonZeroResultAndExecuteWithThrowThrows()
		{
			string strName = NewMachineName();
			// The name was never inserted, so the delete procedure fails and Execute returns
			// false.
			Assert.False(sx_Delete_Machines.Execute(strName));

			SqlParameterArray arrParameters = new SqlParameterArray();
			SqlParameter parameter = new SqlParameter();
			parameter.ParameterName = "machine_name";
			parameter.DbType = DbType.String;
			parameter.Value = strName;
			arrParameters.Add(parameter);
			SqlParameterArray arrOutput;
			// The same call made by hand: ExecuteWithThrow throws, and the exception's ReturnValue
			// carries the procedure's return, here 1.
			NStoredProcedureException e = Assert.Throws<NStoredProcedureException>(() =>
				NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), "sx_Delete_Machines", arrParameters, out arrOutput));
			Assert.Equal(1, e.ReturnValue);
		}

		[Fact]
		public void NonQueryDeleteOfAScheduleGroupsSchedulesAffectsOnlyThose()
		{
			Guid uid = Guid.NewGuid();
			int iGroupId, iOtherGroupId, iScheduleId;
			Assert.True(sx_Insert_ScheduleGroup.Execute(true, uid, out iGroupId));
			Assert.True(sx_Insert_ScheduleGroup.Execute(true, Guid.NewGuid(), out iOtherGroupId));
			// Two schedules go to the first group and one to the other; iScheduleId is overwritten
			// and not used.
			Assert.True(sx_Insert_Schedule.Execute(iGroupId, 0, 1, 1, ms_dtModified, ms_dtModified, 60, false, false, 0, 0, out iScheduleId));
			Assert.True(sx_Insert_Schedule.Execute(iGroupId, 1, 1, 1, ms_dtModified, ms_dtModified, 60, false, false, 0, 0, out iScheduleId));
			Assert.True(sx_Insert_Schedule.Execute(iOtherGroupId, 0, 1, 1, ms_dtModified, ms_dtModified, 60, false, false, 0, 0, out iScheduleId));
			try
			{
				// The statement sx_Update_ReportScheduleGroup runs before it inserts a group's schedules again.
				Assert.Equal(2, NNonQuery.Execute(string.Format("DELETE FROM {0} WHERE {1}={2}", Schedules.TableName, "schedgrp_id", iGroupId)));

				using (Schedules schedules = new Schedules())
				{
					// Both groups are queried, so a delete that reached the other group would show
					// as a missing row.
					schedules.Criteria = string.Format("{0} IN ({1}, {2})", "schedgrp_id", iGroupId, iOtherGroupId);
					schedules.Query();
					Assert.Equal(1, schedules.RecordCount);
					Assert.Equal(iOtherGroupId, schedules.schedgrp_id);
				}
				using (ScheduleGroups groups = new ScheduleGroups())
				{
					groups.Criteria = string.Format("{0}={1}", "schedgrp_id", iGroupId);
					groups.Query();
					// The group row itself outlives the delete of its schedules.
					Assert.Equal(uid, groups.schedgrp_uid);
				}
			}
			finally
			{
				sx_Delete_ScheduleGroup.Execute(iGroupId);
				sx_Delete_ScheduleGroup.Execute(iOtherGroupId);
			}
		}

		[Fact]
		public void WritableTableAddsRowsAlsoWhileItsRowsAreRead()
		{
			string strPrefix = "root-" + Guid.NewGuid().ToString("N");
			// The LIKE pattern matches every row named with this prefix, that is "-a", "-b" and
			// "-c".
			string strCriteria = string.Format("{0} LIKE '{1}%'", NamespaceRootsTable.ms_fld_namespaceroots_name, strPrefix);
			try
			{
				using (NamespaceRootsTable roots = new NamespaceRootsTable())
				{
					roots.Criteria = strCriteria;
					roots.Query();
					foreach (string strName in new string[] { "-a", "-b" })
					{
						roots.AddNewRecord();
						roots.Name = strPrefix + strName;
					}
					// One Update writes both added rows.
					roots.Update();
				}
				// a row added after the first one read, and the reading goes on to the second
				using (NamespaceRootsTable roots = new NamespaceRootsTable())
				{
					roots.Criteria = strCriteria;
					roots.Query();
					roots.AddNewRecord();
					roots.Name = strPrefix + "-c";
					Assert.True(roots.MoveNext());
					// The row added after Query is not visited: the two rows read move once, then
					// stop.
					Assert.False(roots.MoveNext());
					roots.Update();
				}
				using (NamespaceRootsTable roots = new NamespaceRootsTable())
				{
					roots.Criteria = strCriteria;
					roots.Query();
					// Two rows from the first block plus the one added while reading.
					Assert.Equal(3, roots.RecordCount);
				}
			}
			finally
			{
				// Deletes by the same criteria, so every row the test added goes, even after a
				// failed assertion.
				NNonQuery.Execute(string.Format("DELETE FROM {0} WHERE {1}", NamespaceRootsTable.TableName, strCriteria));
			}
		}
	}
}
