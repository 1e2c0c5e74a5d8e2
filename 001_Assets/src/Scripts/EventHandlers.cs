namespace NotificationsChambara
{
	/// <summary>
	/// An event with no arguments.
	/// </summary>
	public delegate void EventHandler();

	/// <summary>
	/// An event with one argument.
	/// </summary>
	public delegate void EventHandler<T>(T item);

	/// <summary>
	/// An event with two arguments.
	/// </summary>
	public delegate void EventHandler<T, U>(T item1, U item2);

	/// <summary>
	/// An event with three arguments.
	/// </summary>
	public delegate void EventHandler<T, U, V>(T item1, U item2, V item3);
}
