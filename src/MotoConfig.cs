/*
 * Defines motorcycle tuning and price data and publishes the list set in the inspector through a
 * static field. MotoConfig.Awake calls GameData.Load first and only then assigns MotoPropertys, so
 * this class leaves the static list unset until that Awake runs. MotoModel is a separate record of
 * one bike's state: a status, a long time value and a level.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MotoConfig : MonoBehaviour {
    public List<MotoProperty> _motoPropertys;

    public static List<MotoProperty> MotoPropertys;

	// Use this for initialization
    private void Awake() {
        GameData.Load();
        MotoPropertys = _motoPropertys;
	}
}

[System.Serializable]
public class MotoProperty
{
	public string Name = "Moto";
	public float speed = 60f;
	public float skillful = 1f;
	public float jumpForce = 1f;
	public int jumpRestriction = 1;
	public float groundedWeightFactor = 20f;
	public float inAirRotationSpeed = 10f;
	public float wheelieStrength = 15f;
	public float jumpOffset;
	public int displaySpeed;
	public int displaySkill;
	public int displayJump;
	public int GoldPrice = 1000;
	public int JewelsPrice = 1000;
	public int BadgePrice = 1000;
	public float tiltOffset = 0.4f;

	public int CanTryOut;

	//Upgrade
	public int upgradeCostType;

	public int[] upgradePriceInc;
}

public class MotoModel
{
	public MotoModel()
	{
	}

	public MotoModel(int motoStatus, long time, int motoLevel)
	{
		this.motoStatus = motoStatus;
		this.time = time;
		this.motoLevel = motoLevel;
	}

	public int motoStatus { get; set; }

	public long time { get; set; }

	public int motoLevel { get; set; }
}
