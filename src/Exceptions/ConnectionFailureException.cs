using System;

namespace SyteVia.API.Common.Exceptions
{
	/// <summary>
	/// 	<para>
	/// Exception class to raise an exception when an attempt to establish
	/// connection with the server fails.
	/// </para>
	/// </summary>
	public class ConnectionFailureException : System.SystemException
	{
		/// <summary>
		/// 	<para>
		/// Initializes a new instance of the
		/// <see cref = "ConnectionFailureException">ConnectionFailureException</see>
		/// class.
		/// </para>
		/// </summary>
		public ConnectionFailureException()
		{
		}

		/// <summary>
		/// 	<para>
		/// Initializes a new instance of the
		/// <see cref = "ConnectionFailureException">ConnectionFailureException</see>
		/// class with the specified message.
		/// </para>
		/// </summary>
		/// <param name = "message">
		/// 	The message that describes the error.
		/// </param>
		public ConnectionFailureException(string message) : base(message)
		{
		}

		/// <summary>
		/// 	<para>
		/// Initializes a new instance of the
		/// <see cref = "ConnectionFailureException">ConnectionFailureException</see>
		/// class with the specified message and inner exception.
		/// </para>
		/// </summary>
		/// <param name = "message">
		/// 	The message that describes the error.
		/// </param>
		/// <param name = "innerException">
		/// 	The exception that is the cause of the current exception. If the <paramref name = "innerException" /> parameter
		/// is not a null reference, the current exception is raised in a <see langword = "catch" />
		/// block that handles the inner exception. 
		/// </param>
		public ConnectionFailureException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// 	<para>
		/// Initializes a new instance of the
		/// <see cref = "ConnectionFailureException">ConnectionFailureException</see>
		/// class with the specified serialization information and streaming context.
		/// This function is used in deserializing an exception upon boundary crossing.
		/// </para>
		/// </summary>
		/// <param name = "info">
		/// 	The data needed to serialize or deserialize an object.
		/// </param>
		/// <param name = "context">
		/// 	The source and destination of a particular serialized stream.
		/// </param>
		protected ConnectionFailureException(System.Runtime.Serialization.SerializationInfo info,
		                                     System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
