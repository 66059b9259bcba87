/*
 * While the left mouse button is held, spawns the prefab where a ray from this object's camera
 * through the cursor hits a collider, once per rate seconds.
 */
using UnityEngine;

[System.Serializable]
public partial class PrefabAtPoint : MonoBehaviour
{
    public GameObject @object;
    public float rate = 0.1f;
    private float nextCopy = 0.0f;

    public virtual void Update() {
        if (Input.GetKey ("mouse 0") && !(Time.time<=nextCopy)) {
            // With rate 0.1, a held button spawns about ten copies per second.
            nextCopy = Time.time+rate;
            var ray = GetComponent<Camera>().ScreenPointToRay (Input.mousePosition);
            var hit= default(RaycastHit);
            if (Physics.Raycast (ray,out hit)) {
                // Aligns the prefab's up axis with the surface normal.
                var rotation = Quaternion.FromToRotation (Vector3.up,hit.normal);
                Instantiate (@object,hit.point,rotation);
            }
        }
    }
 
    public virtual void Main() {}
}
