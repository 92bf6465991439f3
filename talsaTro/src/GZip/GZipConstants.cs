namespace talsaTro.GZip
{
	/// <summary>
	/// This class contains all the constants required for GZip compression/ decompression
	/// </summary>
	public class GZipConstants
	{
		private  GZipConstants () 
		{
		}

		/// <summary>
		/// The two gzip ID bytes 0x1f and 0x8b as one int, with the first byte high.
		/// </summary>
		public static readonly int GZIP_MAGIC = 0x1f8b;

		/*
		 * Header flag bits.
		 */
	    public 	const int FTEXT    = 1;
	    public 	const int FHCRC    = 2;
	    public 	const int FEXTRA   = 4;
	    public	const int FNAME    = 8;
		public	const int FCOMMENT = 16;
	}
}
