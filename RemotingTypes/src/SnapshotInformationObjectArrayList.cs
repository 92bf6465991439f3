/*
 * An ArrayList whose Add accepts only SnapshotInformationObject instances or null, and throws
 * InvalidOperationException for anything else. Because SnapshotInformationObject is sealed, the
 * type check admits exact instances only.
 */
using System;
using System.Collections;

using talsaTro;
using talsaTro.ErrorHandling;

using renvaTix.Server.DataCollector;
namespace RemotingTypes
{
	[Serializable]
	public sealed class SnapshotInformationObjectArrayList : System.Collections.ArrayList
	{
		public SnapshotInformationObjectArrayList()
		{
		}

        public override int Add(object value)
        {
            if (value != null)
            {
                if (value.GetType() != typeof(RemotingTypes.SnapshotInformationObject) &&
                    value.GetType().UnderlyingSystemType != typeof(RemotingTypes.SnapshotInformationObject))
                {
                    throw new InvalidOperationException();
                }
            }
            return base.Add(value);
        }
    }
}
