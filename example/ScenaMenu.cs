namespace Przyklad
{
	static class ScenaMenu
	{
		public static void Zbuduj()
		{
		}
	}
}
