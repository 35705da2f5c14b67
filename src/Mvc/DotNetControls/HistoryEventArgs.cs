using System.Collections.Specialized;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	/// <summary>
	/// Utility class to get state information when navigating from history.
	/// </summary>
	public class HistoryEventArgs
	{
		/// <summary>
		/// Keeps the given collection itself, so later changes to it show through State.
		/// </summary>
		public HistoryEventArgs(NameValueCollection state)
		{
			State = state;
		}

		public NameValueCollection State { get; private set; }
	}
}
