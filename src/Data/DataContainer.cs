/// <summary>
/// Holds the one T of the game, made on first use.
/// </summary>
public class DataContainer<T> where T : class, new()
{
	static T data = null;

	public static T Data
	{
		get
		{
			if( data == null ) { data = new T(); }
			return data;
		}
	}
}
