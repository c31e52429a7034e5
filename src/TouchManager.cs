/*
 * Provides one TouchManager on demand. Instance returns the cached component, otherwise finds one
 * in the scene, otherwise creates a GameObject named TouchManager to hold it. Awake keeps that
 * object across scene loads. The touch vector starts at zero and the three touch handlers have
 * empty bodies.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {

    private static TouchManager _instance;

    public static TouchManager Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType(typeof(TouchManager)) as TouchManager;
                if(_instance == null) {
                    _instance = new GameObject("TouchManager").AddComponent<TouchManager>();
                }
            }
            return _instance;
        }
    }

    public Vector3 touch = Vector3.zero;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    private void TouchBegin() {
    }

    private void TouchMove() {
    }

    private void TouchEnd() {
    }
}
