/*
 * Inspector-set rider stats and prices shared through a static list when Awake runs, plus a record
 * holding one rider's status.
 */
using System.Collections.Generic;

using UnityEngine;

public class RiderConfig : MonoBehaviour
{
	public List<RiderProperty> _riderPropertys;

	public static List<RiderProperty> RiderPropertys ;

	public void Awake()
	{
		// The static list stays null until this runs.
		RiderPropertys = _riderPropertys;
	}
}

[System.Serializable]
public class RiderProperty
{
	public string Name;

	public float speed = 60f;

	public float skillful = 1f;

	public float jumpForce = 1f;

	public int currencyType;

	public int GoldPrice;

	public int JewelsPrice;

	public int displaySpeed;

	public int displaySkill;

	public int displayJump;
}

public class RiderModel
{
	public int status { get; set; }

	public RiderModel ()
	{
		
	}

	public RiderModel (int status)
	{
		this.status = status;
	}
}
