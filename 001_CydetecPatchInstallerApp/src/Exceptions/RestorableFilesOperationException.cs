/*
 * Public, unsealed exception with the standard constructors, so a catch for this type also catches
 * any subclass derived from it elsewhere.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public class RestorableFilesOperationException : Exception
	{
		public RestorableFilesOperationException()
		{
		}

		public RestorableFilesOperationException(string message)
			: base(message)
		{
		}

		public RestorableFilesOperationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
