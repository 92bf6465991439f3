/*
 * Lists naming attribute kinds; Invalid is first, so it is the default value.
 */
namespace talsaTro.DirectoryServices {
	#region Enums

	public enum NamingAttributeType {
		Invalid,
		DC,
		OU,
		CN
	}

	#endregion

}
