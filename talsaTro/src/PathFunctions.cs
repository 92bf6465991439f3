namespace talsaTro {
	#region Enums and constants

	/// <summary>
	/// Bit flags naming which reserved path characters a check may let through; values combine with
	/// bitwise OR, and NoExceptions (zero) allows none.
	/// </summary>
	public enum ePathAllowIllegal {
		// illegal characters
		NoExceptions = 0, // do not allow any of the illegal characters
		Backslash = 0x1,
		ForwardSlash = 0x2,
		Colon = 0x4,
		Asterisk = 0x8,
		QuestionMark = 0x10,
		DoubleQuotes = 0x20,
		LessThan = 0x40,
		GreaterThan = 0x80,
		Pipe = 0x100,
		// combined exceptions for slashes and all wildcards
		Slash = ePathAllowIllegal.Backslash | ePathAllowIllegal.ForwardSlash,
		DosWildcard = ePathAllowIllegal.Asterisk | ePathAllowIllegal.QuestionMark,
		// combined exceptions for known types of paths
		UncPath = ePathAllowIllegal.Backslash,
		WindowsLocalPath = ePathAllowIllegal.Backslash | ePathAllowIllegal.Colon,
		UnixPath = ePathAllowIllegal.ForwardSlash,
		UnixFQPath = ePathAllowIllegal.ForwardSlash | ePathAllowIllegal.Colon
	}

	public enum ePathMatchType {
		// the objects are related only if they are an exact match
		Exact,
		// the first object is related only if it is a descendant of the second object
		Descendant,
		// the first object is related if it is an exact match or a descendant of the second object
		ExactOrDescendant,
		// the first object is related only if it is an ancestor of the second object
		Ancestor,
		// the first object is related only if it is an exact match or an ancestor of the second object
		ExactOrAncestor
	}

	/// <summary>
	/// Each format is a distinct bit, so several formats can be tested or combined in one value;
	/// Unknown is zero.
	/// </summary>
	public enum ePathFormat {
		Unknown = 0x0,
		Unc = 0x1,
		UncLong = 0x2,
		WindowsLocal = 0x4,
		WindowsLocalLong = 0x8,
		WindowsLocalFQ = 0x10,
		WindowsLocalLongFQ = 0x20,
		Unix = 0x40,
		UnixFQ = 0x80
	};

	/// <summary>
	/// Invalid comes first, so a default-initialised value reads as Invalid.
	/// </summary>
	public enum eUncPathContent {
		Invalid,
		Server,
		ServerShare,
		ServerSharePath
	}

	#endregion

}
