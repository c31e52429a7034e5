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
		RegisterHomePage ();
		LoadHomePage ();
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		home.ButtonClick ("Store");
		Frames ();
	}

	[Fact]
	public void J31_JewelPacksGoThroughTheAppStoreWhichAnswersUnpaid ()
	{
		Home ();
		Assert.True (store.gameObject.activeSelf);
		Assert.NotNull (GameObject.Find ("EventListener"));
		store.BtnClick (Button ("pay1"));
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		object[] pay = AndroidJavaObject.CallsOf ("doPay").Single ();
		Assert.Equal (new object[] { "doPay", "200 jewels", "jewel_200", "0.99" }, pay);
		Assert.Contains ("Log: Pay failed: jewel_200", Engine.Log);

		AndroidJavaObject.AnswerNextPayPaid ();
		store.BtnClick (Button ("pay1"));
		Assert.Equal (200, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("200", store.playerJewels.text);
		store.BtnClick (Button ("pay2"));
		Assert.Equal (200, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("6", ProductProperties.GetPruductPriceForCNY ("jewel_200"));
		Assert.Equal ("", ProductProperties.GetPruductPriceForCNY ("none"));
		AssertNoErrors ();
	}

	[Fact]
	public void J31_JewelsAreExchangedForCoinsAtTheirRates ()
	{
		Home ();
		store.Buy (Button ("CoinsGet1"));
		Assert.True (dialog.failedDialog.activeSelf);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.gold);
		GameDataManger.CurrentPlayerInfo.jewels = 600;
		store.Buy (Button ("CoinsGet2"));
		Assert.Equal (20000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (100, GameDataManger.CurrentPlayerInfo.jewels);
		store.Buy (Button ("CoinsGet1"));
		Assert.Equal (24000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		store.Buy (Button ("JewelGet1"));
		Assert.True (dialog.payDialog.activeSelf);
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
		Engine.Run (3.6f);
		finished.BtnClick (Button ("AddCoins"));
		StoreUI raceStore = gui.storeUI.GetComponent<StoreUI> ();
		Assert.True (raceStore.gameObject.activeSelf);
		Assert.Equal ("150", raceStore.playerJewels.text);
		int gold = GameDataManger.CurrentPlayerInfo.gold;
		raceStore.Buy (Button ("CoinsGet1"));
		Assert.Equal (gold + 4000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal ("50", raceStore.playerJewels.text);
		Assert.Contains (raceStore.tips.transform.Cast<Transform> (), t => t.name == "tips(Clone)");
		raceStore.Buy (Button ("CoinsGet1"));
		Assert.Equal (gold + 4000, GameDataManger.CurrentPlayerInfo.gold);
		Engine.Run (0.3f);
		Assert.True (gui.payFailedInterface.activeSelf);
		raceStore.BtnClick (Button ("Back"));
		Engine.Run (0.3f);
		Assert.False (raceStore.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J32_AGiftCodeIsRedeemedOnceAtTheGiftCodeServer ()
	{
		Home ();
		Server.AddGiftCode ("ABCDEFGH12345678", 500, 20);
		GiftCodeUI gift = Make<GiftCodeUI> ("GiftCode", dialog.gameObject);
		gift.storeUI = store;
		gift.uiInput.gameObject.AddComponent<BoxCollider> ();
		gift.uiInput.gameObject.SetActive (true);
		gift.btOK.gameObject.SetActive (true);
		gift.gameObject.SetActive (true);

		gift.uiInput.value = "SHORT";
		UICamera.Click (gift.btOK.gameObject);
		Assert.Equal ("GiftCodeInvalid", gift.lbInfo.text);
		Assert.DoesNotContain ("giftcode.example/exchange", Server.Requests);

		gift.uiInput.value = "ABCDEFGH12345678";
		UICamera.Click (gift.btOK.gameObject);
		Frames ();
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (20, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("DialogGiftCodeCoinGem", gift.lbInfo.text);
		Assert.Equal ("", gift.uiInput.value);

		gift.uiInput.value = "ABCDEFGH12345678";
		UICamera.Click (gift.btOK.gameObject);
		Frames ();
		Assert.Equal ("GiftCodeExchangeFailed", gift.lbInfo.text);
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Contains ("giftcode.example/exchange", Server.Requests);
		Assert.True (gift.btOK.isEnabled);
		AssertNoErrors ();
	}

	[Fact]
	public void J33_HeartsRefillOverTimeAndAreBoughtWithJewels ()
	{
		Home ();
		GameDataManger.CurrentPlayerInfo.Power = 26;
		var timer = Make<TimerTask> ();
		Fill (timer.infoUI);
		timer.gameObject.SetActive (true);
		Engine.Run (301, 0.5f);
		Assert.Equal (28, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal ("04:59", timer.heartTime.text);
		Engine.Run (300, 0.5f);
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal ("MAX", timer.heartTime.text);

		GameDataManger.CurrentPlayerInfo.Power = 10;
		GameDataManger.CurrentPlayerInfo.jewels = 25;
		var add = Make<AddHeart> ("AddHeart", dialog.gameObject);
		add.tt = timer;
		Fill (add.playerInfo);
		add.gameObject.SetActive (true);
		Assert.Equal ("20", add.jewelValue.text);
		add.RecoveryHeart ();
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (5, GameDataManger.CurrentPlayerInfo.jewels);

		GameDataManger.CurrentPlayerInfo.Power = 0;
		GameDataManger.CurrentPlayerInfo.jewels = 0;
		var empty = Make<HeartEmpty> ("HeartEmpty", dialog.gameObject);
		empty.tt = timer;
		Fill (empty.playerInfo);
		empty.gameObject.SetActive (true);
		Assert.Equal ("30", empty.jewelValue.text);
		empty.BtnClick (Button ("AddHeartOK"));
		Frames ();
		Assert.True (store.gameObject.activeSelf);
		GameDataManger.CurrentPlayerInfo.jewels = 40;
		empty.BtnClick (Button ("AddHeartOK"));
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (10, GameDataManger.CurrentPlayerInfo.jewels);
		AssertNoErrors ();
	}

	[Fact]
	public void J33_FreeHeartsAreGivenOnceInTheNoonWindow ()
	{
		Server.Clock = () => DateTime.Today.AddHours (13);
		Home ();
		var timer = Make<TimerTask> ();
		Fill (timer.infoUI);
		var clock = Make<HeartTimer> ();
		timer.gameObject.SetActive (true);
		clock.gameObject.SetActive (true);
		Frames ();
		Assert.True (clock.tx.activeSelf);
		Assert.True (GameDataManger.GetRewardHeartStatus ());

		GameDataManger.CurrentPlayerInfo.Power = 10;
		var reward = Make<RewardHeart> ("RewardHeart", dialog.gameObject);
		reward.tt = timer;
		reward.time = clock;
		reward.tips = TipsUI.Instance;
		Fill (reward.player);
		reward.gameObject.SetActive (true);
		Assert.True (reward.getReward.isEnabled);
		reward.GetReward ();
		Assert.Equal (40, GameDataManger.CurrentPlayerInfo.Power);
		Assert.False (reward.getReward.isEnabled);
		Assert.False (GameDataManger.GetRewardHeartStatus ());
		Assert.Equal (DateTime.Today.AddHours (14).Ticks, GameData.Get<long> (GameKey.RewardHeartTime.ToString ()));
		Assert.False (clock.tx.activeSelf);

		clock.Init ();
		Assert.False (clock.tx.activeSelf);
	}

	[Fact]
	public void J33_OutsideTheWindowsTheHeartFillsTowardTheNext ()
	{
		Server.Clock = () => DateTime.Today.AddHours (9);
		Home ();
		var clock = Make<HeartTimer> ();
		clock.gameObject.SetActive (true);
		Frames ();
		Assert.False (clock.tx.activeSelf);
		Assert.Equal (0.75f, clock.heart.fillAmount, 2);
	}
}
