/*
 * Exercises the store and the hearts. It covers jewel packs bought through the Android pay call,
 * jewels exchanged for coins in both the home store and the race's store, and gift codes redeemed
 * at the server. It also covers hearts that refill with time, are bought with jewels, or are given
 * once in a timed window. Home loads the home page, marks the tutorial as done and opens the
 * store, waiting 0.3 s for it to show. Most tests then click buttons by name and read gold, jewels
 * and Power from CurrentPlayerInfo along with the header and timer labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : World
{
	void Home ()
	{
		Assert.NotNull (Server);
		RegisterHomePage (services: false);
		LoadHomePage ();
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		UICamera.Click (home.store);
		Engine.Run (0.3f);
	}

	[Fact]
	public void J31_JewelPacksGoThroughTheAppStoreWhichAnswersUnpaid ()
	{
		Home ();
		Assert.True (store.gameObject.activeSelf);
		Assert.NotNull (GameObject.Find ("EventListener"));
		// The first pay answer is unpaid: no jewels are added, and the failure is logged with the
		// product id.
		Click (store.jewelList, "pay1");
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		// The pay call carries the product title, id and price as strings.
		object[] pay = AndroidJavaObject.CallsOf ("doPay").Single ();
		Assert.Equal (new object[] { "doPay", "200 jewels", "jewel_200", "0.99" }, pay);
		Assert.Contains ("Log: Pay failed: jewel_200", Engine.Log);

		// Only the next pay is answered as paid, so pay1 adds 200 jewels while the following pay2
		// adds none.
		AndroidJavaObject.AnswerNextPayPaid ();
		Click (store.jewelList, "pay1");
		Assert.Equal (200, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("200", store.playerJewels.text);
		Click (store.jewelList, "pay2");
		Assert.Equal (200, GameDataManger.CurrentPlayerInfo.jewels);
		// The price lookup returns an empty string for an unknown product.
		Assert.Equal ("6", ProductProperties.GetPruductPriceForCNY ("jewel_200"));
		Assert.Equal ("", ProductProperties.GetPruductPriceForCNY ("none"));
		AssertNoErrors ();
	}

	[Fact]
	public void J31_JewelsAreExchangedForCoinsAtTheirRates ()
	{
		Home ();
		// With no jewels the exchange opens the failed dialog and adds no gold.
		Click (store.coinsList, "CoinsGet1");
		Assert.True (dialog.failedDialog.activeSelf);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.gold);
		Yes (dialog.failedDialog);
		GameDataManger.CurrentPlayerInfo.jewels = 600;
		// From 600 jewels, CoinsGet2 takes 500 for 20000 coins and CoinsGet1 then takes 100 for
		// 4000, leaving 24000 coins and no jewels.
		Click (store.coinsList, "CoinsGet2");
		Assert.Equal (20000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (100, GameDataManger.CurrentPlayerInfo.jewels);
		Click (store.coinsList, "CoinsGet1");
		Assert.Equal (24000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		// JewelGet1 opens the pay dialog rather than paying at once.
		Click (store.jewelList, "JewelGet1");
		Assert.True (dialog.payDialog.activeSelf);

		// The arrow scrolls the list a page down, where only the up arrow shows.
		Click (store, "CoinsDown");
		Engine.Run (0.5f);
		Assert.True (store.coinsUp.activeSelf && !store.coinsDown.activeSelf);
	}

	[Fact]
	public void J31_InARaceTheFinishPanelOpensTheStoreWhereJewelsBuyCoins ()
	{
		GameDataManger.CurrentPlayerInfo.jewels = 150;
		Configs ();
		RacePrefabs (3);
		StartRace (3);
		Go ();
		CrossFinishLine ();
		// 3.6 s after the finish, the finished panel's AddCoins opens the race's own store, held
		// in gui.storeUI.
		Engine.Run (3.6f);
		Click (finished, "AddCoins");
		Engine.Run (0.3f);
		StoreUI raceStore = gui.storeUI.GetComponent<StoreUI> ();
		Assert.True (raceStore.gameObject.activeSelf);
		Assert.Equal ("150", raceStore.playerJewels.text);
		int gold = GameDataManger.CurrentPlayerInfo.gold;
		// 150 jewels cover one 100-jewel exchange, leaving 50; the second CoinsGet1 adds nothing
		// and shows the pay-failed panel after 0.3 s.
		Click (raceStore.coinsList, "CoinsGet1");
		Assert.Equal (gold + 4000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal ("50", raceStore.playerJewels.text);
		Assert.Contains (raceStore.tips.transform.Cast<Transform> (), t => t.name == "tips(Clone)");
		Click (raceStore.coinsList, "CoinsGet1");
		Assert.Equal (gold + 4000, GameDataManger.CurrentPlayerInfo.gold);
		Engine.Run (0.3f);
		Assert.True (gui.payFailedInterface.activeSelf);
		Click (gui.payFailedInterface, "btnOK");
		Engine.Run (0.3f);
		Assert.False (gui.payFailedInterface.activeSelf);
		Click (raceStore, "Back");
		Engine.Run (0.3f);
		Assert.False (raceStore.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J32_AGiftCodeIsRedeemedOnceAtTheGiftCodeServer ()
	{
		Home ();
		// The server accepts this 16-character code once, paying 500 coins and 20 jewels.
		Server.AddGiftCode ("ABCDEFGH12345678", 500, 20);
		Click (store, "GiftCode");
		GiftCodeUI gift = dialog.giftCodeDialog.GetComponent<GiftCodeUI> ();
		Assert.True (gift.gameObject.activeSelf);

		// A short code is refused locally, and no exchange request reaches the server.
		gift.uiInput.value = "SHORT";
		UICamera.Click (gift.btOK.gameObject);
		Assert.Equal ("GiftCodeInvalid", gift.lbInfo.text);
		Assert.DoesNotContain ("giftcode.example/exchange", Server.Requests);

		gift.uiInput.value = "ABCDEFGH12345678";
		UICamera.Click (gift.btOK.gameObject);
		Frames ();
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (20, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("You got 500 coins and 20 jewels", gift.lbInfo.text);
		Assert.Equal ("", gift.uiInput.value);

		// The same code a second time is refused by the server: gold stays at 500 and the OK
		// button is enabled again for another try.
		gift.uiInput.value = "ABCDEFGH12345678";
		UICamera.Click (gift.btOK.gameObject);
		Frames ();
		Assert.Equal ("GiftCodeExchangeFailed", gift.lbInfo.text);
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Contains ("giftcode.example/exchange", Server.Requests);
		Assert.True (gift.btOK.isEnabled);
		Assert.Equal ("500", header.coins.text);
		UICamera.Click (gift.btClose.gameObject);
		Engine.Run (0.3f);
		Assert.False (gift.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J33_HeartsRefillOverTimeAndAreBoughtWithJewels ()
	{
		// Power starts at 26 of 30, and 301 s in 0.5 s steps add 2 hearts; the timer then shows
		// just under five minutes to the next pair.
		GameDataManger.CurrentPlayerInfo.Power = 26;
		Home ();
		Engine.Run (301, 0.5f);
		Assert.Equal (28, GameDataManger.CurrentPlayerInfo.Power);
		Assert.StartsWith ("04:5", timer.heartTime.text);
		Assert.Equal ("28/30", header.heart.text);
		// Another 300 s reach the cap of 30, and the timer then reads MAX.
		Engine.Run (300, 0.5f);
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal ("MAX", timer.heartTime.text);

		GameDataManger.CurrentPlayerInfo.Power = 10;
		GameDataManger.CurrentPlayerInfo.jewels = 25;
		Click (home.playerInfo, "AddHp");
		AddHeart add = dialog.addheartDialog.GetComponent<AddHeart> ();
		// At 10 of 30 hearts the refill costs 20 jewels, one per missing heart; buying spends 20
		// of the 25 jewels and fills Power to 30.
		Assert.Equal ("20", add.jewelValue.text);
		Click (add, "RecoveryHeart");
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (5, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("30/30", header.heart.text);
		Engine.Run (0.3f);
		Assert.False (add.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J33_JewelsShortOfAFullRefillBuyWhatTheyCoverAndTheRefillGoesOn ()
	{
		GameDataManger.CurrentPlayerInfo.Power = 22;
		GameDataManger.CurrentPlayerInfo.jewels = 5;
		Home ();
		Click (store, "Back");
		Engine.Run (0.3f);
		Click (home.playerInfo, "AddHp");
		AddHeart add = dialog.addheartDialog.GetComponent<AddHeart> ();
		// Power 22 is 8 hearts short, but 5 jewels buy only 5, so Power becomes 27; the timer
		// keeps refilling, reaching 29 after 301 s.
		Assert.Equal ("5", add.jewelValue.text);
		Click (add, "RecoveryHeart");
		Assert.Equal (27, GameDataManger.CurrentPlayerInfo.Power);
		Engine.Run (301, 0.5f);
		Assert.Equal (29, GameDataManger.CurrentPlayerInfo.Power);
		Assert.NotEqual ("MAX", timer.heartTime.text);
	}

	[Fact]
	public void J33_OnTheStartsHomePageHeartsRefillTwoEveryFiveMinutes ()
	{
		Assert.NotNull (Server);
		GameDataManger.CurrentPlayerInfo.Power = 21;
		// This uses Register rather than RegisterHomePage, so the home page is the one the start
		// loads; over 601 s Power rises from 21 to 25, 2 hearts per 300 s.
		Register ();
		LoadHomePage ();
		PromoListFetched ();
		Engine.Run (601, 0.5f);
		Assert.Equal (25, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal ("25/30", header.heart.text);
	}

	[Fact]
	public void J33_FreeHeartsAreGivenOnceInTheNoonWindow ()
	{
		// The server clock is set to 13:00 today, inside the window, so the timer shows its marker
		// and the reward status is true.
		Server.Clock = () => DateTime.Today.AddHours (13);
		Home ();
		HeartTimer clock = heartTimer;
		Assert.True (clock.tx.activeSelf);
		Assert.True (GameDataManger.GetRewardHeartStatus ());

		GameDataManger.CurrentPlayerInfo.Power = 10;
		UICamera.Click (home.rateUs);
		RewardHeart reward = dialog.rewardHeartDialog.GetComponent<RewardHeart> ();
		Assert.True (reward.gameObject.activeSelf);
		Assert.True (reward.getReward.isEnabled);
		UICamera.Click (reward.getReward.gameObject);
		// The free refill adds 30 to Power 10, giving 40, which is over the cap and shown as
		// 40/30.
		Assert.Equal (40, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal ("40/30", header.heart.text);
		Assert.False (reward.getReward.isEnabled);
		Assert.False (GameDataManger.GetRewardHeartStatus ());
		// The saved time is 14:00 today in ticks; a fresh Init afterwards still keeps the marker
		// hidden.
		Assert.Equal (DateTime.Today.AddHours (14).Ticks, GameData.Get<long> (GameKey.RewardHeartTime.ToString ()));
		Assert.False (clock.tx.activeSelf);

		clock.Init ();
		Assert.False (clock.tx.activeSelf);
	}

	[Fact]
	public void J33_AfterTheEveningWindowFreeHeartsWaitForTheNextNoon ()
	{
		// At 20:58 the claim still pays; after it, neither a 300 s run nor a restart past 21:00
		// shows the marker again.
		Server.Clock = () => DateTime.Today.AddHours (20).AddMinutes (58);
		Home ();
		GameDataManger.CurrentPlayerInfo.Power = 10;
		UICamera.Click (home.rateUs);
		UICamera.Click (dialog.rewardHeartDialog.GetComponent<RewardHeart> ().getReward.gameObject);
		Assert.Equal (40, GameDataManger.CurrentPlayerInfo.Power);
		Engine.Run (300, 1);
		Assert.False (heartTimer.tx.activeSelf);

		// Started again after 21:00, the heart still waits.
		Server.Clock = () => DateTime.Today.AddHours (21).AddMinutes (2);
		UseDevice ("A");
		Home ();
		Assert.False (heartTimer.tx.activeSelf);
		Engine.Run (300, 1);
		Assert.False (heartTimer.tx.activeSelf);
		Assert.False (GameDataManger.GetRewardHeartStatus ());
	}

	[Fact]
	public void J33_OutsideTheWindowsTheHeartFillsTowardTheNext ()
	{
		Server.Clock = () => DateTime.Today.AddHours (9);
		Home ();
		Assert.False (heartTimer.tx.activeSelf);
		// At 09:00, outside both windows, the heart icon is three quarters filled toward the next
		// window.
		Assert.Equal (0.75f, heartTimer.heart.fillAmount, 2);
	}
}
