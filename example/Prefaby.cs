namespace Przyklad
{
	static class Prefaby
	{
		public static void Zarejestruj()
		{
		}
	}
}
