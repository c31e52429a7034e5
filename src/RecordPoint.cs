using UnityEngine;

public class RecordPoint : MonoBehaviour {
	public GameObject flag;
	public GameObject light;
	public Texture2D green;
	public GameObject GreenFlame;
	public GameObject RedFlame;
	private MotoSoundManager soundManager;
	private bool hasChange = false;
	// Use this for initialization
	void Start () {
		soundManager = Camera.main.transform.FindChild("Sound Manager").GetComponent<MotoSoundManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Only the first entry of a Moto-tagged collider during the race (NOT_FINISH) lights the point.
	/// </summary>
	void OnTriggerEnter(Collider col){
		if (col.tag == "Moto") {
			if(!hasChange && GUIController.GameStatus == GuiStatus.NOT_FINISH)
			{
				soundManager.PlaySceneSound(SoundType.RecordPoint);
				ChangeMaterial();
				hasChange = true;
			}
		}
	}
	public void ChangeMaterial(){
		float angle;
		Vector3 axis;
		flag.transform.rotation.ToAngleAxis(out angle, out axis);
		// The flag turns only from its unrotated pose, so a second call never flips it back.
		if(angle == 0){
			flag.transform.Rotate(Vector3.up, 180.0f);
		}
		light.renderer.materials[0].mainTexture = green;
		GreenFlame.SetActive(true);
		RedFlame.SetActive(false);
	}
}
