/*
 * Helpers that invoke a delegate with zero to three arguments only when it has subscribers, so
 * callers can raise events without their own null check.
 */
namespace NotificationsChambara
{
	public class Notifier
	{
		public Notifier ()
		{}
		
		public static void SendEventNotification(EventHandler eventHandler)
		{
			if (eventHandler != null) 
			{
				// Subscribers run synchronously on the caller's thread, and any exception they
				// throw reaches the caller.
				eventHandler();
			}
		}
		
		public static void SendEventNotification<T>(EventHandler<T> eventHandler, T item)
		{
			if (eventHandler != null) 
			{
				eventHandler(item);
			}
		}
		
		public static void SendEventNotification<T,U>(EventHandler<T,U> eventHandler, T item1, U item2)
		{
			if (eventHandler != null) 
			{
				eventHandler(item1, item2);
			}
		}
        
		public static void SendEventNotification<T,U,V>(EventHandler<T,U,V> eventHandler, T item1, U item2, V item3)
		{
			if (eventHandler != null) 
			{
				eventHandler(item1, item2, item3);
			}
		}
	}
}
