using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Testy
{
	/// <summary>Rules of src/ that the menu, editor and game rest on and that need no scene.</summary>
	public class ZasadyTest
	{
		[Fact]
		public void CzasGryWMinutachIZPowrotem()
		{
			var panel = new Panel();
			Assert.Equal(new[] { "01", "15", "50" }, panel.PrzeliczNaMinuty(75.5f));
			Assert.Equal(new[] { "00", "00", "00" }, panel.PrzeliczNaMinuty(0));
			Assert.Equal(75.5f, panel.PrzeliczNaDziesietne(new[] { 1, 15, 50 }), 3);
		}

		[Fact]
		public void PustePolaLiczaSieJakoZero()
		{
			Assert.Equal(new[] { 1, 0, 3 }, Edytor.ZwrocTablicaInt("1::3".Split(':'), 0));
			Assert.Equal(new[] { 1, 0 }, Edytor.ZwrocTablicaInt("1::3".Split(':'), 2));
		}
	}
}
