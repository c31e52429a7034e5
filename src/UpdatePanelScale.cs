using UnityEngine;
/// <summary>
/// brief 补丁的scrollView存在缩放时的bug的情况，通过改变大小来修复
/// 限制：只能通过缩放scrollView的parent而不能缩放scrollView本身
/// </summary>
public class UpdatePanelScale : MonoBehaviour {
    /// <summary>
    /// Returns at once when world scale is already uniform. Otherwise it keeps the world scale
    /// along the scroll axis, sets local scale so all three axes reach that value, rescales the
    /// panel clipping to match, and gives children the inverse scale.
    /// </summary>
    void Start () {    
        if (Mathf.Approximately (transform.lossyScale.x, transform.lossyScale.y) && Mathf.Approximately (transform.lossyScale.x, transform.lossyScale.z)) {
            return;
        }
        UIScrollView scrollView = transform.GetComponent<UIScrollView> ();
        float scale = 1f;
        if (scrollView.movement == UIScrollView.Movement.Vertical) {
            scale = transform.lossyScale.y;
        } else if (scrollView.movement == UIScrollView.Movement.Horizontal) {
            scale = transform.lossyScale.x;
        } else {
            Debug.LogError ("Unsupported UIScrollView Movement");
            return;
        }
        // For example, a vertical view with local scale 1 under a parent scaled (2, 1, 1) gets
        // local scale (0.5, 1, 1), making its world scale 1 on every axis.
        transform.localScale = new Vector3 (scale / transform.lossyScale.x, scale / transform.lossyScale.y, scale / transform.lossyScale.z);
        UIPanel panel = transform.GetComponent<UIPanel> ();
        // Dividing by the new local scale, for example 0.5 on x, doubles the clip width and
        // offset, so the clipped area keeps its world-space size.
        panel.baseClipRegion = new Vector4 (panel.baseClipRegion.x / transform.localScale.x, panel.baseClipRegion.y / transform.localScale.y, panel.baseClipRegion.z / transform.localScale.x, panel.baseClipRegion.w / transform.localScale.y);
        panel.clipOffset = new Vector2 (panel.clipOffset.x / transform.localScale.x, panel.clipOffset.y / transform.localScale.y);
        for (int i = 0; i < transform.childCount; ++i) {
            // Each child gets the inverse of the new local scale, so its world size stays as it
            // was before the change.
            transform.GetChild (i).localScale = new Vector3 (1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
        }
    }
}
