/*
 * OnPreInvoke refuses a message with XObjectHasBeenSuperseded when the wrapped object implements
 * ISupersedable and reports itself superseded; any other wrapped object passes unchecked.
 */
using System.Runtime.Remoting.Messaging;

using talsaTro.ErrorHandling;
using talsaTro.Remoting;

namespace renvaTix.Server.DataCollector
{
	public class SupersedableCtx : ObjRefWrapper
	{
		public SupersedableCtx( object o )
			: base( o )
		{
		}
		
		protected override bool OnPreInvoke( ref IMessage inMsg, int cCallDepth )
		{
			if (InnerObject is ISupersedable)
			{
				ISupersedable objSup = InnerObject as ISupersedable;
				if (objSup.IsSuperseded)
				{
					throw new XObjectHasBeenSuperseded();
				}
			}

			return true;
		}
	}
}
