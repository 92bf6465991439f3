/*
 * Integration tests for the server's database jobs: each test writes through the server's shared
 * factory or with plain SQL, then reads the result back through a new factory whose cache is
 * empty, so the assertions check what reached the database and not an object held in memory. Walk
 * reaches objects by child names from the root, as a client browses, and Property and Sql read a
 * named property or run one parameterised statement. Rows a test creates are removed in finally
 * blocks or at the end of the test, and most names carry a GUID suffix so that runs do not
 * collide.
 */
using System;
using System.Collections;
using dfsSharp.Server.DataCollector;
using dfsSharp.Server.RemotingServices;
using MySqlConnector;
using RemotingTypes;
using renvaTix.Server.DataCollector;
using Stubs.NativeCore;
using talsaTro.ADO;
using Xunit;
using static RemotingTypes.Enums;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The server's database jobs, each reached from the root of the server's
	/// factory as a client reaches it, and read back through a factory of its own that reads afresh.
	/// </summary>
	public class DatabaseJobsTests
	{
		/// <summary>
		/// Runs once, before the first test of the class, so the native stubs are in place before
		/// any object touches them.
		/// </summary>
		static DatabaseJobsTests()
		{
			NativeServerCore.Install();
		}

		/// <summary>
		/// Objects made or changed through this singleton stay in its cache, which is why
		/// read-backs go through Fresh instead.
		/// </summary>
		static readonly ObjectFactory ms_Server = SxObjectFactoryServer.FactorySingleton;

		/// <summary>
		/// The "N" format gives 32 hex digits with no hyphens, so the name is also safe inside the
		/// LIKE pattern used for cleanup.
		/// </summary>
		static string Unique(string strPrefix)
		{
			return strPrefix + Guid.NewGuid().ToString("N");
		}

		/// <summary>A factory with an empty cache, as a restarted server has.</summary>
		static ObjectFactory Fresh()
		{
			ObjectFactory factory = new ObjectFactory();
			// Registering the server's assembly lets this factory build the same object types as
			// the server, each loaded from storage on first request.
			factory.RegisterObjectAssembly(typeof(SxObjectFactoryServer).Assembly.FullName);
			return factory;
		}

		/// <summary>The object at the path of child names under the root, or null.</summary>
		static IBaseObject Walk(ObjectFactory factory, params string[] arrNames)
		{
			// With no names given, the root itself is returned.
			IBaseObject current = factory.GetObject(new Uri(typeof(SxRootObject), "Top"));
			foreach (string strName in arrNames)
			{
				IBaseObject next = null;
				foreach (IBaseObject child in current.GetChildren(null))
				{
					// The loop does not stop at a match, so if two children share a name the last
					// one listed is taken.
					if (child.Name == strName)
					{
						next = child;
					}
				}
				// A missing step ends the walk with null, which tests use to assert that something
				// was deleted.
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		static object Property(IBaseObject obj, string strName)
		{
			foreach (BaseProperty property in obj.GetProperties(null))
			{
				if (property.PropertyName == strName)
				{
					return property.Value;
				}
			}
			// An absent property fails the test here instead of reading as null.
			throw new ArgumentException(strName);
		}

		/// <summary>Runs a statement with its values as parameters @p0, @p1...; gives the id it inserted.</summary>
		internal static long Sql(string strText, params object[] arrValues)
		{
			// Each call opens and closes its own connection, so statements never share a
			// transaction with the server's own writes.
			using (MySqlConnection connection = new MySqlConnection(NDb.GetConnectionString()))
			{
				connection.Open();
				using (MySqlCommand command = new MySqlCommand(strText, connection))
				{
					for (int i = 0; i < arrValues.Length; i++)
					{
						// The index is the parameter's number: the second value binds to @p1.
						command.Parameters.AddWithValue("@p" + i, arrValues[i]);
					}
					command.ExecuteNonQuery();
					// Callers use this result only after an INSERT, to get the new row's id.
					return command.LastInsertedId;
				}
			}
		}

		[Fact]
		public void ReferencedResourcesListNestedUserFoldersAndTheirMachines()
		{
			string strTop = Unique("folder-");
			// Two nested folders with a machine linked to the inner one, so the walk below must
			// descend two levels of user folders.
			long lTop = Sql("INSERT INTO PhysicalViewFolders (pvfolder_name) VALUES (@p0)", strTop);
			long lSub = Sql("INSERT INTO PhysicalViewFolders (pvfolder_name, pvfolder_parentid) VALUES ('sub', @p0)", lTop);
			long lNode = Sql("INSERT INTO FsNodes (fsnode_name, fsnode_type) VALUES ('fs1', 'machine')");
			Sql("INSERT INTO PhysicalViewFoldersNetMachines (pvfolder_id, machine_fsnodeid) VALUES (@p0, @p1)", lSub, lNode);
			try
			{
				IBaseObject sub = Walk(Fresh(), "Physical Resources", "Referenced Resources", strTop, "sub");
				Assert.NotNull(sub);
				ArrayList machines = sub.GetChildren(null);
				Assert.Single(machines);
				Assert.IsAssignableFrom<IMachineObject>(machines[0]);
			}
			finally
			{
				// Link rows are deleted first, so neither the node nor the folders are still
				// referenced when they go.
				Sql("DELETE FROM PhysicalViewFoldersNetMachines WHERE pvfolder_id = @p0", lSub);
				Sql("DELETE FROM FsNodes WHERE fsnode_id = @p0", lNode);
				Sql("DELETE FROM PhysicalViewFolders WHERE pvfolder_id IN (@p0, @p1)", lTop, lSub);
			}
		}

		[Fact]
		public void MachineConfigurationIsSavedWithEncryptedCredentialsChangedAndPurged()
		{
			// a machine of the network, stored and read under the name that its network name resolves to
			string strMachine = "ws1";
			// The stored record is keyed by the resolved name, which the next line requires to
			// differ from the one asked for.
			string strStored = ((INetworkNamesObject)ms_Server.GetObject(new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName))).ResolveNetworkName(strMachine);
			Assert.NotEqual(strMachine, strStored);
			// The configuration is created and later purged under the name asked for, not the
			// resolved one.
			Uri uri = new Uri(typeof(MachineConfigObject), strMachine);
			IBaseObject config = ms_Server.GetObject(uri);
			config.SetProperties(new BaseProperty[] { new BaseProperty("ShellUser", "root"), new BaseProperty("ShellPassword", "s3cret"),
				new BaseProperty("ShellType", ShellType.SSL), new BaseProperty("WeekdayBusinessHourThrottlingEnabled", false) });
			// A second call that sets only ExtendedInfo; the read-back shows it kept the
			// credentials and throttling flag set by the first.
			config.SetProperties(new BaseProperty[] { new BaseProperty("ExtendedInfo", "changed") });

			// Read back under the resolved name; the password comes back as set, so storage and
			// decryption round-trip.
			IMachineConfigObject stored = (IMachineConfigObject)Walk(Fresh(), "Server", "Infrastructure", "Machines Configuration", strStored);
			Assert.Equal("root", stored.ShellUser);
			Assert.Equal("s3cret", stored.ShellPassword);
			Assert.Equal(ShellType.SSL, stored.ShellType);
			Assert.Equal("changed", stored.ExtendedInfo);
			Assert.False((bool)Property(stored, "WeekdayBusinessHourThrottlingEnabled"));

			IMachinesConfigObject machines = (IMachinesConfigObject)Walk(ms_Server, "Server", "Infrastructure", "Machines Configuration");
			Assert.True(machines.PurgeMachine(uri));
			Assert.Null(Walk(Fresh(), "Server", "Infrastructure", "Machines Configuration", strStored));

			// a machine without a record takes the configured defaults: the shell's password with its user, and the NFS ids
			ObjectFactory factory = Fresh();
			// Defaults are written through the same fresh factory that then builds the unrecorded
			// machine.
			IConfigurationObject defaults = (IConfigurationObject)Walk(factory, "Server", "Configuration");
			try
			{
				defaults.SetValue(ConfigurationObject.DefaultRSHUsername, typeof(string), "rsh-user");
				defaults.SetValue(ConfigurationObject.DefaultRSHPassword, typeof(string), "rsh-password");
				defaults.SetValue(ConfigurationObject.DefaultNFSUserId, typeof(int), 500);
				defaults.SetValue(ConfigurationObject.DefaultNFSGroupId, typeof(int), 501);
				// The unique name has no record, so every value below comes from the four defaults
				// just set.
				IMachineConfigObject unknown = (IMachineConfigObject)factory.GetObject(new Uri(typeof(MachineConfigObject), Unique("machine-")));
				Assert.Equal(new object[] { "rsh-user", "rsh-password", 500, 501 }, new object[] { unknown.ShellUser, unknown.ShellPassword, unknown.NfsUserId, unknown.NfsGroupId });
			}
			finally
			{
				Sql("DELETE FROM Configuration WHERE config_name IN (@p0, @p1, @p2, @p3)", ConfigurationObject.DefaultRSHUsername, ConfigurationObject.DefaultRSHPassword,
					ConfigurationObject.DefaultNFSUserId, ConfigurationObject.DefaultNFSGroupId);
			}
		}

		[Fact]
		public void AgentTypeDefaultsAreSavedPerTypeAndPlatform()
		{
			// Removing the row first makes the first SetProperties below create it rather than
			// update an earlier run's row.
			Sql("DELETE FROM AgentTypes WHERE Type = @p0 AND PlatformType = @p1", (int)AgentType.Replication, (int)PlatformType.PlatformIdEMCCelerra);
			string strInstance = UriHelpers.CreateAgentTypeUriInstanceData(AgentType.Replication, PlatformType.PlatformIdEMCCelerra);
			try
			{
				IBaseObject agentType = ms_Server.GetObject(new Uri(typeof(AgentTypeObject), strInstance));
				agentType.SetProperties(new BaseProperty[] { new BaseProperty("DefaultListenPort", 7001), new BaseProperty("DefaultUser", "svc") });
				// Only the port changes: the read-back expects 7002 and the user "svc" from the
				// first call.
				agentType.SetProperties(new BaseProperty[] { new BaseProperty("DefaultListenPort", 7002) });

				IBaseObject types = Walk(Fresh(), "Server", "Infrastructure", "Agent Types");
				IAgentTypeObject found = null;
				foreach (IAgentTypeObject type in types.GetChildren(null))
				{
					// If no child matches, found stays null and reading its port fails the test.
					if (type.AgentType == AgentType.Replication && type.PlatformType == PlatformType.PlatformIdEMCCelerra)
					{
						found = type;
					}
				}
				Assert.Equal(7002, found.DefaultListenPort);
				Assert.Equal("svc", found.DefaultUser);
			}
			finally
			{
				Sql("DELETE FROM AgentTypes WHERE Type = @p0 AND PlatformType = @p1", (int)AgentType.Replication, (int)PlatformType.PlatformIdEMCCelerra);
			}
		}

		[Fact]
		public void CredentialsAreVaultedListedLookedUpAndRemoved()
		{
			string strUser = Unique("user-");
			CredentialsManagerObject vault = (CredentialsManagerObject)Walk(ms_Server, "Server", "Infrastructure", "Credentials Manager");
			vault.VaultCredentials(strUser, "pw1");
			// Vaulting the same user twice must replace the password, not add a second entry.
			vault.VaultCredentials(strUser, "pw2");

			CredentialsManagerObject stored = (CredentialsManagerObject)Walk(Fresh(), "Server", "Infrastructure", "Credentials Manager");
			// Exactly one listing for the user, with the later password "pw2".
			Assert.Single(Array.FindAll(stored.GetVaultedCredentials(), s => s == strUser));
			string strPassword;
			stored.GetPasswordForUser(strUser, out strPassword);
			Assert.Equal("pw2", strPassword);

			stored.RemoveCredentials(strUser);
			string[] arrUsers = ((ICredentialsManagerObject)Walk(Fresh(), "Server", "Infrastructure", "Credentials Manager")).GetVaultedCredentials();
			// The listing may be null when nothing is vaulted, hence the empty array.
			Assert.DoesNotContain(strUser, arrUsers ?? new string[0]);
			// The server's own cached object also sees the removal: its lookup gives null.
			vault.GetPasswordForUser(strUser, out strPassword);
			Assert.Null(strPassword);
		}

		[Fact]
		public void ConfigurationValuesAreSetAndReadBackTyped()
		{
			string strName = Unique("value-");
			IConfigurationObject config = (IConfigurationObject)Walk(ms_Server, "Server", "Configuration");
			try
			{
				config.SetValue(strName + "-int", typeof(int), 5);
				// The second write replaces the first, so 6 is read back.
				config.SetValue(strName + "-int", typeof(int), 6);
				// 9000000000 exceeds both int and uint, so this checks that a 64-bit value
				// survives storage and comes back as ulong.
				config.SetValue(strName + "-ulong", typeof(ulong), 9000000000UL);
				config.SetValue(strName + "-string", typeof(string), "text");

				IConfigurationObject stored = (IConfigurationObject)Walk(Fresh(), "Server", "Configuration");
				Assert.Equal(6, stored.GetValue(strName + "-int"));
				Assert.Equal(9000000000UL, stored.GetValue(strName + "-ulong"));
				Assert.Equal("text", stored.GetValue(strName + "-string"));
				// without a value of its own, the server's listen port is the server agent type's default
				IAgentTypeObject serverType = (IAgentTypeObject)Fresh().GetObject(new Uri(typeof(AgentTypeObject),
					UriHelpers.CreateAgentTypeUriInstanceData(AgentType.Server, PlatformType.PlatformIdWin)));
				// With no row of its own, the server's listen port falls back to the Windows
				// server agent type's default listen port.
				Assert.Equal(serverType.DefaultListenPort, stored.GetValue(ConfigurationObject.ServerListenPort));
			}
			finally
			{
				// The prefix pattern removes all three rows this test wrote.
				Sql("DELETE FROM Configuration WHERE config_name LIKE @p0", strName + "%");
			}
		}

		[Fact]
		public void ReportsScheduleGroupsScopeGroupsFoldersAndDefinitionsAreCreatedChangedAndDeleted()
		{
			IReportsObject reports = (IReportsObject)Walk(ms_Server, "Reports");
			bool bExisted;
			ScheduleGroupObject schedule = new ScheduleGroupObject();
			schedule.Enabled = true;
			// Two schedules, so the later change to zero is a real change.
			schedule.ResizeSchedules(2);
			string strGroup = Unique("group-");
			// The out flag is not checked; the unique name makes this a new group.
			IReportScheduleGroupObject group = (IReportScheduleGroupObject)reports.CreateReportScheduleGroup(strGroup, "pre", "post", Guid.Empty, schedule, out bExisted);
			ReportScopePathArrayList paths = new ReportScopePathArrayList();
			ReportScopePathObject path = new ReportScopePathObject();
			path.Path = @"\\fs1\files";
			paths.Add(path);
			IReportScopeGroupObject scope = (IReportScopeGroupObject)group.CreateScopeGroup(((ReportScheduleGroupObject)group).ReportScheduleGroupId, "scope", "", "", paths, out bExisted);
			IReportFolderObject folder = (IReportFolderObject)reports.CreateChildReportFolder(Unique("folder-"), out bExisted);
			IBaseObject subfolder = folder.CreateChildFolder("sub", out bExisted);
			IBaseObject report = reports.StoreObjectAsReport(subfolder.Id, "report", "type", "<metadata/>", out bExisted);

			// changes: the group loses its schedules, the scope group's path, the subfolder's and the report's names
			ScheduleGroupObject unscheduled = group.ScheduleGroup;
			// After the change the group has no schedules, and a fresh read gives Schedules as
			// null rather than an empty array.
			unscheduled.ResizeSchedules(0);
			group.SetProperties(new BaseProperty[] { new BaseProperty("ScheduleGroup", unscheduled), new BaseProperty("PreBatch", "pre2") });
			// The path object already in the list is edited and the same list set again, so the
			// stored path changes from files to other.
			path.Path = @"\\fs1\other";
			scope.SetProperties(new BaseProperty[] { new BaseProperty("ScopePaths", paths) });
			subfolder.SetProperties(new BaseProperty[] { new BaseProperty("Name", "sub2") });
			report.SetProperties(new BaseProperty[] { new BaseProperty("Name", "renamed") });

			ObjectFactory fresh = Fresh();
			IReportScheduleGroupObject storedGroup = (IReportScheduleGroupObject)Walk(fresh, "Reports", strGroup);
			Assert.Equal("pre2", storedGroup.PreBatch);
			Assert.Null(storedGroup.ScheduleGroup.Schedules);
			IReportScopeGroupObject storedScope = (IReportScopeGroupObject)Walk(fresh, "Reports", strGroup, "scope");
			Assert.Equal(@"\\fs1\other", ((ReportScopePathObject)Assert.Single(storedScope.ScopePaths)).Path);
			Assert.Equal("renamed", Walk(fresh, "Reports", folder.Name, "sub2", "renamed").Name);

			// deletes: the scope group, then the group; the folder with its subfolder and the report in it
			Assert.True(group.DeleteScopeGroup(scope.Id));
			// The scope group was deleted just before; the group and the folder, with its
			// subfolder and report, go now.
			group.DeleteResource();
			folder.DeleteResource();
			fresh = Fresh();
			Assert.Null(Walk(fresh, "Reports", strGroup));
			Assert.Null(Walk(fresh, "Reports", folder.Name));
			// The report is still reachable by its id, but with its row gone it has no report
			// type.
			Assert.Null(((IReportDefinitionObject)fresh.GetObject(report.Id)).ReportType);
		}
	}
}
