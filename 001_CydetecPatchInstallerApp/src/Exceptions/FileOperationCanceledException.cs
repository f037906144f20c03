/*
 * Declares a sealed, serializable exception type with no fields of its own, built only through the
 * three constructors Exception already offers.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class FileOperationCanceledException : Exception
	{
		public FileOperationCanceledException()
		{
		}

		public FileOperationCanceledException(string message)
			: base(message)
		{
		}

		public FileOperationCanceledException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
