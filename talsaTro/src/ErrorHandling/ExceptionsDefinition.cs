/*
 * Defines an application exception base that carries an unsigned HRESULT, plus types derived from
 * it that differ from it and from each other only by type. The base appends the HRESULT to Message
 * and stores it in serialization data under "HRESULT". Derived types forward each constructor to
 * the base and add no state, apart from ObjectCommitOperationException, which also saves an object
 * URI and a wrapped exception. A database branch sits under AllatorDatabaseException, so catching
 * that type also catches its six subtypes. Each deserialization constructor reads back the keys
 * its GetObjectData writes, so the two must change together.
 */
namespace talsaTro.ErrorHandling
{
	using System;
	using System.Runtime.Serialization;

	#region AllatorApplicationException
	/// <summary>
	/// ApplicationException supplies the message and inner exception; this class adds only the
	/// HRESULT number.
	/// </summary>
	[Serializable()]
	public class AllatorApplicationException: ApplicationException, ISerializable
	{
		/// <summary>
		/// Leaves the HRESULT at 0 and the message at the framework default.
		/// </summary>
		public AllatorApplicationException () {}

		public AllatorApplicationException( string message ) : base( message ) {} 

		/// <summary>
		/// Apart from deserialization, this is the only base constructor that sets the HRESULT; the
		/// others leave it at 0.
		/// </summary>
		public AllatorApplicationException( string message, UInt32 hr ) : base( message ) { m_HResult = hr; } 

		public AllatorApplicationException( string message, Exception inner ) : base( message, inner ) {} 

		/// <summary>
		/// Flattens ex into text such as "Exception type : System.IO.IOException, Message : disk
		/// full, Source: mscorlib". ex does not become InnerException and its HRESULT is not
		/// copied. A null ex throws NullReferenceException from ex.GetType() while the argument is
		/// built.
		/// </summary>
		public AllatorApplicationException( Exception ex ) : base( string.Format("Exception type : {0}, Message : {1}, Source: {2}", ex.GetType(),ex.Message, ex.Source) ) {}

		/// <summary>
		/// Reads the value GetObjectData stored; data lacking the "HRESULT" key makes GetUInt32
		/// throw SerializationException.
		/// </summary>
		public AllatorApplicationException( SerializationInfo info, StreamingContext context ) : base( info, context ) { m_HResult = info.GetUInt32( "HRESULT" ); }

		public UInt32 HRESULT
		{
			get
			{
				return m_HResult;
			}
		}

		public override void GetObjectData( SerializationInfo info, StreamingContext context ) 
		{ 
			// Base fields are written first and the HRESULT added after, so the deserialization
			// constructor can read it back.
			base.GetObjectData( info, context );
			info.AddValue( "HRESULT", m_HResult );
		}

		public override string Message
		{
            get
            {								
				// Instances of every type in this file gain a second line with the number. Message
				// "Failed" with hr 5 reads "Failed", a newline, then "HResult Value: 5"; without
				// an hr the line shows 0.
				return base.Message +  Environment.NewLine + string.Format("HResult Value: {0}", m_HResult);
            }
		}
		/// <summary>
		/// Protected so subclasses may read or set it; 0 means no code was given.
		/// </summary>
		protected UInt32 m_HResult = 0;

	} 
	#endregion // AllatorApplicationException

	#region GetDbConnectionStringException
	/// <summary>
	/// Adds nothing to the base: each constructor passes its arguments straight through, so only
	/// its type tells it apart.
	/// </summary>
	[Serializable()]
	public class GetDbConnectionStringException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public GetDbConnectionStringException () {}

		public GetDbConnectionStringException( string message ) : base( message ) {} 

		public GetDbConnectionStringException( string message, UInt32 hr ) : base( message, hr ) {} 

		public GetDbConnectionStringException( string message, Exception inner ) : base( message, inner ) {} 

		public GetDbConnectionStringException( Exception ex ) : base( ex ) {}

		public GetDbConnectionStringException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion // GetDbConnectionStringException

	#region OperationFailedException
	/// <summary>
	/// Same shape as the base; the (message, hr) form is the one that sets a non-zero HRESULT.
	/// </summary>
	[Serializable()]
	public class OperationFailedException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public OperationFailedException () {}

		public OperationFailedException( string message ) : base( message ) {} 

		public OperationFailedException( string message, UInt32 hr ) : base( message, hr ) {} 

		public OperationFailedException( string message, Exception inner ) : base( message, inner ) {} 

		public OperationFailedException( Exception ex ) : base( ex ) {}

		public OperationFailedException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion // OperationFailedException

	#region XObjectHasBeenSuperseded
	/// <summary>
	/// Built from another exception, its message becomes that exception's flattened text, as in the
	/// base.
	/// </summary>
	[Serializable()]
	public class XObjectHasBeenSuperseded: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public XObjectHasBeenSuperseded () {}

		public XObjectHasBeenSuperseded( string message ) : base( message ) {} 

		public XObjectHasBeenSuperseded( string message, UInt32 hr ) : base( message, hr ) {} 

		public XObjectHasBeenSuperseded( string message, Exception inner ) : base( message, inner ) {} 

		public XObjectHasBeenSuperseded( Exception ex ) : base( ex ) {}

		public XObjectHasBeenSuperseded( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion // XObjectHasBeenSuperseded

	#region XApplicationShutdown
	/// <summary>
	/// Its serialization constructor relies on the base to restore the HRESULT, since no further
	/// fields are stored.
	/// </summary>
	[Serializable()]
	public class XApplicationShutdown: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public XApplicationShutdown () {}

		public XApplicationShutdown( string message ) : base( message ) {} 

		public XApplicationShutdown( string message, UInt32 hr ) : base( message, hr ) {} 

		public XApplicationShutdown( string message, Exception inner ) : base( message, inner ) {} 

		public XApplicationShutdown( Exception ex ) : base( ex ) {}

		public XApplicationShutdown( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region XRecoverable
	/// <summary>
	/// An error after which the caller may go on: the request failed, the process is sound.
	/// </summary>
	[Serializable()]
	public class XRecoverable: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public XRecoverable () {}

		/// <summary>
		/// Message still gains the HResult line, here showing 0.
		/// </summary>
		public XRecoverable( string message ) : base( message ) {} 

		public XRecoverable( string message, UInt32 hr ) : base( message, hr ) {} 

		public XRecoverable( string message, Exception inner ) : base( message, inner ) {} 

		public XRecoverable( Exception ex ) : base( ex ) {}

		public XRecoverable( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion // XRecoverable

	#region GetMachineSharesException
	/// <summary>
	/// Differs only by type; a catch for AllatorApplicationException also receives it.
	/// </summary>
	[Serializable()]
	public class GetMachineSharesException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public GetMachineSharesException () {}
		public GetMachineSharesException( string message ) : base( message ) {} 
		public GetMachineSharesException( string message, UInt32 hr ) : base( message, hr ) {} 
		public GetMachineSharesException( string message, Exception inner ) : base( message, inner ) {} 

		public GetMachineSharesException( Exception ex ) : base( ex ) {}

		public GetMachineSharesException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion 

	#region ListExportsException
	/// <summary>
	/// Built with (message, inner), it keeps the inner exception as InnerException, unlike the
	/// (Exception) form.
	/// </summary>
	[Serializable()]
	public class ListExportsException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public ListExportsException () {}
		public ListExportsException( string message ) : base( message ) {} 
		public ListExportsException( string message, UInt32 hr ) : base( message, hr ) {} 
		public ListExportsException( string message, Exception inner ) : base( message, inner ) {} 

		public ListExportsException( Exception ex ) : base( ex ) {}

		public ListExportsException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region ListDirectoriesException
	/// <summary>
	/// Carries no data beyond the base message and HRESULT.
	/// </summary>
	[Serializable()]
	public class ListDirectoriesException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public ListDirectoriesException () {}
		public ListDirectoriesException( string message ) : base( message ) {} 
		public ListDirectoriesException( string message, UInt32 hr ) : base( message, hr ) {} 
		public ListDirectoriesException( string message, Exception inner ) : base( message, inner ) {} 

		public ListDirectoriesException( Exception ex ) : base( ex ) {}

		public ListDirectoriesException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region GetDomainInfoException
	/// <summary>
	/// Round-trips through serialization with just the base fields, the HRESULT included.
	/// </summary>
	[Serializable()]
	public class GetDomainInfoException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public GetDomainInfoException () {}
		public GetDomainInfoException( string message ) : base( message ) {} 
		public GetDomainInfoException( string message, UInt32 hr ) : base( message, hr ) {} 
		public GetDomainInfoException( string message, Exception inner ) : base( message, inner ) {} 

		public GetDomainInfoException( Exception ex ) : base( ex ) {}

		public GetDomainInfoException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion // GetDomainInfoException

	#region ReadOnlyPropertySpecifiedException
	/// <summary>
	/// Forwards all six constructors unchanged to AllatorApplicationException.
	/// </summary>
	[Serializable()]
	public class ReadOnlyPropertySpecifiedException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public ReadOnlyPropertySpecifiedException () {}
		public ReadOnlyPropertySpecifiedException( string message ) : base( message ) {} 
		public ReadOnlyPropertySpecifiedException( string message, UInt32 hr ) : base( message, hr ) {} 
		public ReadOnlyPropertySpecifiedException( string message, Exception inner ) : base( message, inner ) {} 

		public ReadOnlyPropertySpecifiedException( Exception ex ) : base( ex ) {}

		public ReadOnlyPropertySpecifiedException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region ObjectCommitOperationException
	/// <summary>
	/// Pairs an object URI with another exception. The message is flattened from ex. The wrapped
	/// exception is kept in AllatorException only when it is a AllatorApplicationException;
	/// otherwise that property is null.
	/// </summary>
	[Serializable()]
	public class ObjectCommitOperationException: AllatorApplicationException 
	{
		/* Wrapper around Allator Exception */
		/* A simple serializable exception */ 
		public ObjectCommitOperationException () {}
		public ObjectCommitOperationException( string strUri, Exception ex ) : base( ex ) 
		{
			// strUri is stored as given, including null. ex must not be null, because the base
			// constructor calls ex.GetType().
			m_Uri		= strUri;
			if( ex is AllatorApplicationException )
				m_Exception	= (AllatorApplicationException)ex;
		} 

		/// <summary>
		/// Reads the entries GetObjectData writes. "AllatorException" may hold null.
		/// </summary>
		public ObjectCommitOperationException( SerializationInfo info, StreamingContext context ) : base( info, context ) 
		{
			m_Uri		= (string)info.GetValue( "ObjectUri", typeof(string) );
			// The cast needs the stored object to be an AllatorApplicationException or null;
			// GetValue throws when a key is absent.
			m_Exception	= (AllatorApplicationException)info.GetValue( "AllatorException", typeof(AllatorApplicationException) );
		}

		public string ObjectUri
		{
			get
			{
				return m_Uri;
			}
		}

		public AllatorApplicationException AllatorException
		{
			get
			{
				return m_Exception;
			}
		}

		public override void GetObjectData( SerializationInfo info, StreamingContext context ) 
		{ 
			// Base data goes first, then both extra entries. m_Exception is written even when
			// null, so the reading constructor finds the key.
			base.GetObjectData( info, context );
			info.AddValue( "ObjectUri", m_Uri );
			info.AddValue( "AllatorException", m_Exception );
		}

		/// <summary>
		/// Defaults for the parameterless constructor: an empty URI and no wrapped exception.
		/// </summary>
		protected string	m_Uri = string.Empty;
		protected AllatorApplicationException	m_Exception = null;
	} 
	#endregion

	#region AllatorDatabaseException
	/// <summary>
	/// Root of the database branch; the six types after it derive from this one rather than
	/// directly from the base.
	/// </summary>
	[Serializable()]
	public class AllatorDatabaseException: AllatorApplicationException 
	{
		/* A simple serializable exception */ 
		public AllatorDatabaseException () {}
		public AllatorDatabaseException( string message ) : base( message ) {} 
		public AllatorDatabaseException( string message, UInt32 hr ) : base( message, hr ) {} 
		public AllatorDatabaseException( string message, Exception inner ) : base( message, inner ) {} 

		public AllatorDatabaseException( Exception ex ) : base( ex ) {}

		public AllatorDatabaseException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region SingleRecordInsertionException
	/// <summary>
	/// Caught by handlers for AllatorDatabaseException as well as AllatorApplicationException.
	/// </summary>
	[Serializable()]
	public class SingleRecordInsertionException: AllatorDatabaseException 
	{
		/* A simple serializable exception */ 
		public SingleRecordInsertionException () {}
		public SingleRecordInsertionException( string message ) : base( message ) {} 
		public SingleRecordInsertionException( string message, UInt32 hr ) : base( message, hr ) {} 
		public SingleRecordInsertionException( string message, Exception inner ) : base( message, inner ) {} 

		public SingleRecordInsertionException( Exception ex ) : base( ex ) {}

		public SingleRecordInsertionException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region SingleRecordUpdateException
	/// <summary>
	/// Same forwarding constructors as its siblings; only the type differs.
	/// </summary>
	[Serializable()]
	public class SingleRecordUpdateException: AllatorDatabaseException 
	{
		/* A simple serializable exception */ 
		public SingleRecordUpdateException () {}
		public SingleRecordUpdateException( string message ) : base( message ) {} 
		public SingleRecordUpdateException( string message, UInt32 hr ) : base( message, hr ) {} 
		public SingleRecordUpdateException( string message, Exception inner ) : base( message, inner ) {} 

		public SingleRecordUpdateException( Exception ex ) : base( ex ) {}

		public SingleRecordUpdateException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region DatabaseReadValuesFromBOFRecordException
	/// <summary>
	/// Adds no fields, so the inherited GetObjectData covers its serialization.
	/// </summary>
	[Serializable()]
	public class DatabaseReadValuesFromBOFRecordException: AllatorDatabaseException 
	{
		/* A simple serializable exception */ 
		public DatabaseReadValuesFromBOFRecordException () {}
		public DatabaseReadValuesFromBOFRecordException( string message ) : base( message ) {} 
		public DatabaseReadValuesFromBOFRecordException( string message, UInt32 hr ) : base( message, hr ) {} 
		public DatabaseReadValuesFromBOFRecordException( string message, Exception inner ) : base( message, inner ) {} 

		public DatabaseReadValuesFromBOFRecordException( Exception ex ) : base( ex ) {}

		public DatabaseReadValuesFromBOFRecordException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region DatabaseReadValuesFromEOFRecordException
	/// <summary>
	/// Constructed from another exception, it gets the flattened message and keeps no inner
	/// exception.
	/// </summary>
	[Serializable()]
	public class DatabaseReadValuesFromEOFRecordException: AllatorDatabaseException 
	{
		/* A simple serializable exception */ 
		public DatabaseReadValuesFromEOFRecordException () {}
		public DatabaseReadValuesFromEOFRecordException( string message ) : base( message ) {} 
		public DatabaseReadValuesFromEOFRecordException( string message, UInt32 hr ) : base( message, hr ) {} 
		public DatabaseReadValuesFromEOFRecordException( string message, Exception inner ) : base( message, inner ) {} 

		public DatabaseReadValuesFromEOFRecordException( Exception ex ) : base( ex ) {}

		public DatabaseReadValuesFromEOFRecordException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region DeleteOnRecordNotCommitedException
	/// <summary>
	/// Its HRESULT is 0 unless the (message, hr) constructor is used.
	/// </summary>
	[Serializable()]
	public class DeleteOnRecordNotCommitedException: AllatorDatabaseException 
	{
		/* A simple serializable exception */ 
		public DeleteOnRecordNotCommitedException () {}
		public DeleteOnRecordNotCommitedException( string message ) : base( message ) {} 
		public DeleteOnRecordNotCommitedException( string message, UInt32 hr ) : base( message, hr ) {} 
		public DeleteOnRecordNotCommitedException( string message, Exception inner ) : base( message, inner ) {} 

		public DeleteOnRecordNotCommitedException( Exception ex ) : base( ex ) {}

		public DeleteOnRecordNotCommitedException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

	#region WriteOperationOnReadOnlyTableException
	/// <summary>
	/// Forwards every constructor to AllatorDatabaseException and defines nothing else.
	/// </summary>
	[Serializable()]
	public class WriteOperationOnReadOnlyTableException: AllatorDatabaseException 
	{
		/* A simple serializable exception */ 
		public WriteOperationOnReadOnlyTableException () {}
		public WriteOperationOnReadOnlyTableException( string message ) : base( message ) {} 
		public WriteOperationOnReadOnlyTableException( string message, UInt32 hr ) : base( message, hr ) {} 
		public WriteOperationOnReadOnlyTableException( string message, Exception inner ) : base( message, inner ) {} 

		public WriteOperationOnReadOnlyTableException( Exception ex ) : base( ex ) {}

		public WriteOperationOnReadOnlyTableException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
	} 
	#endregion

}
