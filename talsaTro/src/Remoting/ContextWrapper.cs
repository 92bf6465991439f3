using System;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace talsaTro.Remoting
{
	/// <summary>
	/// Wraps an object in a proxy of its own type: every call made through OuterObject passes
	/// OnPreInvoke, Dispatch to the inner object and OnPostInvoke, so a subclass can check or
	/// change calls around the object without the object knowing.
	/// </summary>
	public class ContextWrapper : RealProxy
	{
		#region Members

		/// <summary>The wrapped object.</summary>
		protected object m_obj;

		/// <summary>The outer wrapper of each wrapped object, so that one object gets one wrapper.</summary>
		private static ConditionalWeakTable<object, ContextWrapper> ms_Wrappers = new ConditionalWeakTable<object, ContextWrapper>();

		[ThreadStatic]
		private static int ts_iCallDepth;

		#endregion

		public ContextWrapper( object o )
			: base( o.GetType() )
		{
			m_obj = o;
			if ( !RemotingServices.IsTransparentProxy( o ) )
			{
				lock ( ms_Wrappers )
				{
					ms_Wrappers.Remove( o );
					ms_Wrappers.Add( o, this );
				}
			}
		}

		#region Properties

		public object InnerObject
		{
			get { return m_obj; }
		}

		public object OuterObject
		{
			get { return GetTransparentProxy(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The wrapper that was made for o, or null when o has none.
		/// </summary>
		public static ContextWrapper OuterWrapper( object o )
		{
			ContextWrapper wrapper;
			lock ( ms_Wrappers )
			{
				return ms_Wrappers.TryGetValue( o, out wrapper ) ? wrapper : null;
			}
		}

		public override IMessage Invoke( IMessage msg )
		{
			ts_iCallDepth++;
			try
			{
				IMessage retMsg;
				try
				{
					if ( !OnPreInvoke( ref msg, ts_iCallDepth ) )
					{
						return new ReturnMessage( null, null, 0, null, (IMethodCallMessage)msg );
					}
					retMsg = Dispatch( msg );
				}
				catch ( Exception e )
				{
					retMsg = new ReturnMessage( e, (IMethodCallMessage)msg );
				}
				OnPostInvoke( msg, ref retMsg, ts_iCallDepth );
				return retMsg;
			}
			finally
			{
				ts_iCallDepth--;
			}
		}

		/// <summary>
		/// Runs the call on the inner object.
		/// </summary>
		protected virtual IMessage Dispatch( IMessage im )
		{
			return RemotingServices.ExecuteMessage( (MarshalByRefObject)m_obj, (IMethodCallMessage)im );
		}

		/// <summary>
		/// Called before each call; returning false skips the call.
		/// </summary>
		protected virtual bool OnPreInvoke( ref IMessage inMsg, int cCallDepth )
		{
			return true;
		}

		/// <summary>
		/// Called after each call, with its return message, which may be replaced.
		/// </summary>
		protected virtual void OnPostInvoke( IMessage im, ref IMessage retMsg, int cCallDepth )
		{
		}

		#endregion
	}

	/// <summary>
	/// A ContextWrapper that is itself marshaled by reference: remoting clients get an ObjRef to
	/// the wrapper, so their calls pass through it too.
	/// </summary>
	public class ObjRefWrapper : ContextWrapper
	{
		/// <summary>The lease that the wrapped object gave when the wrapper was marshaled.</summary>
		private object m_lease;

		/// <summary>
		/// Marshals the wrapper at once, so that it holds its lease, with the lease time that the
		/// wrapped object's InitializeLifetimeService gives, from the start.
		/// </summary>
		public ObjRefWrapper( object o )
			: base( o )
		{
			RemotingServices.Marshal( (MarshalByRefObject)OuterObject );
		}

		/// <summary>
		/// Remoting's own calls on the marshaled wrapper (its lease, its identity: the members that
		/// MarshalByRefObject declares) are no calls on the object: they go straight to Dispatch.
		/// </summary>
		public override IMessage Invoke( IMessage msg )
		{
			if ( ( (IMethodCallMessage)msg ).MethodBase.DeclaringType == typeof( MarshalByRefObject ) )
			{
				return Dispatch( msg );
			}
			return base.Invoke( msg );
		}

		/// <summary>
		/// Keeps the lease that InitializeLifetimeService gives and answers GetLifetimeService with it.
		/// </summary>
		protected override IMessage Dispatch( IMessage im )
		{
			IMethodCallMessage call = (IMethodCallMessage)im;
			if ( m_lease != null && call.MethodName == "GetLifetimeService" )
			{
				return new ReturnMessage( m_lease, null, 0, null, call );
			}
			IMessage retMsg = base.Dispatch( im );
			if ( m_lease == null && call.MethodName == "InitializeLifetimeService" )
			{
				m_lease = ( (IMethodReturnMessage)retMsg ).ReturnValue;
			}
			return retMsg;
		}
	}
}
