namespace talsaTro.ServiceProcess
{
	/// <summary>
	/// What the command line of a service program asks for.
	/// </summary>
	public enum eAction
	{
		None,
		RunAsService,
		RunAsConsoleApp,
		Install,
		Upgrade,
		Uninstall
	}
}
