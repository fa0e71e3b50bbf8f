/*
 * Stand-in for the power-up kit's Singleton<T>: one instance of a plain class per type, made on
 * first use.
 */
public class Singleton<T> where T : class, new()
{
	static readonly object syncRoot = new object();
	static T instance;

	public static T Instance
	{
		get
		{
			lock (syncRoot)
			{
				if (instance == null) instance = new T();
				return instance;
			}
		}
	}
}
