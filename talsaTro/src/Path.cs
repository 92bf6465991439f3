using System;

namespace talsaTro {
	/// <summary>
	/// A path split into its parts: server and share for UNC paths (\\server\share\subpath), server
	/// for NFS paths (server:/subpath), drive for Windows local paths (C:\subpath). The format is
	/// found from the text (see GetFormat), and GetPath puts the parts together again.
	/// </summary>
	[Serializable]
	public class Path {
		#region Members

		private const string ms_strLongPrefix = @"\\?\";
		private const string ms_strLongUncPrefix = @"\\?\UNC\";

		private ePathFormat m_eFormat;
		private string m_strServer = "";
		private string m_strShare = "";
		private string m_strDrive = "";
		private string m_strSubpath = "";

		#endregion

		#region Constructors

		/// <summary>
		/// Splits the given path into its parts; a path of no known format keeps its whole text as
		/// the subpath.
		/// </summary>
		public Path( string strPath ) {
			m_eFormat = GetFormat( strPath );
			string strRest = strPath == null ? "" : strPath;

			switch ( m_eFormat ) {
				case ePathFormat.Unc:
				case ePathFormat.UncLong:
					strRest = strRest.Substring( m_eFormat == ePathFormat.Unc ? 2 : ms_strLongUncPrefix.Length );
					m_strServer = NextPart( ref strRest, '\\' );
					m_strShare = NextPart( ref strRest, '\\' );
					m_strSubpath = strRest.TrimEnd( '\\' );
					break;
				case ePathFormat.WindowsLocal:
				case ePathFormat.WindowsLocalFQ:
				case ePathFormat.WindowsLocalLong:
				case ePathFormat.WindowsLocalLongFQ:
					if ( strRest.StartsWith( ms_strLongPrefix ) ) {
						strRest = strRest.Substring( ms_strLongPrefix.Length );
					}
					// The drive keeps its root backslash, as in "C:\".
					int iDriveLength = ( strRest.Length > 2 && strRest[2] == '\\' ) ? 3 : 2;
					m_strDrive = strRest.Substring( 0, iDriveLength );
					m_strSubpath = strRest.Substring( iDriveLength ).TrimEnd( '\\' );
					break;
				case ePathFormat.UnixFQ:
					int iColon = strRest.IndexOf( ':' );
					m_strServer = strRest.Substring( 0, iColon );
					m_strSubpath = strRest.Substring( iColon + 1 );
					break;
				default:
					m_strSubpath = strRest;
					break;
			}
		}

		/// <summary>
		/// An empty path of the given format; its parts are set afterwards (see SetUncPathParts).
		/// </summary>
		public Path( ePathFormat eFormat ) {
			m_eFormat = eFormat;
		}

		#endregion

		#region Properties

		public ePathFormat Format {
			get { return m_eFormat; }
		}

		public bool IsUncPath {
			get { return m_eFormat == ePathFormat.Unc || m_eFormat == ePathFormat.UncLong; }
		}

		public bool IsUnixPath {
			get { return m_eFormat == ePathFormat.Unix || m_eFormat == ePathFormat.UnixFQ; }
		}

		public bool HasShare {
			get { return m_strShare.Length != 0; }
		}

		public bool HasSubpath {
			get { return m_strSubpath.Length != 0; }
		}

		/// <summary>The machine's name, empty for a path without one.</summary>
		public string Server {
			get { return m_strServer; }
		}

		public string Share {
			get { return m_strShare; }
		}

		/// <summary>The drive with its root backslash ("C:\"), empty for a path without one.</summary>
		public string Drive {
			get { return m_strDrive; }
		}

		/// <summary>What follows the server and share, or the drive; empty when nothing does.</summary>
		public string Subpath {
			get { return m_strSubpath; }
		}

		public string FullPath {
			get { return GetPath( m_eFormat ); }
		}

		/// <summary>\\server\share without the subpath.</summary>
		public string ServerSharePath {
			get { return @"\\" + m_strServer + @"\" + m_strShare; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the parts of a UNC path; a null share or subpath leaves that part out.
		/// </summary>
		public void SetUncPathParts( string strServer, string strShare, string strSubpath ) {
			m_strServer = strServer == null ? "" : strServer;
			m_strShare = strShare == null ? "" : strShare;
			m_strSubpath = strSubpath == null ? "" : strSubpath.Trim( '\\' );
			m_strDrive = "";
			if ( !IsUncPath ) {
				m_eFormat = ePathFormat.Unc;
			}
		}

		/// <summary>
		/// Puts the parts together in the given format: a UNC format gives \\server\share\subpath, an
		/// NFS format server:/subpath, a local format the drive and subpath.
		/// </summary>
		public string GetPath() {
			return GetPath( m_eFormat );
		}

		public string GetPath( ePathFormat eFormat ) {
			switch ( eFormat ) {
				case ePathFormat.Unc:
				case ePathFormat.UncLong:
					string strUnc = ( eFormat == ePathFormat.Unc ? @"\\" : ms_strLongUncPrefix ) + m_strServer;
					string strTail = m_strShare;
					if ( HasSubpath ) {
						strTail = ( strTail.Length != 0 ? strTail + @"\" : "" ) + m_strSubpath.Replace( '/', '\\' ).Trim( '\\' );
					}
					return strTail.Length != 0 ? strUnc + @"\" + strTail : strUnc;
				case ePathFormat.WindowsLocalLong:
				case ePathFormat.WindowsLocalLongFQ:
					return ms_strLongPrefix + m_strDrive + m_strSubpath;
				case ePathFormat.WindowsLocal:
				case ePathFormat.WindowsLocalFQ:
					return m_strDrive + m_strSubpath;
				case ePathFormat.UnixFQ:
					return m_strServer + ":" + JoinUnix();
				case ePathFormat.Unix:
					return JoinUnix();
				default:
					return m_strSubpath;
			}
		}

		public override string ToString() {
			return FullPath;
		}

		/// <summary>
		/// The format of a path: \\server\... is Unc, \\?\UNC\... UncLong, C:\... WindowsLocalFQ,
		/// C: or C:dir WindowsLocal (with \\?\ before them the Long forms), server:/... UnixFQ, a path
		/// with forward slashes Unix; anything else is Unknown.
		/// </summary>
		public static ePathFormat GetFormat( string strPath ) {
			if ( strPath == null || strPath.Length == 0 ) {
				return ePathFormat.Unknown;
			}
			if ( strPath.StartsWith( ms_strLongUncPrefix, StringComparison.OrdinalIgnoreCase ) ) {
				return strPath.Length > ms_strLongUncPrefix.Length ? ePathFormat.UncLong : ePathFormat.Unknown;
			}
			if ( strPath.StartsWith( ms_strLongPrefix ) ) {
				string strLocal = strPath.Substring( ms_strLongPrefix.Length );
				if ( IsDrive( strLocal ) ) {
					return ( strLocal.Length > 2 && strLocal[2] == '\\' ) ? ePathFormat.WindowsLocalLongFQ : ePathFormat.WindowsLocalLong;
				}
				return ePathFormat.Unknown;
			}
			if ( strPath.StartsWith( @"\\" ) ) {
				return ( strPath.Length > 2 && strPath[2] != '\\' ) ? ePathFormat.Unc : ePathFormat.Unknown;
			}
			if ( IsDrive( strPath ) ) {
				return ( strPath.Length > 2 && strPath[2] == '\\' ) ? ePathFormat.WindowsLocalFQ : ePathFormat.WindowsLocal;
			}
			int iColon = strPath.IndexOf( ":/" );
			if ( iColon > 0 && strPath.IndexOfAny( new char[] { '/', '\\' }, 0, iColon ) == -1 ) {
				return ePathFormat.UnixFQ;
			}
			if ( strPath.IndexOf( '/' ) != -1 && strPath.IndexOf( '\\' ) == -1 && strPath.IndexOf( ':' ) == -1 ) {
				return ePathFormat.Unix;
			}
			return ePathFormat.Unknown;
		}

		#endregion

		#region Helpers

		private static bool IsDrive( string strPath ) {
			return strPath.Length >= 2 && strPath[1] == ':' && Char.IsLetter( strPath[0] ) && ( strPath.Length == 2 || strPath[2] != '/' );
		}

		/// <summary>Takes the text up to the next separator off the front of strRest.</summary>
		private static string NextPart( ref string strRest, char cSeparator ) {
			int iPos = strRest.IndexOf( cSeparator );
			string strPart = iPos == -1 ? strRest : strRest.Substring( 0, iPos );
			strRest = iPos == -1 ? "" : strRest.Substring( iPos + 1 );
			return strPart;
		}

		private string JoinUnix() {
			string strSubpath = m_strSubpath.Replace( '\\', '/' );
			if ( m_strShare.Length != 0 ) {
				strSubpath = "/" + m_strShare + ( strSubpath.Length != 0 ? "/" + strSubpath.TrimStart( '/' ) : "" );
			}
			return strSubpath;
		}

		#endregion
	}
}
