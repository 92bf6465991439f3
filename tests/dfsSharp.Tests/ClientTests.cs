using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using dfsSharp.Server;
using dfsSharpClient;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using renvaTix.Server.RemotingServices;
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
			// job J17: the root lists only what can hold machines, "Physical Resources" is entered, a machine is picked
			string[] astrResult = m_Served.Client.Browse( m_Served.Port, @"\\fs1" );

			Assert.Equal( "OK", astrResult[ 0 ] );
			Assert.Equal( "Physical Resources", astrResult[ 1 ] );
			Assert.Equal( new Uri( typeof( MachineObject ), @"\\FS1" ).ToString(), astrResult[ 2 ] );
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
		/// BrowseForm with a machine filter: enters the root's only child, types the machine's name and
		/// presses Open. Gives the dialog's result, the root's listing ('|'-joined) and SelectedItems.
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
					( (Button)Find( form, "buttonOpen" ) ).PerformClick();
					return true;
				},
				delegate()
				{
					// the child is listed: pick the machine by its name
					if ( lookIn.Items.Count != 2 || list.Items.Count == 0 || string.Join( "|", Names( list ) ) == strRoot )
						return false;
					Find( form, "textBoxName" ).Text = strMachine;
					( (Button)Find( form, "buttonOpen" ) ).PerformClick();
					return true;
				} );
			string[] astrSelected = new string[ form.SelectedItems.Count ];
			form.SelectedItems.CopyTo( astrSelected, 0 );
			return new string[] { result.ToString(), strRoot, string.Join( "|", astrSelected ) };
		}

		#region Helpers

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
