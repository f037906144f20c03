/*
 * Public, unsealed exception type with the three standard constructors; because it is not sealed,
 * handlers catching it also receive derived exceptions.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
	[Serializable]
	public class UpgradeComponentOperationException : Exception
	{
		public UpgradeComponentOperationException()
		{
		}

		public UpgradeComponentOperationException(string message)
			: base(message)
		{
		}

		public UpgradeComponentOperationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
