/*
 * Scene component that publishes its inspector-set site levels and itself through static fields
 * when Awake runs.
 */
using UnityEngine;

public class MultiGameConfig : MonoBehaviour
{
	public SiteLevel[] siteLevels = new SiteLevel[2];

	public int[] levelVersion = new int[80];

	public static SiteLevel[] SiteLevels = null;

	public static MultiGameConfig Instance;

	public void Awake()
	{
		SiteLevels = siteLevels;
		Instance = this;
	}
}

[System.Serializable]
public class SiteLevel
{
	public int[] easyLevels;

	public int[] normalLevels;

	public int[] hardLevels;
}
