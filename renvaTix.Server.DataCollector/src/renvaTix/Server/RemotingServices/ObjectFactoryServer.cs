/*
 * Exposes an object factory over .NET remoting and relays the factory's messages to remote
 * subscribers, with subclasses supplying the factory and root object. Factory messages are only
 * queued under a lock; a background thread drains the queue about every 250 ms and calls the
 * subscribers, so subscriber code runs on the worker thread, not the factory's. The factory
 * handler stays attached only while a subscriber exists.
 */
namespace renvaTix.Server.RemotingServices
{
	using System;
	using System.Collections;
	using System.Threading;

	using renvaTix.Server.DataCollector;
	using talsaTro;
	using talsaTro.ErrorHandling;

	public abstract class ObjectFactoryServer : MarshalByRefObject, IObjectFactoryServer
	{
		#region Member Variables
		public abstract ObjectFactory	Factory			{ get; }
		public abstract IBaseObject		RootObject		{ get; }
		
		private renvaTix.Server.DataCollector.MessageArrivedHandler		messageArrived;
		private Thread					m_workerThread	= null;
		private object					m_lock			= new Object();
		private ArrayList				m_ReceivedMessages	= new ArrayList();
		#endregion Member Variables

		#region Constructor/Destructor
		public ObjectFactoryServer()
		{
			// The worker runs for the object's whole life; as a background thread it does not keep
			// the process alive.
			m_workerThread	= new Thread(new ThreadStart(WorkerThreadProc));
			m_workerThread.IsBackground =  true;
			m_workerThread.Start();		
		}
		#endregion Constructor/Destructor




		#region Events
		public event renvaTix.Server.DataCollector.MessageArrivedHandler MessageArrived
		{
			add 	
			{
				bool					bSubscribe	= false;
				// Only the first subscriber hooks the factory event, so the factory holds one
				// handler however many clients subscribe.
				if (messageArrived == null) bSubscribe = true;
				
				messageArrived += value;

				if (messageArrived != null)
				{
					if (bSubscribe) Factory.MessageArrived +=new renvaTix.Server.DataCollector.MessageArrivedHandler(Factory_MessageArrived);
				}
			}

			remove	{ 
						messageArrived -= value; 
						// When the last subscriber leaves, the factory handler is detached.
						if (messageArrived == null)
						{
							Factory.MessageArrived -=new renvaTix.Server.DataCollector.MessageArrivedHandler(Factory_MessageArrived);
						}
			}
		}
		#endregion





		#region Functionality
		public IBaseObject GetObject(renvaTix.Server.DataCollector.Uri uri)
		{ return GetObject(uri, TimeSpan.MaxValue); }

		public IBaseObject GetObject(renvaTix.Server.DataCollector.Uri uri, TimeSpan tsMaxAge)
		{ return Factory.GetObject(uri, true, tsMaxAge); }

		public IBaseObject GetObjectByName(string strFullName, TypeHint eTypeHint)
		{ return Factory.GetObjectByName(strFullName, eTypeHint, true, TimeSpan.MaxValue); }

		/// <summary>
		/// Differs from GetObject only in passing a zero maximum age instead of TimeSpan.MaxValue.
		/// </summary>
		public IBaseObject RefreshObject(renvaTix.Server.DataCollector.Uri uri)
		{ return GetObject(uri, TimeSpan.Zero); }
		#endregion Functionality




		#region Internal Machinery
		/// <summary>
		/// Just calls the event functions
		/// </summary>
		private void SafeInvokeEvent(Message msg)
		{
			if (this.messageArrived != null)
			{
				renvaTix.Server.DataCollector.MessageArrivedHandler		messageArrived			= null;
				// Calling each delegate alone lets the others still run when one throws; the
				// thrower is removed through the event remover, which also unhooks the factory
				// when none remain.
				Delegate[]					invocationList	= this.messageArrived.GetInvocationList();
				for (int i=0; i<invocationList.Length; i++)
				{
					try
					{
						messageArrived	= (renvaTix.Server.DataCollector.MessageArrivedHandler) invocationList[i];
						messageArrived(msg);
					}
					catch (Exception x)
					{
						Logging.LogException(x, "Removing delegate that caused error from invocation list");
						this.MessageArrived	-= messageArrived;
					}
				}
			}		
		}

		private void Factory_MessageArrived(Message msg)
		{
			lock (m_lock) 
			{
				m_ReceivedMessages.Add(msg);
			}
		}
		#endregion Internal Machinery




		#region Overrides
		public override Object InitializeLifetimeService()
		{
			// A null lifetime object keeps this instance alive indefinitely
			return null;
		}
		#endregion Overrides


		public void WorkerThreadProc()
		{
			while (true)
			{
				try
				{
					if (m_ReceivedMessages.Count > 0)
					{
						ArrayList	arrTemp	= null;
						lock (m_lock) 
						{
							// Swapping in a fresh list keeps the lock brief and lets delivery run
							// outside it while new messages collect.
							arrTemp = m_ReceivedMessages;
							m_ReceivedMessages = new ArrayList();
						}

						foreach (Message msg in arrTemp)
							SafeInvokeEvent(msg);
					}
				}
				catch (Exception)
				{}
				// Exceptions are swallowed and the loop polls again after 250 ms.
				Thread.Sleep(TimeSpan.FromMilliseconds(250));
			}
		}
	}
}
