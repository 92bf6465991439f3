using System;
using System.Collections;

namespace talsaTro.Collections
{
	/// <summary>
	/// A Hashtable whose string keys match in any case; other keys (such as System.Type) match as
	/// in a plain Hashtable.
	/// </summary>
	[Serializable]
	public class CaseInsensitiveHashtable : Hashtable
	{
		public CaseInsensitiveHashtable( int iCapacity )
			: base( iCapacity, new CaseInsensitiveKeyComparer() )
		{
		}

		protected CaseInsensitiveHashtable( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base( info, context )
		{
		}

		[Serializable]
		private class CaseInsensitiveKeyComparer : IEqualityComparer
		{
			public new bool Equals( object x, object y )
			{
				string strX = x as string;
				string strY = y as string;
				if ( strX != null && strY != null )
				{
					return string.Equals( strX, strY, StringComparison.OrdinalIgnoreCase );
				}
				return object.Equals( x, y );
			}

			public int GetHashCode( object obj )
			{
				string strKey = obj as string;
				if ( strKey != null )
				{
					return StringComparer.OrdinalIgnoreCase.GetHashCode( strKey );
				}
				return obj.GetHashCode();
			}
		}
	}
}
