/*
 * Moves the camera around a target given through SetTarget, which must happen before Start or
 * Start does nothing. For a new game Start places the camera close to the target, and LateUpdate
 * then steps through stages: stage 0 orbits for 2.5 seconds, stage 1 glides to the follow pose in
 * about 1.2 seconds, and every other stage except 5 follows with damping. GameOver switches to
 * stage 5, which adds drag to the target's rigidbody and swings the camera around it.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
   	
	[Range(0,1)]
	public float deltaTimeFactor = 1.0f;
    public Vector2 screenOffset =new Vector2(-1.4f, -0.6f);
    public Vector3 cameraOffset = new Vector3(3.5f, 0.6f, -1.9f);
    private Vector3 screenOffsetV3 = new Vector3(0,1,3.5f);
	
    [Range(1,50)]
    public float xDamping = 5.0f;
    [Range(1,50)]
    public float yDamping = 5.0f;

    private Transform target = null;
    private Vector3 tempPosition;
    private Vector3 currLookatPos;
	private Vector3 finalLookatPos;
    private int cameraStage;
    private float nextStageTime;
    private float lookatSpeed;
    private float cameraSpeed;
    private bool isNewGame = true;

    public void SetTarget(Transform target)
    {
        this.target = target;
    }
    public Transform GetTarget()
    {
        return target;
    }
    public void InitCamera()
    {
        isNewGame = true;
    }
	public void GameOver() //遊戲結束時的鏡頭
    {
	    cameraStage =5;
	}
    void Start()
    {
        // screenOffset is mapped onto y and z with its signs flipped, replacing the initial value:
        // the default (-1.4, -0.6) gives (0, 0.6, 1.4), a look-at point above and ahead of the
        // target.
        screenOffsetV3 = new Vector3(0, -screenOffset.y, -screenOffset.x);
        if (target == null) return;
        finalLookatPos = target.position + screenOffsetV3;
        if (isNewGame)
        {
            currLookatPos = target.position + new Vector3(0,0.2f, 0);
            this.transform.position = target.position + new Vector3(0.8f, cameraOffset.y+0.2f, -1.3f);
            this.transform.LookAt(currLookatPos);
            nextStageTime =Time.time + 2.5f;
            cameraStage = 0;
            isNewGame = false;
        }
        else
        {
            this.transform.position = finalLookatPos + cameraOffset;
            this.transform.LookAt(finalLookatPos);
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {

        if (target == null) return;
        finalLookatPos = target.position + screenOffsetV3;
        if (cameraStage == 0)
        {
            float angle = Vector3.Angle(Vector3.forward, new Vector3(transform.position.x - target.position.x, 0, transform.position.z - target.position.z));
            // Orbits at 90 degrees per second until the camera's horizontal offset from the target
            // lies within 25 degrees of world forward.
            if (angle > 25)
                this.transform.RotateAround(target.position, Vector3.up, -90 * Time.deltaTime);
            transform.LookAt(currLookatPos);
            if (Time.time >nextStageTime)
            {
                float moveTime = 1.2f;
                nextStageTime = Time.time + moveTime+0.1f;
                // Both speeds are chosen so the look-at point and the camera reach their goals in
                // moveTime; the extra 0.1 s lets MoveTowards finish before stage 2 begins.
                lookatSpeed = Vector3.Distance(currLookatPos, finalLookatPos) / moveTime;
                cameraSpeed = Vector3.Distance(this.transform.position, finalLookatPos+cameraOffset) / moveTime;
                cameraStage++;
            }
        }
        else if (cameraStage == 1)
        {
            currLookatPos = Vector3.MoveTowards(currLookatPos, finalLookatPos, lookatSpeed*Time.deltaTime);
            this.transform.position = Vector3.MoveTowards(this.transform.position, finalLookatPos + cameraOffset, cameraSpeed * Time.deltaTime);
            transform.LookAt(currLookatPos);
            if (Time.time > nextStageTime)
            {
                cameraStage++;
            }
        }
        else if(cameraStage == 5)
        {
            // More drag is applied while the target moves faster than 5 along z.
            if (target.rigidbody.velocity.z > 5)
                target.rigidbody.drag = 20; 
            else
                target.rigidbody.drag = 10;

            float angle = Vector3.Angle(Vector3.forward, new Vector3(transform.position.x - target.position.x, 0, transform.position.z - target.position.z));
            if (angle > 15)
                this.transform.RotateAround(target.position, Vector3.up, -(angle-15) * 1.5f*Time.unscaledDeltaTime);

            transform.LookAt(finalLookatPos);
        }
        else
        {//鎖z軸是為了讓方向不會歪掉
            // Each frame x and y close a fraction damping times deltaTime of the gap, for example
            // 5 times 0.02 is 0.1 at 50 fps; Lerp clamps, so a product above 1 snaps straight to
            // the goal.
            tempPosition.x = Mathf.Lerp(this.transform.position.x, finalLookatPos.x + cameraOffset.x, xDamping * Time.deltaTime);
            tempPosition.y = Mathf.Lerp(this.transform.position.y, finalLookatPos.y + cameraOffset.y, yDamping * Time.deltaTime);
			tempPosition.z = finalLookatPos.z +cameraOffset.z;
            this.transform.position = tempPosition;
            transform.LookAt(finalLookatPos);
        }
				
	  }

}
