using UnityEngine;

public class FollowGameTarget : MonoBehaviour
{


    public Transform target;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            // A fixed world offset keeps this object above and to the left of the target.
            gameObject.transform.position = target.position + new Vector3(-2.1f, 3.3f, -0.1f);
        }
    }
}
