/*
 * Sealed, serializable exception carrying nothing beyond Exception's message and inner exception;
 * catch blocks match it by type.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class CopyOperationException : Exception
	{
		public CopyOperationException()
		{
		}

		public CopyOperationException(string message)
			: base(message)
		{
		}

		public CopyOperationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
