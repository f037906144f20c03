/*
 * Declares a sealed, serializable exception type whose constructors pass their message and inner
 * exception unchanged to the Exception base class.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class RemoveOperationException : Exception
	{
		public RemoveOperationException()
		{
		}

		public RemoveOperationException(string message)
			: base(message)
		{
		}

		public RemoveOperationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
