namespace LegacySystem.IO
{
	public class File
	{
	}
}
