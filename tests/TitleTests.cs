/*
 * Steps the Title scene to check the order of its panels: the day's notice, then the daily bonus,
 * and on a later load the ads or a promotion. A panel counts as on screen when its x is 320.
 */
using UnityEngine;
using Xunit;

/// <summary>The title boot, run through the host's Title scene.</summary>
public class TitleTests : GameTest
{
	static bool OnScreen(string panel) { return GameObject.Find(panel).transform.position.x == 320; }

	static bool AdsShown()
	{
		// Ads count as shown only when both the icon and the top web view are visible.
		return GameObject.Find("AdNendIcon").GetComponent<NendAdIcon>().shown
			&& GameObject.Find("WebViewObjectTop").GetComponent<WebViewObject>().visible;
	}

	[Fact]
	public void TheDaysNoticeThenTheBonusThenOnALaterRunTheAds()
	{
		Host.Start("Title");
		Engine.Frames(30);

		Assert.True(OnScreen("Notification"));
		Assert.NotNull(GameObject.Find("webViewObjectNotification"));
		Assert.False(AdsShown());

		Host.Run("send Notification Close");
		Engine.Frames(30);

		Assert.False(OnScreen("Notification"));
		Assert.True(OnScreen("Bonus"));
		// The bonus picks a type from 1 to 6, with a count of 100.
		Assert.InRange(Crypt.GetInt("BonusType"), 1, 6);
		Assert.Equal(100, Crypt.GetInt("BonusCount"));
		Assert.False(AdsShown());
		Engine.Frames(200);
		Assert.False(OnScreen("Bonus"));

		Application.LoadLevel("Title");
		Engine.Frames(30);

		Assert.False(OnScreen("Notification"));
		Assert.False(OnScreen("Bonus"));
		Assert.True(AdsShown());
	}

	[Fact]
	public void EachDaysBonusGoesToACharacterThePlayerHasAndLevelupCreditsIt()
	{
		Host.Start("Title");
		Crypt.SetString("aniMission", "complete");
		Engine.Frames(30);
		Host.Run("send Notification Close");
		for (int day = 0; day < 12; day++)
		{
			Engine.Frames(30);
			// With aniMission complete, the bonus goes only to type 1 or 4; clearing lastBonusDate
			// lets each reload draw a new day's bonus.
			Assert.Contains(Crypt.GetInt("BonusType"), new[] { 1, 4 });
			Crypt.SetString("lastBonusDate", string.Empty);
			Application.LoadLevel("Title");
		}
		Application.LoadLevel("Levelup");
		Engine.Frames(600);
		// Levelup credits the 100 to one of those two characters.
		Assert.Equal(100, Crypt.GetInt("c1total") + Crypt.GetInt("c4total"));
	}

	[Fact]
	public void ThePromotionShowsOnlyWhenItsPackageAndRateAreSet()
	{
		Host.Start("Title");
		Engine.Frames(30);
		Host.Run("send Notification Close");
		Engine.Frames(30);
		// A rate with no package shows no promotion, and a package with rate 0 shows none either;
		// with both set it shows and the ads stay hidden.
		Crypt.SetInt("actadRate", 10);
		Application.LoadLevel("Title");
		Engine.Frames(30);
		Assert.False(OnScreen("ActAd"));
		Assert.True(AdsShown());

		Crypt.SetString("actadPackage", "example.other.app");
		Crypt.SetInt("actadRate", 0);
		Application.LoadLevel("Title");
		Engine.Frames(30);
		Assert.False(OnScreen("ActAd"));

		Crypt.SetInt("actadRate", 10);
		Application.LoadLevel("Title");
		Engine.Frames(30);
		Assert.True(OnScreen("ActAd"));
		Assert.False(AdsShown());
	}
}
