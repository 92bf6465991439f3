/*
 * Declares an ApplicationException subtype that can be created with or without a message.
 */
using System;

namespace talsaTro {
	#region ZipException

	public class ZipException : ApplicationException {

		public ZipException() : base() {}
		public ZipException(string msg) : base(msg) {}

	}

	#endregion

}
