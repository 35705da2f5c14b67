/*
 * Holds one exception, set by the constructor and read-only to callers afterwards.
 */
using System;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	public class AsyncPostBackErrorEventArgs
	{
		public Exception Exception { get; private set; }

		public AsyncPostBackErrorEventArgs(Exception exception)
		{
			this.Exception = exception;
		}
	}
}
