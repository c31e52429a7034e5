using UnityEngine;

/// <summary>
/// The bike's blob shadow: a projector that follows the rear wheel and shrinks as the wheel
/// rises above where it started.
/// </summary>
public class ChangeOrthographicSize : MonoBehaviour
{
	public Transform RearWheel;
	public float size = 1f;
	private float groundY = float.NaN;

	void LateUpdate()
	{
		if (RearWheel == null) {
			return;
		}
		if (float.IsNaN(groundY)) {
			groundY = RearWheel.position.y;
		}
		transform.position = new Vector3(transform.position.x, transform.position.y, RearWheel.position.z);
		GetComponent<Projector>().orthographicSize = size / (1f + Mathf.Max(0f, RearWheel.position.y - groundY));
	}
}
