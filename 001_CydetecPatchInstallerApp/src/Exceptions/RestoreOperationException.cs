/*
 * Sealed, serializable exception adding no members; its three constructors forward an optional
 * message and inner exception to Exception unchanged.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class RestoreOperationException : Exception
	{
		public RestoreOperationException()
		{
		}

		public RestoreOperationException(string message)
			: base(message)
		{
		}

		public RestoreOperationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
