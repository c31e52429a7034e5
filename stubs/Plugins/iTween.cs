// Small working replacement of iTween: the two calls the game makes, as plain tweens.
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 origin, amount, scaleFrom, scaleTo;
	float time, elapsed;
	bool shake;

	/// <summary>Shakes the object's position by up to amount, settling back over time seconds.</summary>
	public static void ShakePosition (GameObject target, Vector3 amount, float time)
	{
		var t = target.AddComponent<iTween> ();
		t.shake = true;
		t.origin = target.transform.localPosition;
		t.amount = amount;
		t.time = time;
	}

	/// <summary>Scales the object to scale over time seconds.</summary>
	public static void ScaleTo (GameObject target, Vector3 scale, float time)
	{
		var t = target.AddComponent<iTween> ();
		t.scaleFrom = target.transform.localScale;
		t.scaleTo = scale;
		t.time = time;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		float f = time <= 0 ? 1 : Mathf.Clamp01 (elapsed / time);
		if (shake) {
			Vector3 r = Random.insideUnitSphere;
			transform.localPosition = f >= 1 ? origin : origin + Vector3.Scale (amount, r) * (1 - f);
		} else {
			transform.localScale = Vector3.Lerp (scaleFrom, scaleTo, f);
		}
		if (f >= 1) Destroy (this);
	}
}
