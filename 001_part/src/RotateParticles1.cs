/*
 * Spins this object about the world Y axis every frame.
 */
using UnityEngine; 

[System.Serializable]
public partial class RotateParticles1 : MonoBehaviour
{
    public float magicParticlesRotation;
    public float mprSpeed;

    public RotateParticles1() {
        magicParticlesRotation = 10f;
        mprSpeed = 1.75f;
    }   
    // Use this for initialization
    public virtual void Start() {
    }
    // Update is called once per frame
    public virtual void Update() {
        // The third argument is 0f times the rest, so always zero; the turn is mprSpeed degrees
        // per frame, 1.75 by default, regardless of frame time.
        transform.Rotate ( 0f, mprSpeed,0f * magicParticlesRotation * Time.deltaTime, Space.World);
    }
 
    public virtual void Main() {}
}
