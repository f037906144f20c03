/*
 * Internal, unsealed exception with the standard three constructors; it is visible only inside
 * this assembly, and subclasses would match its catch blocks.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	internal class InstallationFilesNotFoundException : Exception
	{
		public InstallationFilesNotFoundException()
		{
		}

		public InstallationFilesNotFoundException(string message)
			: base(message)
		{
		}

		public InstallationFilesNotFoundException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
