using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using dfsSharp.Server;
using dfsSharp.Server.ADO.StoredProcedures;
using dfsSharp.Server.DataCollector;
using dfsSharp.Server.RemotingServices;
using dfsSharpClient;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using renvaTix.Server.RemotingServices;
using RemotingTypes;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The client's dialogs against the server program's own service, the dialogs driven from code
	/// in a second application domain under an X display (Xvfb, see README).
	/// </summary>
	public class ClientTests : IClassFixture<ClientTests.Served>
	{
		private Served m_Served;

		public ClientTests( Served served )
		{
			m_Served = served;
		}

		[Fact]
		public void BrowseDialogOpensRootEntersChildAndPicksMachine()
		{
			// the root lists only what can hold machines, "Physical Resources" is entered, a machine is picked
			string[] astrResult = m_Served.Client.Browse( m_Served.Port, @"\\fs1" );

			Assert.Equal( "OK", astrResult[ 0 ] );
			Assert.Equal( "Physical Resources", astrResult[ 1 ] );
			// the machine, under the name asked for (\\FS1) or, once the name is resolved, its canonical one
			Uri selected = new Uri( astrResult[ 2 ] );
			Assert.Equal( typeof( MachineObject ).FullName, selected.TypeName );
			Assert.Equal( "fs1", selected.InstanceData.TrimStart( '\\' ).Split( '.' )[ 0 ].ToLowerInvariant() );
		}

		[Fact]
		public void AgentDialogListsAgentsAndCommitsSetListeningPort()
		{
			// a deployed agent is listed; "Set Listening Port" queued and committed moves it on the server
			string strMachine = "agent-" + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			// before the deploy the refresh lists no agent of the machine, and gives the list back to the user
			string[] astrBefore = m_Served.Client.ListAgents( m_Served.Port );
			Assert.NotNull( astrBefore );
			Assert.DoesNotContain( strMachine, astrBefore );
			m_Served.Server.Deploy( strMachine, 7001 );
			try
			{
				string[] astrListed = m_Served.Client.SetPort( m_Served.Port, strMachine, 7002 );

				Assert.Contains( strMachine, astrListed );
				Assert.Equal( 7002, m_Served.Server.PortOf( strMachine ) );
			}
			finally
			{
				m_Served.Server.Purge( strMachine );
			}
		}

		/// <summary>
		/// The server and the client each in an application domain of its own: the server's remoting
		/// registrations (channel, "ObjectFactory") stay out of the test's domain, where ServerTests runs its own.
		/// </summary>
		public class Served : IDisposable
		{
			private AppDomain m_ServerDomain = AppDomain.CreateDomain( "server", null, AppDomain.CurrentDomain.SetupInformation );
			private AppDomain m_ClientDomain = AppDomain.CreateDomain( "forms", null, AppDomain.CurrentDomain.SetupInformation );

			public Served()
			{
				Server = (ServerSide)m_ServerDomain.CreateInstanceAndUnwrap( typeof( ServerSide ).Assembly.FullName, typeof( ServerSide ).FullName );
				Client = (DialogsClientSide)m_ClientDomain.CreateInstanceAndUnwrap( typeof( DialogsClientSide ).Assembly.FullName, typeof( DialogsClientSide ).FullName );
			}

			public ServerSide Server;
			public DialogsClientSide Client;

			public int Port
			{
				get { return Server.Port; }
			}

			public void Dispose()
			{
				AppDomain.Unload( m_ClientDomain );
				Server.Stop();
				AppDomain.Unload( m_ServerDomain );
			}
		}
	}

	/// <summary>SxService started and stopped as its OnStart and OnStop do, on a free port.</summary>
	public class ServerSide : MarshalByRefObject
	{
		private TestService m_Service = new TestService();

		public ServerSide()
		{
			m_Service.ListenPort = TestPorts.Free();
			m_Service.Begin();
		}

		public int Port
		{
			get { return m_Service.ListenPort; }
		}

		public void Stop()
		{
			m_Service.End();
		}

		/// <summary>Deploys a monitoring agent through the served Agents object.</summary>
		public void Deploy( string strMachine, int iPort )
		{
			Agents().AgentInstall( "svc-test", "svc-test", iPort, AgentUri( strMachine ) );
		}

		/// <summary>The agent's listening port as the server reads it afresh.</summary>
		public int PortOf( string strMachine )
		{
			return ( (IAgentObject)new SxObjectFactoryServer().RefreshObject( AgentUri( strMachine ) ) ).ListenPort;
		}

		public void Purge( string strMachine )
		{
			Agents().PurgeAgent( AgentUri( strMachine ) );
			sx_Delete_VaultedCredentials.Execute( "svc-test" );
		}

		private static IAgentsObject Agents()
		{
			return (IAgentsObject)SxObjectFactoryServer.FactorySingleton.GetObject( new Uri( typeof( AgentsObject ), AgentsObject.ms_ObjectName ) );
		}

		private static Uri AgentUri( string strMachine )
		{
			return new Uri( typeof( AgentObject ), UriHelpers.CreateAgentUriInstanceData( Enums.AgentType.Server, strMachine ) );
		}

		/// <summary>The service without ServiceBase.Run.</summary>
		private class TestService : SxService
		{
			public void Begin()
			{
				OnStart( new string[ 0 ] );
			}

			public void End()
			{
				OnStop();
			}
		}
	}

	/// <summary>Shows the client's dialogs and works them through their controls, as a user would.</summary>
	public class DialogsClientSide : MarshalByRefObject
	{
		/// <summary>
		/// BrowseForm with a machine filter: enters the root's only child, selects its first item, types the
		/// machine's name and presses Open. Gives the dialog's result, the root's listing ('|'-joined) and SelectedItems.
		/// </summary>
		public string[] Browse( int iPort, string strMachine )
		{
			BrowseForm form = new BrowseForm();
			form.ServerName = "127.0.0.1";
			PointAt( form, iPort );
			BaseObjectFilter filter = new BaseObjectFilter();
			filter.AddTypeConstraint( typeof( IMachineObject ), ConstraintTypes.Include );
			form.AddFilterDefinition( "Machines", filter );
			ListView list = (ListView)Find( form, "listView1" );
			ComboBox lookIn = (ComboBox)Find( form, "comboBoxLookIn" );
			string strRoot = null;

			DialogResult result = Drive( form,
				delegate()
				{
					// the root is listed: pick its child and open it
					if ( lookIn.Items.Count != 1 || list.Items.Count == 0 )
						return false;
					strRoot = string.Join( "|", Names( list ) );
					list.Items[ 0 ].Selected = true;
					Click( form, "buttonOpen" );
					return true;
				},
				delegate()
				{
					// the child is listed: pick the machine by its name, while one of the listed items is still selected
					if ( lookIn.Items.Count != 2 || list.Items.Count == 0 || string.Join( "|", Names( list ) ) == strRoot )
						return false;
					list.Items[ 0 ].Selected = true;
					Find( form, "textBoxName" ).Text = strMachine;
					Click( form, "buttonOpen" );
					return true;
				} );
			string[] astrSelected = new string[ form.SelectedItems.Count ];
			form.SelectedItems.CopyTo( astrSelected, 0 );
			return new string[] { result.ToString(), strRoot, string.Join( "|", astrSelected ) };
		}

		/// <summary>AgentMgmtForm: gives the machines listed once the refresh has enabled the agent list, or null.</summary>
		public string[] ListAgents( int iPort )
		{
			AgentMgmtForm form = AgentDialog( iPort );
			ListView agents = (ListView)Find( form, "listViewAgentList" );
			string[] astrListed = null;

			Drive( form,
				delegate()
				{
					if ( !agents.Enabled )
						return false;
					astrListed = Names( agents );
					form.Close();
					return true;
				} );
			return astrListed;
		}

		/// <summary>
		/// AgentMgmtForm: selects the machine's agent, sets its port through "Set Listening Port" and
		/// commits the queued action. Gives the machines the dialog listed.
		/// </summary>
		public string[] SetPort( int iPort, string strMachine, int iNewPort )
		{
			AgentMgmtForm form = AgentDialog( iPort );
			ListView agents = (ListView)Find( form, "listViewAgentList" );
			ListView actions = (ListView)Find( form, "listViewActionList" );
			string[] astrListed = null;

			Drive( form,
				delegate()
				{
					// the agents are listed: select the machine's
					if ( !agents.Enabled || Array.IndexOf( Names( agents ), strMachine ) < 0 )
						return false;
					astrListed = Names( agents );
					agents.Items[ Array.IndexOf( astrListed, strMachine ) ].Selected = true;
					return true;
				},
				delegate()
				{
					if ( !Find( form, "buttonSetPort" ).Enabled )
						return false;
					Click( form, "buttonSetPort" );
					return true;
				},
				delegate()
				{
					// inside the Set Listening Port dialog
					foreach ( Form open in Application.OpenForms )
					{
						SetPortForm dialog = open as SetPortForm;
						if ( dialog != null )
						{
							dialog.ListeningPort = iNewPort;
							Click( dialog, "buttonOK" );
							return true;
						}
					}
					return false;
				},
				delegate()
				{
					if ( actions.Items.Count != 1 || !Find( form, "buttonCommit" ).Enabled )
						return false;
					Click( form, "buttonCommit" );
					return true;
				},
				delegate()
				{
					// the committed action is done once its row is gone
					if ( actions.Items.Count != 0 )
						return false;
					form.Close();
					return true;
				} );
			return astrListed;
		}

		#region Helpers

		/// <summary>AgentMgmtForm set up as the client program opens it, pointed at the test's port.</summary>
		private static AgentMgmtForm AgentDialog( int iPort )
		{
			AgentMgmtForm form = new AgentMgmtForm();
			form.ServerName = "127.0.0.1";
			form.FormatAllaTorMessageFunction = new AgentMgmtForm.FormatAllaTorMessageDelegate( Program.FormatAllaTorMessage );
			PointAt( form, iPort );
			return form;
		}

		/// <summary>Points the dialog's remoting client (port 6005 as the program has it) at the test's port.</summary>
		private static void PointAt( Form form, int iPort )
		{
			foreach ( FieldInfo field in form.GetType().GetFields( BindingFlags.Instance | BindingFlags.NonPublic ) )
			{
				if ( field.FieldType == typeof( ObjectFactoryClient ) )
					( (ObjectFactoryClient)field.GetValue( form ) ).ServerPort = iPort;
			}
		}

		private static Control Find( Form form, string strName )
		{
			return form.Controls.Find( strName, true )[ 0 ];
		}

		/// <summary>
		/// Clicks the button once the timer's tick is over: a modal dialog or message box that the click opens
		/// runs its own loop, where the timer (which does not tick while its handler runs) goes on.
		/// </summary>
		private static void Click( Form form, string strName )
		{
			form.BeginInvoke( new MethodInvoker( ( (Button)Find( form, strName ) ).PerformClick ) );
		}

		private static string[] Names( ListView list )
		{
			string[] astrNames = new string[ list.Items.Count ];
			for ( int i = 0; i < astrNames.Length; i++ )
				astrNames[ i ] = list.Items[ i ].Text;
			return astrNames;
		}

		/// <summary>
		/// Shows the form modally and, from a timer in its message loop, runs each step until it reports done.
		/// After a minute every open form is closed, so that a stuck dialog or message box fails the test.
		/// </summary>
		private static DialogResult Drive( Form form, params Func<bool>[] aSteps )
		{
			int iStep = 0;
			DateTime dtDeadline = DateTime.Now.AddMinutes( 1 );
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate( object sender, EventArgs e )
			{
				if ( DateTime.Now > dtDeadline )
				{
					timer.Stop();
					ArrayList forms = new ArrayList( Application.OpenForms );
					forms.Reverse();
					foreach ( Form open in forms )
						open.Close();
				}
				else if ( iStep < aSteps.Length && aSteps[ iStep ]() )
				{
					iStep++;
				}
			};
			timer.Start();
			DialogResult result = form.ShowDialog();
			timer.Dispose();
			form.Dispose();
			return iStep == aSteps.Length ? result : DialogResult.Abort;
		}

		#endregion
	}
}
