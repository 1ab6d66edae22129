/// <summary>
/// Returns the given URL unchanged for every device.
/// </summary>
public class VideoUrlQuality
{
	public static string GetQualityForDevice(string videoUrl)
	{
		return videoUrl;
	}
}
