/*
 * Copies the parent transform's X scale into the static localScale when Start runs; until then it
 * holds 1.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		localScale = this.transform.parent.localScale.x;
	}

	/// <summary>
	/// Each value equals its line count, from zero to three.
	/// </summary>
	public enum DrawLineCount{
		None = 0,
		One = 1,
		Two = 2,
		Three = 3
	}
	
	private float height = 0.001f;
	private float width = 1.5f;
	private Vector3 motoPosition = new Vector3(0f, 0.4f, 10f);

	public DrawLineCount LineCount = DrawLineCount.Three;

	public static float localScale = 1f;
}
