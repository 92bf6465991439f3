namespace dfsInterop.Server
{
	/// <summary>
	/// The private constructor prevents instances.
	/// </summary>
	public class DfsWrapper
	{
		private DfsWrapper()
		{
		}
	}
}
