/*
 * Defines a sealed, serializable exception that adds no data, keeping only a message and an
 * optional inner exception passed to Exception.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Exceptions
{
  [Serializable]
  public sealed class BackupOperationException : Exception
  {
    public BackupOperationException()
    {
    }

    public BackupOperationException(string message)
      : base(message)
    {
    }

    public BackupOperationException(string message, Exception inner)
      : base(message, inner)
    {
    }
  }
}
