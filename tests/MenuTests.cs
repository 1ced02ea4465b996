using UnityEngine;
using Xunit;

// The main menu's jobs (scene 0), played through.
public class MenuTests
{
	[Fact]
	public void BootShowsLivesLabelsPricesAndMap()
	{
		Play.Scene(0);
		Assert.Equal("5", Play.Text("_HeartDisplay"));
		Assert.Equal("MUSIC ON", Play.Text("_MusicText"));
		Assert.Equal("SOUNDS ON", Play.Text("_SoundText"));
		Assert.Equal("USD 1.99", Play.Text("_Refill3PurchaseText"));
		Assert.True(Play.Printed("Sound: MenuTrack002"));
		Assert.NotNull(Engine.Find("Level_45"));
		Assert.NotNull(Engine.Find("_RestoreButton"));
		Play.NoExceptions();
	}
}
