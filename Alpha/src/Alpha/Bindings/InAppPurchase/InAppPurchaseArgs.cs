/*
 * Result object handed to purchase and product-query callbacks. It combines an outcome, an error
 * category and an optional message or exception. Shared static instances cover the fixed outcomes,
 * and factory methods build results that carry text.
 */
using System;

namespace Alpha.Bindings.InAppPurchase
{
	public class InAppPurchaseArgs
	{

		/// <summary>
		/// These four are single shared objects, handed to every callback that reports that
		/// outcome.
		/// </summary>
		public static readonly InAppPurchaseArgs NotInited = new InAppPurchaseArgs(InAppPurchaseResult.Failed, InAppPurchaseErrorType.NotInited);
		public static readonly InAppPurchaseArgs NotSupported = new InAppPurchaseArgs(InAppPurchaseResult.Failed, InAppPurchaseErrorType.NotSupported);
		public static readonly InAppPurchaseArgs Succeeded = new InAppPurchaseArgs(InAppPurchaseResult.Succeeded, InAppPurchaseErrorType.None);
		public static readonly InAppPurchaseArgs Busy = new InAppPurchaseArgs(InAppPurchaseResult.Failed, InAppPurchaseErrorType.Busy);

		public static InAppPurchaseArgs Cancelled(String message = null)
		{
			return new InAppPurchaseArgs(InAppPurchaseResult.Cancelled, InAppPurchaseErrorType.None, message);
		}

		/// <summary>
		/// A failure built from a message alone gets ErrorType Unknown, while Cancelled keeps
		/// ErrorType None.
		/// </summary>
		public static InAppPurchaseArgs Failed(String message = null)
		{
			return new InAppPurchaseArgs(InAppPurchaseResult.Failed, InAppPurchaseErrorType.Unknown, message);
		}

		public static InAppPurchaseArgs Failed(InAppPurchaseErrorType errorType, String message = null)
		{
			return new InAppPurchaseArgs(InAppPurchaseResult.Failed, errorType, message);
		}

		public static InAppPurchaseArgs Failed(InAppPurchaseErrorType type, Exception exception)
		{
			return new InAppPurchaseArgs(InAppPurchaseResult.Failed, type, null, exception);
		}

		public InAppPurchaseResult Result;
		public Exception Exception;
		public InAppPurchaseErrorType ErrorType;
		private String _message;

		protected InAppPurchaseArgs(InAppPurchaseResult result, InAppPurchaseErrorType errorType, String message = null, Exception exception = null)
		{
			Result = result;
			ErrorType = errorType;
			Exception = exception;
			_message = message;
		}

		/// <summary>
		/// Message prefers explicit text, then the exception's message, else null; for example,
		/// Failed(type, ex) stores no text, so Message returns ex.Message.
		/// </summary>
		public String Message
		{
			get
			{
				if (_message != null)
				{
					return _message;
				}
				if (Exception != null)
				{
					return Exception.Message;
				}
				return null;
			}
		}
	}
}
