/*
 * Provides a sealed, serializable exception type with the usual empty, message, and
 * message-plus-inner constructors, each forwarding straight to Exception.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class ComponentNotInstalledException : Exception
	{
		public ComponentNotInstalledException()
		{
		}

		public ComponentNotInstalledException(string message)
			: base(message)
		{
		}

		public ComponentNotInstalledException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
