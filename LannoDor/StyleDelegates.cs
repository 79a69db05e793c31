namespace LannoDor
{
	public delegate void LoadStyleDelegate();

	public delegate void EventInvoker<T>(object sender, T e);
}
