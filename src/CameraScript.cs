/*
 * Follows Target plus Offset each LateUpdate, moving at most one unit per frame.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public GameObject Target;
    public Vector3 Offset;

    public void LateUpdate()
    {
        transform.position = Vector3.MoveTowards(transform.position, Target.transform.position + Offset, 1f);
    }
}
