/// <summary>
/// Helpers for the level's views.
/// </summary>
public class Utils
{
	// Seconds as "mm:ss": 95 gives "01:35".
	public static string ConvertIntToTimeString (int seconds)
	{
		return (seconds / 60).ToString ("00") + ":" + (seconds % 60).ToString ("00");
	}
}
