/*
 * Drives the bike, rider and pet pickers end to end and checks prices, balances, saved ownership
 * status and which item is marked selected. The pickers are reached two ways: through the result
 * panel after a finished race, and through the home garage. Picker builds the race path used by
 * three of the tests. The garage tests instead load the home page with services off and the
 * tutorial marked done. A status of 1 follows a purchase, while 2 marks a trial with an expiry
 * tick count about 72 hours ahead.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bike, rider and pet pickers of the race's result panels, and the pet in a race.</summary>
public class GarageTests : World
{
	/// <summary>A race to the finish, and the result panel's picker opened on bikes (0), riders (1)
	/// or pets (2).</summary>
	void Picker (int mode)
	{
		Configs ();
		// Bike 1 and rider 1 are saved as owned, so each picker opens with item 1 selected and
		// item 2 still locked, as the tests then assert.
		GameDataManger.SetMotoStatus (1, new MotoModel (1, 0, 1));
		GameDataManger.SetRiderStatus (1, new RiderModel (1));
		// Supplies the level 3 prefab that StartRace loads on the next line.
		RacePrefabs (3, new LevelConfig { ConditionIndex = 5, TypicalTime = 60 });
		StartRace (3);
		Go ();
		CrossFinishLine ();
		// The run after crossing the line gives the finish panel time to come up before its
		// buttons are clicked.
		Engine.Run (3.6f);
		// Riders have their own result button. Pets have none, so mode 2 opens the bike picker and
		// then flips it with petMode; J30 checks that the pet scroll view replaces the bike one.
		Click (finished, mode == 1 ? "SelRider" : "SelMoto");
		if (mode == 2) Click (picker, "SelectPetManager/petMode");
		Frames ();
	}

	/// <summary>
	/// n is one-based, so Moto (2) reads Items [1]. The rider and pet tests below index Items
	/// directly from zero.
	/// </summary>
	SelectMotoItem Moto (int n) { return picker.GetComponent<SelectMotoManager> ().Items [n - 1].GetComponent<SelectMotoItem> (); }

	[Fact]
	public void J28_BikesAreSelectedBoughtTriedAndTheStoreOpensWhenShort ()
	{
		Picker (0);
		// Bike 2 starts locked with a 2000 gold price and no select button.
		Assert.True (Moto (1).Selected.gameObject.activeSelf);
		Assert.True (Moto (2).lockImg.gameObject.activeSelf);
		Assert.False (Moto (2).btnSelect.gameObject.activeSelf);
		Assert.True (Moto (2).btnGold.gameObject.activeSelf);
		Assert.Equal ("2000", Moto (2).goldPrice.text);

		// A purchase the player cannot afford opens the store and leaves bike 2 at status 0.
		Click (Moto (2), "BtnGold");
		Assert.True (gui.storeUI.activeSelf);
		Assert.Equal (0, GameDataManger.GetMotoStatus (2).motoStatus);
		// 2500 - 2000 leaves 500, which both the balance and the picker's gold label show. The
		// purchase also selects bike 2 and moves the highlight off bike 1.
		GameDataManger.CurrentPlayerInfo.gold = 2500;
		Click (Moto (2), "BtnGold");
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (1, GameDataManger.GetMotoStatus (2).motoStatus);
		Assert.Equal (2, GameDataManger.GetMotoIndex ());
		Assert.True (Moto (2).Selected.gameObject.activeSelf);
		Assert.False (Moto (1).Selected.gameObject.activeSelf);
		Assert.Equal ("500", picker.goldNumber.text);

		Assert.True (Moto (3).btnBadge.gameObject.activeSelf);
		// With 30 badges, bike 3's badge button grants a trial (status 2) rather than ownership.
		GameDataManger.CurrentPlayerInfo.badge = 30;
		Click (Moto (3), "btnBadge");
		MotoModel trial = GameDataManger.GetMotoStatus (3);
		Assert.Equal (2, trial.motoStatus);
		// trial.time holds ticks. The 71.9 to 72 range allows for the time elapsed since the
		// click, and the countdown is spread over three labels that join to "72HOURS".
		Assert.InRange ((new DateTime (trial.time) - DateTime.Now).TotalHours, 71.9, 72);
		Assert.True (Moto (3).remainTime1.transform.parent.gameObject.activeSelf);
		Assert.Equal ("72HOURS", Moto (3).remainTime1.text + Moto (3).remainTime2.text + Moto (3).remainTimeUnit.text);

		// 500 jewels is exactly bike 5's price: the balance ends at 0 and the bike is owned
		// outright with status 1.
		GameDataManger.CurrentPlayerInfo.jewels = 500;
		Click (Moto (5), "btnJewels");
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (1, GameDataManger.GetMotoStatus (5).motoStatus);

		Click (Moto (1), "btnSelect");
		// GameConfig.motorbikeIndex uses the same one-based number as GetMotoIndex.
		Assert.Equal (1, GameConfig.motorbikeIndex);
		Click (picker, "btnClose");
		Assert.False (picker.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J29_RidersAreSelectedAndBought ()
	{
		Picker (1);
		// Items [1] is rider 2, whose status is read back with GetRiderStatus (2). It costs 1000
		// gold, so the first click, with no gold set, only opens the store.
		SelectRiderItem rider = picker.GetComponent<SelectRiderManager> ().Items [1].GetComponent<SelectRiderItem> ();
		Assert.True (rider.btnGold.gameObject.activeSelf);
		Assert.Equal ("1000", rider.goldPrice.text);
		Click (rider, "btnGold");
		Assert.True (gui.storeUI.activeSelf);
		// Exactly 1000 gold buys rider 2, leaving 0; it is then owned (status 1) and selected.
		GameDataManger.CurrentPlayerInfo.gold = 1000;
		Click (rider, "btnGold");
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (1, GameDataManger.GetRiderStatus (2).status);
		Assert.Equal (2, GameDataManger.GetRiderIndex ());
		Assert.True (rider.Selected.gameObject.activeSelf);
		SelectRiderItem first = picker.GetComponent<SelectRiderManager> ().Items [0].GetComponent<SelectRiderItem> ();
		// Selecting rider 1 sets GameConfig.playerIndex to 1 and clears rider 2's highlight.
		Click (first, "btnSelect");
		Assert.Equal (1, GameConfig.playerIndex);
		Assert.False (rider.Selected.gameObject.activeSelf);
		Click (picker, "btnClose");
		// After closing, the finish panel's character uses RiderSpriteName [0], the zero-based
		// entry for rider 1.
		Assert.Equal (GameConfig.RiderSpriteName [0], finished.CurCharactor.spriteName);
	}

	[Fact]
	public void J30_PetsAreBoughtAndInARaceTheOwnedPetFollowsTheBikeWithItsAbilities ()
	{
		Picker (2);
		Assert.True (picker.GetComponent<SelectPetManager> ().scrollView.activeSelf);
		Assert.False (picker.GetComponent<SelectMotoManager> ().scrollView.activeSelf);
		// Items [2] is pet 3. It is bought with jewels, so 3000 gold does not help and the store
		// opens.
		SelectPetItem pet = picker.GetComponent<SelectPetManager> ().Items [2].GetComponent<SelectPetItem> ();
		Assert.True (pet.lockImg.gameObject.activeSelf);
		GameDataManger.CurrentPlayerInfo.gold = 3000;
		Click (pet, "btnJewels");
		Assert.True (gui.storeUI.activeSelf);
		// 300 - 240 leaves 60 jewels. The purchase owns pet 3 and makes it the current pet.
		GameDataManger.CurrentPlayerInfo.jewels = 300;
		Click (pet, "btnJewels");
		Assert.Equal (60, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (1, GameDataManger.GetPetStatus (3).status);
		Assert.Equal (3, GameConfig.currPetIndex);
		// Pet 3 is saved again with a second argument of 3 before the replay. The replay's
		// follower is then expected to hold a child named pet3_3(Clone).
		GameDataManger.SetPetStatus (3, new PetModel (1, 3));

		Click (finished, "btnReplay");
		Frames ();
		PetController follower = UnityEngine.Object.FindObjectOfType<PetController> ();
		Assert.NotNull (follower.petAnimator.transform.FindChild ("pet3_3(Clone)"));
		// A replay adds one to the race's retry count, starting from the configured value.
		Assert.Equal (GameConfig.retryCountForPerGame + 1, GUIController.retryCountForPerGame);
		Motorcycle_Controller bike = SceneManager.moto.GetComponent<Motorcycle_Controller> ();
		// The bike's speed is expected to be 60 + 1 + 3 = 64, to three decimal places.
		Assert.Equal (60 + 1 + 3, bike.GetSpeed (), 3);
		Go ();
		// The body is moved 30 units along z. After the run, the follower's z must equal the
		// body's z plus lookOffset.z, compared with zero decimal places.
		bike.body.transform.position += new Vector3 (0, 0, 30);
		Engine.Run (2);
		Assert.Equal (bike.body.position.z + follower.lookOffset.z, follower.transform.position.z, 0);
		AssertNoErrors ();
	}

	[Fact]
	public void J28_J30_UpgradesArePaidLevelByLevelUpToTheLast ()
	{
		Assert.NotNull (Server);
		GameDataManger.SetMotoStatus (1, new MotoModel (1, 0, 1));
		GameDataManger.SetRiderStatus (1, new RiderModel (1));
		// Pet 2 is owned and chosen both in the save and in GameConfig.petIndex, so the pet page
		// opens on a pet that can be upgraded.
		GameDataManger.SetPetStatus (2, new PetModel (1, 1));
		GameDataManger.SetPetIndex (2);
		GameConfig.petIndex = 2;
		// Clearing the tutorial flag keeps the home buttons from waiting for the tutorial, as J4
		// shows they do otherwise.
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (services: false);
		LoadHomePage ();
		UICamera.Click (home.moto);
		Engine.Run (0.6f);
		Assert.True (select.gameObject.activeSelf);
		// moto [0] is bike 1's card; its first upgrade is priced at 100.
		MotoItemUI moto = select.moto3D.GetComponent<Moto3D> ().moto [0].GetComponent<MotoItemUI> ();
		Assert.True (moto.upGradeBtn.activeSelf);
		Assert.Equal ("100", moto.upGradeInfo.transform.FindChild ("Value").GetComponent<UILabel> ().text);

		// With no jewels set, the upgrade shows the no-money dialog and the level stays at 1.
		Click (moto, "UpCradeMoto");
		Assert.True (dialog.noMoneyDialog.activeSelf);
		Assert.Equal (1, GameDataManger.GetMotoLv (1));
		GameDataManger.CurrentPlayerInfo.jewels = 1000;
		// 1000 jewels pay for exactly four upgrades, from level 1 to 5, ending at 0. At level 5
		// the button hides, the speed reads MAX, and each paid upgrade counts toward the daily
		// mission (4 in all).
		for (int i = 0; i < 4; i++) Click (moto, "UpCradeMoto");
		Assert.Equal (5, GameDataManger.GetMotoLv (1));
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.False (moto.upGradeBtn.activeSelf);
		Assert.Equal ("MAX", moto.speedText.text);
		Assert.Equal (4, MissionController.MissionFinishTimes [(int)DailyMissionID.UpgrageMoto]);

		// Speed, skill and jump bonuses and the item time: the card shows the first three.
		PetConfig.PetPropertys [1].ability [0].Skill = 1;
		PetConfig.PetPropertys [1].ability [0].JumpForce = 1;
		Click (select, "SelectPet");
		Engine.Run (0.3f);
		// pet [1] is pet 2's card. With the skill and jump values set above, the jump row shows
		// and the item-time row does not.
		PetItemUI pet = select.pet3D.GetComponent<Pet3D> ().pet [1].GetComponent<PetItemUI> ();
		Assert.True (pet.jumpAttr.activeSelf);
		Assert.False (pet.addItemAttr.activeSelf);
		// 150 gold pays for one upgrade, to level 2. The second click falls short, so the no-money
		// dialog opens and the mission count stays at 1.
		GameDataManger.CurrentPlayerInfo.gold = 150;
		Click (pet, "UpCradePet");
		Assert.Equal (2, GameDataManger.GetPetStatus (2).level);
		Click (pet, "UpCradePet");
		Assert.Equal (2, GameDataManger.GetPetStatus (2).level);
		Assert.True (dialog.noMoneyDialog.activeSelf);
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.PetUpgrade]);
		AssertNoErrors ();
	}

	[Fact]
	public void J28_TheGaragesArrowsBrowseBikesAndLockedOnesAreBoughtWithCoinsOrTriedForJewels ()
	{
		Assert.NotNull (Server);
		GameDataManger.CurrentPlayerInfo.gold = 2500;
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (services: false);
		LoadHomePage ();
		UICamera.Click (home.moto);
		Engine.Run (0.6f);
		// One Right shows bikes [1] and hides bikes [0]. The lock icon marks bike 2 as not owned.
		Click (select, "Right");
		Engine.Run (0.3f);
		GameObject[] bikes = select.moto3D.GetComponent<Moto3D> ().moto;
		Assert.True (bikes [1].activeSelf && !bikes [0].activeSelf);
		Assert.True (select.lockIcon.activeSelf);
		MotoItemUI second = bikes [1].GetComponent<MotoItemUI> ();
		Assert.Equal ("2000", second.coinsUnlockBtn.transform.FindChild ("UnlcokValue").GetComponent<UILabel> ().text);
		// 2500 - 2000 leaves 500. Bike 2 becomes owned and selected, and the header's coin label
		// follows.
		Click (second, "CoinslUnLock");
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (1, GameDataManger.GetMotoStatus (2).motoStatus);
		Assert.Equal (2, GameDataManger.GetMotoIndex ());
		Assert.Equal ("500", select.playerInfoUi.coins.text);
		Assert.True (select.unlockPage.activeSelf);
		Click (select.unlockPage, "OK");
		Assert.False (select.unlockPage.activeSelf);
		// After OK closes the unlock page, the owned bike 2 shows the swoosh icon instead of the
		// lock.
		Assert.True (select.swooshIcon.activeSelf);
		Click (select, "Left");
		Assert.True (bikes [0].activeSelf);
		// Back on bike 1, the owned default, neither icon shows.
		Assert.False (select.lockIcon.activeSelf || select.swooshIcon.activeSelf);

		// Three Rights from bike 1 reach bikes [3], which is bike 4 and unlocks with jewels.
		for (int i = 0; i < 3; i++) Click (select, "Right");
		Engine.Run (0.3f);
		MotoItemUI fourth = bikes [3].GetComponent<MotoItemUI> ();
		Assert.Equal ("400", fourth.jewelUnlockBtn.transform.FindChild ("UnlcokValue").GetComponent<UILabel> ().text);
		GameDataManger.CurrentPlayerInfo.jewels = 400;
		// 400 jewels buy a 72-hour trial (status 2) rather than ownership, leaving 0.
		Click (fourth, "JewelUnLock");
		MotoModel trial = GameDataManger.GetMotoStatus (4);
		Assert.Equal (2, trial.motoStatus);
		Assert.InRange ((new DateTime (trial.time) - DateTime.Now).TotalHours, 71.9, 72);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Click (select.unlockPage, "OK");
		Click (select, "Back");
		Engine.Run (0.6f);
		Assert.False (select.gameObject.activeSelf);
		AssertNoErrors ();
	}
}
