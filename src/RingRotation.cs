using UnityEngine;

public class RingRotation : MonoBehaviour {

    public Vector3 RotationAxis;
    public float RotationSpeed;

    private Transform myT;
    // Use this for initialization
    void Awake() 
    {
        myT = transform;
    }
    
    // Update is called once per frame
    void Update() {
    // Rotation speed is per second because it is scaled by frame time.
    myT.RotateAroundLocal(RotationAxis, RotationSpeed * Time.deltaTime);
    }
}
