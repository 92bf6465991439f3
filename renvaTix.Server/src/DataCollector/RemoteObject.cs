/*
 * Defines the change messages a remote object factory sends, the factory's exception, and a
 * client-side proxy for remote objects. RemotedObjectProxy forwards each call to the remote
 * object. When a top-level call fails with a remoting error or a superseded-object error, the
 * proxy asks its reconnector delegate for a fresh object by the stored Uri and repeats the call.
 * Return values are then scanned so that an IBaseObject returned, or held in them, comes back
 * wrapped in another such proxy sharing the same reconnector.
 */
namespace renvaTix.Server.DataCollector
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Activation;
	using System.Runtime.Remoting.Messaging;
	using System.Runtime.Remoting.Metadata;
	using System.Runtime.Remoting.Proxies;
	using System.Runtime.Remoting.Services;
	using talsaTro;

	#region Objects returned from the base object factory remoting interface.

	[Serializable]
	public class Message
	{
	}

	[Serializable]
	public class ObjectAddedMessage : Message
	{
		public ObjectAddedMessage(Uri oid, Uri pid)
		{
			ObjectId = oid;
			ParentId = pid;
		}
		public Uri ObjectId;
		public Uri ParentId;
	}

	[Serializable]
	public class ObjectDeletedMessage : Message
	{
		public ObjectDeletedMessage(Uri oid)
		{
			ObjectId = oid;
		}

		public Uri ObjectId;
	}

	[Serializable]
	public class ObjectChangedMessage : Message
	{
		public ObjectChangedMessage(Uri oid)
		{
			ObjectId = oid;
		}
		public Uri ObjectId;
	}

	[Serializable]
	public class ObjectReferenceRemovedMessage : Message
	{
		public ObjectReferenceRemovedMessage(Uri oid, Uri rid)
		{
			ObjectId = oid;
			ReferenceId = rid;
		}

		public Uri ObjectId;
		public Uri ReferenceId;
	}


	/// <summary>
	/// ObjectFactoryClient uses this signature both for its local subscribers and for its own
	/// subscription to the server.
	/// </summary>
	public delegate void MessageArrivedHandler(renvaTix.Server.DataCollector.Message msg);

	#endregion

	/// <summary>
	/// ObjectFactoryException
	/// </summary>
	[Serializable]
	public class ObjectFactoryException : talsaTro.ErrorHandling.AllatorApplicationException
	{
		public ObjectFactoryException() { }
		public ObjectFactoryException(string message) : base(message) { }
		public ObjectFactoryException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	/// <summary>
	/// RemotedObjectProxy
	/// </summary>
	public class RemotedObjectProxy : talsaTro.Remoting.ContextWrapper, System.Runtime.Remoting.IRemotingTypeInfo
	{
		private Uri remoteObjectUri;
		private RemotedObjectReconnector remoteObjectReconnector;

		public RemotedObjectProxy(IBaseObject o, RemotedObjectReconnector reconnector)
			: base(o)
		{
			// The Id is captured here so that a reconnect can fetch the same object after the
			// inner object is replaced.
			remoteObjectUri = o.Id;
			remoteObjectReconnector = reconnector;
		}

		public Uri RemoteObjectUri
		{
			get { return (this.remoteObjectUri); }
		}

		/// <summary>
		/// Goes through the real proxy of the current inner object, so calls after a reconnect
		/// reach the new object.
		/// </summary>
		protected override IMessage Dispatch(IMessage im)
		{
			// call into the remoted service.
			return (IMethodReturnMessage)RemotingServices.GetRealProxy(InnerObject).Invoke(im);
		}

		protected override void OnPostInvoke(IMessage im, ref IMessage retMsg, int cCallDepth)
		{
			// Only the outermost call is reconnected and wrapped; deeper calls return unchanged.
			if (cCallDepth > 1)
				return;			// don't mess around with nested calls

			IMethodReturnMessage msg = retMsg as IMethodReturnMessage;
			if (retMsg == null)
			{
				Logging.PrintWarning("RemotingTypes.RemotedObjectProxy.OnPostInvoke received a null return message");
				return;
			}
			Exception ex = msg.Exception;
			if (ex != null)
			{
				string strTemp = string.Format("RemotedObjectProxy.OnPostInvoke: {0}", im.Properties["__MethodName"]);
				// Any other exception stays in the return message as it is.
				if (
						(ex is RemotingException)
						||
						(ex is talsaTro.ErrorHandling.XObjectHasBeenSuperseded)
					)
				{
					// try to reconnect to the remote object.
					m_obj = this.remoteObjectReconnector(this.remoteObjectUri);

					// Mono's remoting proxy keeps the address of the first send in the message;
					// cleared, the retry goes to the reconnected object.
					im.Properties["__Uri"] = null;
					// The retry's result, failed or not, replaces the original return message.
					retMsg = this.Invoke(im);
					msg = retMsg as IMethodReturnMessage;

					if (retMsg == null)
					{
						Logging.LogPrintf(0, Logging.LogSeverity.Info, "RemotingTypes.RemotedObjectProxy.OnPostInvoke received a null return message (reconnect)");
						return;
					}
				}
			}

			object rval = msg.ReturnValue;

			// WrapValue returns non-null only when the return value itself is an IBaseObject.
			// Lists and objects with fields are updated in place, so only that case needs a new
			// return message.
			object replacementReturnValue = WrapValue(rval, 0);
			if (replacementReturnValue != null)
			{
				// If we've make changes to the return value, we need to recreate 
				// replacement method return message.
				rval = replacementReturnValue;
				MethodReturnMessageWrapper wrapped = new MethodReturnMessageWrapper(msg);
				wrapped.ReturnValue = rval;
				retMsg = wrapped;
			}
		}


		/// <summary>
		/// Example of the depth limit: a returned object is scanned at depth 0 and its public
		/// fields at depth 1, so an IBaseObject in a field is wrapped. A field inside that field is
		/// at depth 2 and is left alone. List elements keep the depth of their list.
		/// </summary>
		private object WrapValue(object candidate, int depth)
		{
			if ((candidate == null) || (depth > 1))
				return (null);

			if (candidate is IBaseObject)
			{
				candidate = new RemotedObjectProxy((IBaseObject)candidate, remoteObjectReconnector).GetTransparentProxy();
				return (candidate);
			}
			else if (candidate is IList)
			{
				IList list = (IList)candidate;

				for (int i = 0; i < list.Count; i++)
				{
					object o = list[i];
					o = WrapValue(o, depth);
					if (o != null)
					{
						list[i] = o;
					}
				}
			}
			else
			{
				System.Type t = candidate.GetType();
				FieldInfo[] fieldInfoArray = t.GetFields();
			
				foreach (FieldInfo fieldInfo in fieldInfoArray)
				{
					object result = fieldInfo.GetValue(candidate);
					result = WrapValue(result, depth + 1);
					if (result != null)
					{
						fieldInfo.SetValue(candidate, result);
					}
				}
			}


			return (null);
		}

		#region IRemotingTypeInfo Members

		/// <summary>
		/// The check uses the current inner object, so the transparent proxy can be cast to any
		/// type that object is an instance of.
		/// </summary>
		public bool CanCastTo(Type fromType, object o)
		{
			return (fromType.IsInstanceOfType(InnerObject));
		}

		public string TypeName
		{
			get
			{
				// Mono asks for the type name when it makes the proxy; a remote object that is
				// not IRemotingTypeInfo gives none, and the proxied type's name is used.
				IRemotingTypeInfo info = InnerObject as IRemotingTypeInfo;
				return (info == null ? null : info.TypeName);
			}
			set
			{
				// Throws InvalidCastException when the inner object does not implement
				// IRemotingTypeInfo.
				IRemotingTypeInfo info = (IRemotingTypeInfo)InnerObject;
				info.TypeName = value;
			}
		}
		#endregion
	}
}
