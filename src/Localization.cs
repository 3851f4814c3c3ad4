/// <summary>
/// The keys are the English texts the screens show; this build ships English only.
/// </summary>
public class Localization
{
	public static string Get(string key)
	{
		return key;
	}
}
