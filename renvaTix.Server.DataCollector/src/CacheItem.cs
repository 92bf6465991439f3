using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using renvaTix;
using talsaTro;
using talsaTro.Remoting;


namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Holds one cached object and sponsors its remoting lease. When the lease asks for renewal,
	/// the item removes itself from its container and disconnects the object instead of extending
	/// it.
	/// </summary>
	internal class CacheItem : ISponsor
	{
		private System.Type	m_cacheItemType;
		private object			m_instanceData;
		private System.DateTime	m_dtCreated;
		private System.DateTime	m_dtRefreshed;
		protected ContextWrapper	m_Value;
		protected CacheItemContainer m_container;

		/// <summary>
		/// Initializes a new instance of the <see cref="CacheItem"/> class.
		/// </summary>
		/// <param name="instanceType"></param>
		/// <param name="instanceData"></param>
		public CacheItem(CacheItemContainer container,System.Type instanceType,object instanceData)
		{
			Initialize(container,instanceType,instanceData);
		}

		/// <summary>
		/// The object is built lazily on first access from the type and instance data, and is then
		/// wrapped. This item registers as the lease sponsor only at that point.
		/// </summary>
		public BaseObject Value
		{
			get
			{
				if (m_Value == null)
				{
					object[] initParams = new object[2];
					initParams[0] = m_container.Factory;
					initParams[1] = new Uri(m_cacheItemType ,m_instanceData);

					m_Value = WrappedObject(Activator.CreateInstance(m_cacheItemType,initParams) as BaseObject);
					try
					{
						// If registration fails, the object is still returned, but its lease will
						// expire without the cache being told.
						ILease lease = (ILease)((MarshalByRefObject)m_Value.OuterObject).GetLifetimeService();
						lease.Register(this);						
					}
					catch(System.Exception e)
					{
						Logging.LogException(e,string.Format("Registering lifetime sponsor for {0}",this.ToString()));
					}
				}
				return (BaseObject)m_Value.OuterObject;
			}
		}

		/// <summary>
		/// Initializes the specified instance type.
		/// </summary>
		/// <param name="instanceType">Type of the instance.</param>
		/// <param name="instanceData">The instance data.</param>
		private void Initialize(CacheItemContainer container,System.Type instanceType,object instanceData)
		{
			m_container = container;
			m_cacheItemType = instanceType;
			m_instanceData =  instanceData;
			m_dtCreated = System.DateTime.Now;
			// MinValue makes the first IsStale check with any finite max age true, so the first
			// lookup refreshes.
			m_dtRefreshed = System.DateTime.MinValue;
			m_Value = null;	
		}

		/// <summary>
		/// Determines whether the specified max age indicated that this item is stale and should be refreshed.
		/// </summary>
		/// <param name="maxAge">The max age.</param>
		/// <returns>
		///		<c>true</c> if the specified max age is stale; otherwise, <c>false</c>.
		/// </returns>
		public bool IsStale(TimeSpan maxAge)
		{
			if (maxAge == TimeSpan.MaxValue)
			{
				return false;
			}
			else
			{
				return System.DateTime.Now > (m_dtRefreshed + maxAge);
			}
		}

		#region Method - IBaseObject ReconnectObject(uri)
		/// <summary>
		/// Attempt to reconnect a wrapped marshaled disconnected object
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		private IBaseObject ReconnectObject(Uri uri)
		{
			return m_container.Factory.GetObject(uri);
		}
		#endregion
		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		public virtual void Refresh()
		{
			if (m_Value != null)
			{
				Value.Refresh();
			}
			m_dtRefreshed = System.DateTime.Now;
		}

		#region Method - ContextWrapper WrappedObject(bo)
		///<summary>Allocate a wrapped object</summary>
		///<param name="bo">The server object to wrap</param>
		///<return>The wrapped object</return>
		private ContextWrapper WrappedObject(BaseObject bo)
		{
			if (bo == null)
				return null;
			// An object that already has an outer wrapper is reused, so one BaseObject never gets
			// two wrappers.
			if( ContextWrapper.OuterWrapper(bo) != null )
				return ContextWrapper.OuterWrapper(bo);

			// The lease time must be set before wrapping, because it applies when the wrapper
			// first obtains its lease.
			bo.InitialLeaseTimeOverride = m_container.InitialLeaseTime;
			SupersedableCtx wrap = new SupersedableCtx(bo);

			return new RemotedObjectProxy((wrap.OuterObject as IBaseObject), 
								new RemotedObjectReconnector(ReconnectObject));
		}
		#endregion

		#region Method - TimeSpan Renewal(ILease lease)
		/// <summary>
		/// ISponsor lifetime lease renewal sponsorship.
		/// </summary>
		/// <param name="lease">The lease issued by this item.</param>
		/// <returns>The timespan telling the lease how long to wait before checking for more sponsorship.</returns>
		public TimeSpan Renewal(ILease lease)
		{
			TimeSpan ts = TimeSpan.Zero;

			m_container.PruneItem(this);

			lease.Unregister(this);
			System.Runtime.Remoting.RemotingServices.Disconnect((MarshalByRefObject)m_Value.OuterObject);

			return ts;
		}
		#endregion

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// 	A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("{0}:{1}",m_cacheItemType.ToString(),m_instanceData.ToString());
		}
	}
}
