/*
 * Shared remoting contract: an interface with a function and a Notify event, plus a
 * MarshalByRefObject callback sink.
 */
namespace BidirectionalShare
{
	using System;

	public delegate void NotifyCallback(string s);

	public interface ICallsToServer
	{
		string SomeSimpleFunction(int n);
		event NotifyCallback Notify;

	}

	public abstract class NotifyCallbackSink: MarshalByRefObject
	{
		protected abstract void OnNotifyCallback(string s);

		/// <summary>
		/// Logs to the console, then hands the string to the subclass's OnNotifyCallback.
		/// </summary>
		public void FireNotifyCallback(string s)
		{
			Console.WriteLine("Activating callback");
			OnNotifyCallback(s);
		}
    }
}
