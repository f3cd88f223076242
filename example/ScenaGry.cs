namespace Przyklad
{
	static class ScenaGry
	{
		public static void Zbuduj()
		{
		}
	}
}
