/*
 * Declares a sealed, serializable exception with only the three standard Exception constructors
 * and no extra fields, so callers tell it apart by type.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class BackupOperationCanceledException : Exception
	{
		public BackupOperationCanceledException()
		{
		}

		public BackupOperationCanceledException(string message)
			: base(message)
		{
		}

		public BackupOperationCanceledException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
