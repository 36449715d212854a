/*
 * Exception type with the three standard constructors, each passing its arguments straight to
 * System.Exception.
 */
using System;
  
namespace Telviren.SDK.Data.Types
{
	public class FractionException : Exception
	{
		public FractionException()
			: base() { }
		
		public FractionException(string Message)
			: base(Message) { }
		 
		public FractionException(string Message, Exception InnerException)
			: base(Message, InnerException) { }

	}
}
