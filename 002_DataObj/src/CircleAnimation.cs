using UnityEngine;

/// <summary>
/// Spins the object about its Z axis, one full turn every periodSeconds; set direct to -1 to
/// reverse.
/// </summary>
public class CircleAnimation : MonoBehaviour
{
    private float anglePerFrame;
    
    public int periodSeconds = 10;

    public bool start = true;
    
    public int direct = 1;
    
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        // Scaled by frame time so speed does not depend on frame rate; with a 10 s period at 60
        // fps that is about 0.6 degrees a frame. A periodSeconds of 0 divides by zero.
        anglePerFrame = direct * 360 * Time.deltaTime / periodSeconds;
        if (start)
        {
            gameObject.transform.Rotate(Vector3.forward * anglePerFrame);
        }
    }
}
