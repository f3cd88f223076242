namespace Przyklad
{
	static class ScenaEdytora
	{
		public static void Zbuduj()
		{
		}
	}
}
