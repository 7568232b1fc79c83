/*
 * Opens the coin shop from a fresh account's game list and buys its first pack, with Billing
 * answering paid only around that one purchase.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The coin shop: packs are paid through billing, which answers unpaid unless a test says so.
/// </summary>
public class CoinShopTests
{
	static Game SignedIn()
	{
		Game game = new Game();
		AccountTests.SignUp(game, "c" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com");
		game.Run("wait 0.5");
		return game;
	}

	[Fact]
	public void HeaderOpensTheShopAndBackReturnsToTheList()
	{
		Game game = SignedIn();
		string shop = game.Run("tap 220 195\nwait 0.5\nscreen");
		Assert.True(Game.Get<CoinPurchaseUI>().enabled);
		Assert.Contains("500 Coins", shop);
		Assert.Contains("$0.99", shop);
		Assert.Equal("CoinPurchaseUI", HeaderMenuUI.Menustack[HeaderMenuUI.Menustack.Count - 1]);

		game.Run("key Escape\nwait 0.5");
		Assert.False(Game.Get<CoinPurchaseUI>().enabled);
		Assert.True(Game.Get<GameSelectionUI>().enabled);
	}

	[Fact]
	public void UnpaidPurchaseKeepsCoinsAndPaidOneStoresThem()
	{
		Game game = SignedIn();
		game.Run("tap 220 195\nwait 0.5\ntap 600 432\nwait 0.5");
		Assert.Contains("The purchase did not go through.", game.Screen());
		Assert.Equal(100, PlayerPrefs.GetInt("UserCoins"));

		Billing.AnswerPaid(true);
		try
		{
			game.Run("tap 358 755\nwait 0.5\ntap 600 432\nwait 0.5");
		}
		finally
		{
			// Reset in finally so that later tests get unpaid answers again even if this purchase
			// throws.
			Billing.AnswerPaid(false);
		}
		// 100 + 500 = 600 coins, and reloading the list afterwards must not bring back the old
		// total.
		Assert.Equal(600, PlayerPrefs.GetInt("UserCoins"));
		Assert.Contains("sound: Sounds/coingold", game.Out.ToString());

		game.Run("key Escape\nwait 0.5");
		Game.Get<GameSelectionUI>().SendMessage("refreshList");
		game.Run("wait 0.2");
		Assert.Equal(600, PlayerPrefs.GetInt("UserCoins"));
	}
}
