public class CGUI : UnityEngine.MonoBehaviour {

	/// <summary>
	/// The black background image.
	/// </summary>
    private UnityEngine.GameObject cgBg;

    // Use this for initialization

    void Start()
    {
        // cgBg is only looked up here, so PlayCG needs Start to have run.
        cgBg = transform.FindChild("BlackBg").gameObject;
    }

    // Update is called once per frame
    void Update()
    {

    }
	
	/// <summary>
	/// Plays the CG.
	/// </summary>
	/// <param name='isForward'>
	/// Is forward.
	/// </param>
	public void PlayCG(bool isForward)
	{
		// Forward fades BlackBg to full alpha over one second. Backward fades it to alpha 0.
		if (isForward) {
			
			TweenColor.Begin(cgBg,1f,new UnityEngine.Color(1f,1f,1f,1f));
	
		}else {
			
			TweenColor.Begin(cgBg,1f,new UnityEngine.Color(1f,1f,1f,0f));
	
		}
	}
}
