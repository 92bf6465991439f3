/*
 * Holds no state; constructing it only runs Class.InitCRT.
 */
namespace dfsInterop.Server
{
	public class MachineShares
	{
		public MachineShares()
		{
			Class.InitCRT();
		}
	}
}
