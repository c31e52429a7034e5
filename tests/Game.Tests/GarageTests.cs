using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bike, rider and pet pickers of the race's result panels, and the pet in a race.</summary>
public class GarageTests : World
{
	SimpleSelectUIManager picker;

	static T Manager<T> (GameObject host, int count, Func<int, GameObject> item) where T : SelectManager
	{
		T manager = host.AddComponent<T> ();
		Fill (manager);
		manager.scrollView.AddComponent<UIScrollView> ();
		Child<UICenterOnChild> (manager.scrollView, "UIGrid");
		Child (manager.modeButton, "bg1");
		Child (manager.modeButton, "bg2");
		manager.modeButton.AddComponent<TweenScale> ().enabled = false;
		manager.Items = Enumerable.Range (0, count).Select (item).ToArray ();
		foreach (GameObject i in manager.Items) {
			Child<UILabel> (i, "Name");
			i.transform.parent = manager.scrollView.transform.FindChild ("UIGrid");
			i.SetActive (true);
		}
		return manager;
	}

	T Item<T> (int index) where T : Component
	{
		T item = Make<T> (typeof(T).Name + index);
		typeof(T).GetField ("index").SetValue (item, index);
		typeof(T).GetField ("manager").SetValue (item, picker.gameObject);
		return item;
	}

	/// <summary>A race, and its picker of bikes, riders and pets opened on the given list.</summary>
	void Picker (int mode)
	{
		Configs ();
		GameDataManger.SetMotoStatus (1, new MotoModel (1, 0, 1));
		GameDataManger.SetRiderStatus (1, new RiderModel (1));
		RacePrefabs (3);
		StartRace (3);
		var host = new GameObject ("Select");
		host.SetActive (false);
		picker = host.AddComponent<SimpleSelectUIManager> ();
		Fill (picker);
		Manager<SelectRiderManager> (host, 9, i => Item<SelectRiderItem> (i).gameObject);
		Manager<SelectPetManager> (host, 7, i => {
			var pet = Item<SelectPetItem> (i);
			foreach (GameObject row in new[] { pet.jump, pet.speed, pet.skillful }) { Child<UILabel> (row, "Label"); Child<UISprite> (row, "Sprite"); }
			return pet.gameObject;
		});
		Manager<SelectMotoManager> (host, 10, i => {
			var moto = Item<SelectMotoItem> (i);
			moto.remainTime1.transform.parent = Child (moto.gameObject, "Remain").transform;
			moto.jewelsTips.transform.parent = Child (moto.gameObject, "Tips").transform;
			return moto.gameObject;
		});
		picker.curSelectManager = mode == 0 ? (SelectManager)host.GetComponent<SelectMotoManager> () : mode == 1 ? host.GetComponent<SelectRiderManager> () : host.GetComponent<SelectPetManager> ();
		picker.InitRiderIcon = finished.InitRiderIcon;
		finished.selectInterface = host;
		host.SetActive (true);
		Frames ();
	}

	SelectMotoItem Moto (int n) { return picker.GetComponent<SelectMotoManager> ().Items [n - 1].GetComponent<SelectMotoItem> (); }

	[Fact]
	public void J28_BikesAreSelectedBoughtTriedAndTheStoreOpensWhenShort ()
	{
		Picker (0);
		Assert.True (Moto (1).Selected.gameObject.activeSelf);
		Assert.True (Moto (2).lockImg.gameObject.activeSelf);
		Assert.False (Moto (2).btnSelect.gameObject.activeSelf);
		Assert.True (Moto (2).btnGold.gameObject.activeSelf);
		Assert.Equal ("2000", Moto (2).goldPrice.text);

		Moto (2).ButtonClick (Button ("BtnGold"));
		Assert.True (gui.storeUI.activeSelf);
		Assert.Equal (0, GameDataManger.GetMotoStatus (2).motoStatus);
		GameDataManger.CurrentPlayerInfo.gold = 2500;
		Moto (2).ButtonClick (Button ("BtnGold"));
		Assert.Equal (500, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (1, GameDataManger.GetMotoStatus (2).motoStatus);
		Assert.Equal (2, GameDataManger.GetMotoIndex ());
		Assert.True (Moto (2).Selected.gameObject.activeSelf);
		Assert.False (Moto (1).Selected.gameObject.activeSelf);
		Assert.Equal ("500", picker.goldNumber.text);

		Assert.True (Moto (3).btnBadge.gameObject.activeSelf);
		GameDataManger.CurrentPlayerInfo.badge = 30;
		Moto (3).ButtonClick (Button ("btnBadge"));
		MotoModel trial = GameDataManger.GetMotoStatus (3);
		Assert.Equal (2, trial.motoStatus);
		Assert.InRange ((new DateTime (trial.time) - DateTime.Now).TotalHours, 71.9, 72);
		Assert.True (Moto (3).remainTime1.transform.parent.gameObject.activeSelf);
		Assert.Equal ("72HOURS", Moto (3).remainTime1.text + Moto (3).remainTime2.text + Moto (3).remainTimeUnit.text);

		GameDataManger.CurrentPlayerInfo.jewels = 300;
		Moto (3).ButtonClick (Button ("btnJewels"));
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (1, GameDataManger.GetMotoStatus (3).motoStatus);

		Moto (1).ButtonClick (Button ("btnSelect"));
		Assert.Equal (1, GameConfig.motorbikeIndex);
		picker.BtnClick (Button ("btnClose"));
		Assert.False (picker.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J29_RidersAreSelectedAndBought ()
	{
		Picker (1);
		SelectRiderItem rider = picker.GetComponent<SelectRiderManager> ().Items [1].GetComponent<SelectRiderItem> ();
		Assert.True (rider.btnGold.gameObject.activeSelf);
		Assert.Equal ("1000", rider.goldPrice.text);
		rider.ButtonClick (Button ("btnGold"));
		Assert.True (gui.storeUI.activeSelf);
		GameDataManger.CurrentPlayerInfo.gold = 1000;
		rider.ButtonClick (Button ("btnGold"));
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (1, GameDataManger.GetRiderStatus (2).status);
		Assert.Equal (2, GameDataManger.GetRiderIndex ());
		Assert.True (rider.Selected.gameObject.activeSelf);
		SelectRiderItem first = picker.GetComponent<SelectRiderManager> ().Items [0].GetComponent<SelectRiderItem> ();
		first.ButtonClick (Button ("btnSelect"));
		Assert.Equal (1, GameConfig.playerIndex);
		Assert.False (rider.Selected.gameObject.activeSelf);
		picker.BtnClick (Button ("btnClose"));
		Assert.Equal (GameConfig.RiderSpriteName [0], finished.CurCharactor.spriteName);
	}

	[Fact]
	public void J30_PetsAreBoughtAndInARaceTheOwnedPetFollowsTheBikeWithItsAbilities ()
	{
		Picker (2);
		SelectPetItem pet = picker.GetComponent<SelectPetManager> ().Items [2].GetComponent<SelectPetItem> ();
		Assert.True (pet.lockImg.gameObject.activeSelf);
		GameDataManger.CurrentPlayerInfo.gold = 3000;
		pet.ButtonClick (Button ("btnJewels"));
		Assert.True (gui.storeUI.activeSelf);
		GameDataManger.CurrentPlayerInfo.jewels = 300;
		pet.ButtonClick (Button ("btnJewels"));
		Assert.Equal (60, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (1, GameDataManger.GetPetStatus (3).status);
		Assert.Equal (3, GameConfig.currPetIndex);
		GameDataManger.SetPetStatus (3, new PetModel (1, 3));

		gui.Replay ();
		Frames ();
		PetController follower = UnityEngine.Object.FindObjectOfType<PetController> ();
		Assert.NotNull (follower.petAnimator.transform.FindChild ("pet3_3(Clone)"));
		Assert.Equal (GameConfig.retryCountForPerGame + 1, GUIController.retryCountForPerGame);
		Motorcycle_Controller bike = SceneManager.moto.GetComponent<Motorcycle_Controller> ();
		Assert.Equal (60 + 1 + 3, bike.GetSpeed (), 3);
		Go ();
		bike.body.transform.position += new Vector3 (0, 0, 30);
		Engine.Run (2);
		Assert.Equal (bike.body.position.z + follower.lookOffset.z, follower.transform.position.z, 0);
		AssertNoErrors ();
	}

	SelectUI select;

	static GameObject[] Items3D<T> (GameObject parent, int count) where T : Component
	{
		return Enumerable.Range (0, count).Select (i => {
			T item = Make<T> (typeof(T).Name + i, parent);
			typeof(T).GetField ("index").SetValue (item, i);
			foreach (var f in typeof(T).GetFields ().Where (f => f.FieldType == typeof(GameObject))) {
				var go = (GameObject)f.GetValue (item);
				Child<UILabel> (go, "UnlcokValue");
				Child<UILabel> (go, "Value");
				Child<UISprite> (go, "Icon");
				for (int l = 1; l <= 3; l++) Child<UISprite> (go, "Lv" + l);
			}
			var petLevel = typeof(T).GetField ("petLevel");
			if (petLevel != null) petLevel.SetValue (item, Enumerable.Range (1, 5).Select (l => Child (item.gameObject, "Level" + l, false)).ToArray ());
			item.gameObject.AddComponent<Animator> ();
			item.gameObject.AddComponent<MoveRotate> ();
			return item.gameObject;
		}).ToArray ();
	}

	void Garage (GameObject root)
	{
		select = home.selectPlane.AddComponent<SelectUI> ();
		select.homepagePlane = root;
		select.dialog = dialog;
		Fill (select);
		Fill (select.playerInfoUi);
		foreach (GameObject b in new[] { select.selectMotoBtn, select.selectPlayerBtn, select.selectPetBtn }) Child (b, "Block");
		Child (select.unlockPage, "Item");
		Child<UISprite> (select.unlockPage, "Title");
		var smoke = new GameObject ("Smoke");
		Resources.Register ("fx/smoke", smoke);
		Func<int, Material[]> materials = n => Enumerable.Range (0, n).Select (i => new Material (Shader.Find ("Diffuse"))).ToArray ();
		var motos = select.moto3D.AddComponent<Moto3D> ();
		motos.smoke = smoke;
		motos.moto = Items3D<MotoItemUI> (motos.gameObject, 10);
		motos.motoMaterial = materials (10);
		var riders = select.player3D.AddComponent<Player3D> ();
		riders.smoke = smoke;
		riders.player = Items3D<PlayerItemUI> (riders.gameObject, 9);
		riders.playerMaterial = materials (9);
		var pets = select.pet3D.AddComponent<Pet3D> ();
		pets.smoke = smoke;
		pets.pet = Items3D<PetItemUI> (pets.gameObject, 7);
		pets.petMaterial = materials (7);
	}

	[Fact]
	public void J28_J30_UpgradesArePaidLevelByLevelUpToTheLast ()
	{
		Assert.NotNull (Server);
		Configs ();
		GameDataManger.SetMotoStatus (1, new MotoModel (1, 0, 1));
		GameDataManger.SetRiderStatus (1, new RiderModel (1));
		GameDataManger.SetPetStatus (2, new PetModel (1, 1));
		GameDataManger.SetPetIndex (2);
		GameConfig.petIndex = 2;
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (Garage);
		LoadHomePage ();
		home.ButtonClick ("Moto");
		Engine.Run (0.6f);
		Assert.True (select.gameObject.activeSelf);
		MotoItemUI moto = select.moto3D.GetComponent<Moto3D> ().moto [0].GetComponent<MotoItemUI> ();
		Assert.True (moto.upGradeBtn.activeSelf);
		Assert.Equal ("100", moto.upGradeInfo.transform.FindChild ("Value").GetComponent<UILabel> ().text);

		select.BtnClick (Button ("UpCradeMoto"));
		Assert.True (dialog.noMoneyDialog.activeSelf);
		Assert.Equal (1, GameDataManger.GetMotoLv (1));
		GameDataManger.CurrentPlayerInfo.jewels = 1000;
		for (int i = 0; i < 4; i++) select.BtnClick (Button ("UpCradeMoto"));
		Assert.Equal (5, GameDataManger.GetMotoLv (1));
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.False (moto.upGradeBtn.activeSelf);
		Assert.Equal ("MAX", moto.speedText.text);
		Assert.Equal (4, MissionController.MissionFinishTimes [(int)DailyMissionID.UpgrageMoto]);

		select.SetChoose (2);
		select.BtnClick (Button ("SelectPet"));
		GameDataManger.CurrentPlayerInfo.gold = 150;
		select.BtnClick (Button ("UpCradePet"));
		Assert.Equal (2, GameDataManger.GetPetStatus (2).level);
		select.BtnClick (Button ("UpCradePet"));
		Assert.Equal (2, GameDataManger.GetPetStatus (2).level);
		Assert.True (dialog.noMoneyDialog.activeSelf);
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.PetUpgrade]);
		AssertNoErrors ();
	}
}
