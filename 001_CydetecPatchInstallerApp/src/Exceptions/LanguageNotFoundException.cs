/*
 * Sealed, serializable exception that stores only what Exception stores, a message and an optional
 * inner exception, through three forwarding constructors.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public sealed class LanguageNotFoundException : Exception
	{
		public LanguageNotFoundException()
		{
		}

		public LanguageNotFoundException(string message)
			: base(message)
		{
		}

		public LanguageNotFoundException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
