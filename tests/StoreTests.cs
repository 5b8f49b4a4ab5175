/*
 * Checks the main menu's store against saved coins: the coin label, locked and cost labels, buying
 * power-up levels and buying an extra life. Each test starts from fresh progress, saves coins with
 * SaveCoins before Start, then clicks menu items and reads labels, saved player data and local
 * data.
 */
using Script.Data;
using Script.Data.Types;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
	public StoreTests() => TestScene.NewProgress();

	[Fact]
	public void TheStartOpensTheMainMenuWithTheSavedCoins()
	{
		TestScene.SaveCoins(1250);
		TestScene.Start();
		Assert.Equal(GameState.Menu, Main.State);
		// N0 groups thousands, so 1250 coins read 1,250.
		Assert.Equal("1,250", TestScene.Text("MainMenu/PanelCoins/TextCoins"));
		Assert.Equal("Unlocks in 100m", TestScene.Text("MainMenu/Powerups/Magnet/Locked"));
		Assert.Equal("150", TestScene.Text("MainMenu/Powerups/PowerSuit/Cost"));
	}

	[Fact]
	public void TooFewGemsHighlightTheCoinsAndBuyNothing()
	{
		// 50 coins are too few for the magnet: its level stays 0, coins stay 50, and the coin
		// label turns red (red 1, green below 0.5).
		TestScene.SaveCoins(50, 350);
		TestScene.Start();
		TestScene.Click("MainMenu/Powerups/Magnet");
		Assert.Equal(0, LocalData.GetPowerupLevel(PowerupType.Magnet));
		Assert.Equal(50, PlayerData.Load().Coins);
		Assert.Equal(1f, TestScene.Find("MainMenu/PanelCoins/TextCoins").GetComponent<Text>().color.r);
		Assert.True(TestScene.Find("MainMenu/PanelCoins/TextCoins").GetComponent<Text>().color.g < 0.5f);
	}

	[Fact]
	public void EnoughGemsUpgradeAnUnlockedPowerupAndSaveTheRest()
	{
		TestScene.SaveCoins(400, 350);
		TestScene.Start();
		// The drone is still locked, so clicking it buys nothing and the coins stay at 400.
		Assert.Equal("Unlocks in 250m", TestScene.Text("MainMenu/Powerups/Drone/Locked"));
		TestScene.Click("MainMenu/Powerups/Drone");
		Assert.Equal(0, LocalData.GetPowerupLevel(PowerupType.Drone));
		Assert.Equal("400", TestScene.Text("MainMenu/PanelCoins/TextCoins"));
		// Two magnet buys cost 350 in all, leaving 50 of 400; the level reads 2 of 3 and the next
		// cost 500.
		TestScene.Click("MainMenu/Powerups/Magnet");
		TestScene.Click("MainMenu/Powerups/Magnet");
		Assert.Equal("Level 2/3", TestScene.Text("MainMenu/Powerups/Magnet/Level"));
		Assert.Equal("500", TestScene.Text("MainMenu/Powerups/Magnet/Cost"));
		Assert.Equal("50", TestScene.Text("MainMenu/PanelCoins/TextCoins"));
		Assert.Equal(50, PlayerData.Load().Coins);
		// LoadData re-reads storage to prove the level, total gems spent and purchase count were
		// saved.
		LocalData.LoadData();
		Assert.Equal(2, LocalData.GetPowerupLevel(PowerupType.Magnet));
		Assert.Equal(350, LocalData.data.totalGemsSpent);
		Assert.Equal(2, LocalData.data.totalPowerupsBought);
	}

	[Fact]
	public void AnExtraLifeIsPaidAndTheNextRunStartsWithIt()
	{
		TestScene.SaveCoins(400);
		TestScene.Start();
		// The extra life costs 300 here, taking 400 coins down to 100.
		TestScene.Click("MainMenu/ExtraLife");
		Assert.Equal("100", TestScene.Text("MainMenu/PanelCoins/TextCoins"));
		Assert.Equal(1, PlayerData.Load().ExtraLives);

		// Starting a run moves the saved extra life onto the runner and sets the saved count to 0.
		var runner = TestScene.Play();
		Assert.True(runner.powerupController.isExtraLife);
		Assert.True(TestScene.Find("GameHud/Controller/ExtraLifeIndicator/Indicator/Content").gameObject.activeSelf);
		Assert.Equal(0, PlayerData.Load().ExtraLives);
	}
}
