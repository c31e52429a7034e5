/*
 * Inspector-set pet prices and ability tables, shared through a static list when Awake runs, plus
 * a small record of one pet's status and level.
 */
using System.Collections.Generic;

using UnityEngine;

public class PetConfig : MonoBehaviour
{
	public List<PetProperty> _petPropertys;

	public static List<PetProperty> PetPropertys ;

	public void Awake()
	{
		// Other code reads the static list, which stays null until this runs.
		PetPropertys = _petPropertys;
	}
}

[System.Serializable]
public class PetProperty
{
	public string Name = "Pet";
	
	public int GoldPrice = 1000;
	public int JewelsPrice = 1000;
	
	public List<PetAbility> ability;
	
	public int currencyType;

	public int upgradeCostType;
	
	public int[] upgradePriceInc;	
}

[System.Serializable]
public class PetAbility
{
	public int GetTime = 1;
	public float Speed;
	public float Skill;
	public float JumpForce;
	public float AddGold;
	public float AddExp;
	public int AddLife;
	public int displaySpeed;
	public int displaySkill;
	public int displayJump;
}

public class PetModel
{
	public int status;
	/// <summary>
	/// Starts at 1 unless the second constructor is given another level.
	/// </summary>
	public int level = 1;

	public PetModel ()
	{
		
	}


	public PetModel (int _status , int _level = 1)
	{
		this.status = _status;
		this.level = _level;
	}
}
