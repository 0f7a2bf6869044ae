/*
 * Animates the player car spinning out after a speed drop, then recovering. SetSpeedVals must run
 * first: the speed lost sets the swing angle and count, and the new speed sets how far the car
 * slides back. Setting IsStart begins the animation. Each LateUpdate swings the yaw between
 * narrowing limits and slides the car back along z with a fading sideways offset. After the slide,
 * onFinished is called and velocity rises in steps until it passes the new speed; the component
 * then destroys itself.
 */
using UnityEngine;

public class OutOfControlAnim : MonoBehaviour
{
	/// <summary>
	/// Will be called when the tween has finished playing.
	/// </summary>
	
	public OnFinished onFinished;
	public delegate void OnFinished ();

    private Vector3 minDistance;
    private Vector3 maxDistance;

    private float centerAngle = 0;
        
    private float minAngle = -30;
    private float maxAngle = 30;

    private bool isStart = false;

    private float minSpeedRef = 1.67f;
    private float maxSpeedRef = 16.7f;

    private Vector3 currCarPos;
    private float _newSpeed;
    private bool distanceOffDone;
    private float rotationPeroid;
    private float rotationDeltaTime;
    private float xOff;
    private float distancePeroid;
    public bool isSpeedUping;
    private float gap = 1f;
    private int times = 4;
    private float xLeft = -0.3f;
    private float xRight = 0.3f;
    private float tmpVal = 1.1f;

	void Start ()
	{
        
	}
    /// <summary>
    /// Any assignment, even false, starts the animation and hides the speed-up effect and tail
    /// light until recovery.
    /// </summary>
    public bool IsStart
    {
        get { return isStart; }
        set
        {
            isStart = true;   
			CarControl.BaseCar.player.ShowSpeedUpEff(false);
			CarControl.BaseCar.player.OpenTailLight(false);
            GamePagePanel.Instance.CarIsSpeedUpping = true;
        }
    }

    /// <summary>
    /// A drop of 37.5 gives an angle of 8: the first swing takes about 0.27 s, there are 6 swings
    /// between -8 and 8, and centerAngle is 0. The slide back is 60% of the distance after capping
    /// at maxOffset, and a tenth of that distance is the slide's duration in seconds.
    /// </summary>
    public void SetSpeedVals(float oldSpeed, float newSpeed,float maxOffset)
    {
        _newSpeed = newSpeed;
        float speedDiff = oldSpeed - newSpeed;
        float angle = getOffsetAngle(speedDiff);
        rotationPeroid = angle / 30;
        times = 2 + (int)(angle / 2);
        minAngle = -angle;
        maxAngle = angle;
        centerAngle = (minAngle + maxAngle) / 2;
        currCarPos = CarControl.BaseCar.player.position;
        minDistance = currCarPos;
        float distance = getOffsetDistance(newSpeed);
        distance = distance > maxOffset ? maxOffset : distance;
        currCarPos.z -= distance*0.6f;
        maxDistance = currCarPos;
        distancePeroid = distance* 0.1f;
        direct = NGUITools.RandomRange(0, 100) > 50 ? 1 : -1;
    }
    /// <summary>
    /// Clamps speed to 1.67..16.7 and maps it linearly onto 5.2..0.2, so lower new speeds slide
    /// further; 16.7 gives 0.2.
    /// </summary>
    float getOffsetDistance(float speed)
    {
        speed = Mathf.Max(minSpeedRef, speed);
        speed = Mathf.Min(maxSpeedRef, speed);
        float result = 0.2f + (maxSpeedRef - speed) *5f / (maxSpeedRef - minSpeedRef);

        return result;
    }

    /// <summary>
    /// Clamps the drop to 5..70 and maps it linearly onto 4..12 degrees.
    /// </summary>
    float getOffsetAngle(float speedDiff)
    {
        speedDiff = Mathf.Max(speedDiff, 5f);
        speedDiff = Mathf.Min(speedDiff, 70);
        float result = 4 + (speedDiff - 5) *8 / (70 - 5);

        return result;
    }
	
	void LateUpdate ()
	{
        if (!isStart)
        {
            return;
        }
        UpdateRoation();
        UpdateDistance();
        UpdateSpeedUp();
    }

    int direct = 1;
    /// <summary>
    /// rotationDeltaTime runs from 0 to 1 over one swing. At each swing end the direction flips,
    /// the limit just reached moves 1 degree toward the centre, the period grows by 0.1 (minimum
    /// 0.4) and times drops by one. Swinging stops once times is 1 or less and a new swing is under
    /// 0.2 done.
    /// </summary>
    void UpdateRoation()
    {
        if (times <= 1 && rotationDeltaTime < 0.2)
        {
            return;
        }    
        rotationDeltaTime += Time.deltaTime / rotationPeroid;
        if (direct > 0 && rotationDeltaTime >= 1)
        {
            direct = -1;
            rotationDeltaTime = 0;

            maxAngle -= gap;
            maxAngle = Mathf.Max(centerAngle, maxAngle);
            rotationPeroid += 0.1f;
            rotationPeroid = Mathf.Max(rotationPeroid, 0.4f);
            times--;
        }
        else if (direct < 0 && rotationDeltaTime >= 1)
        {
            direct = 1;
            rotationDeltaTime = 0;

            minAngle += gap;
            minAngle = Mathf.Min(centerAngle, minAngle);
            rotationPeroid += 0.1f;
            rotationPeroid = Mathf.Max(rotationPeroid, 0.4f);
            times--;
        }
        xOff = getOffXVal(rotationDeltaTime);

        float angle = 0;
        if (direct > 0)
        {
            angle = Mathf.LerpAngle(minAngle, maxAngle, rotationDeltaTime);
        }
        else
        {
            angle = Mathf.LerpAngle(maxAngle, minAngle, rotationDeltaTime);
        }

        // The angle is doubled, so an 8-degree limit yaws the car 16 degrees.
        transform.eulerAngles = new Vector3(0, angle*2, 0);

        
        CarControl.BaseCar.player.UpdateShadow();
    }

    /// <summary>
    /// The offset sweeps between xLeft and xRight in step with the swing; both bounds shrink toward
    /// zero by 0.02 per call, so the wobble ends after 15 calls.
    /// </summary>
    float getOffXVal(float rate)
    {

        float off = 0;
        rate = Mathf.Min(rate, 1);
        if (direct > 0)
        {
            off = xRight - rate * (xRight - xLeft);
        }
        else
        {
            off = xLeft + rate *(xRight - xLeft);            
        }
        xRight -= 0.02f;
        xLeft += 0.02f;
        xRight = Mathf.Max(0, xRight);
        xLeft = Mathf.Min(0, xLeft);
        return off;
    }
	
    float distanceDeltaTime = 0;
    /// <summary>
    /// Skipped during recovery. tmpVal starts at 1.1 and falls 0.01 per frame to 1, so early frames
    /// advance up to 10% faster.
    /// </summary>
    void UpdateDistance()
    {   
		if (isSpeedUping)
		{
			return;
		}
        distanceDeltaTime += Time.deltaTime * tmpVal / distancePeroid;
        tmpVal -= 0.01f;
        tmpVal = Mathf.Max(tmpVal, 1);
        if (distanceDeltaTime > 1)
        {
            OutoffControlEnd();
        }
        // A raised car drops 0.1 per frame until it is at or below zero height.
        if (currCarPos.y > 0)
        {
            currCarPos.y -= 0.1f;
        }
        Vector3 pos = new Vector3(currCarPos.x + xOff, currCarPos.y, Mathf.Lerp(minDistance.z, maxDistance.z, distanceDeltaTime));
        CarControl.BaseCar.player.position = pos;
        transform.position = pos;
        


        CarControl.BaseCar.player.UpdateShadow();
        // The slide also ends within 0.2 of the target z.
        if (pos.z - maxDistance.z < 0.2)
        {
            OutoffControlEnd();
        }

	}

	/// <summary>
	/// Adds 0.5 per frame while velocity is below the new speed; once velocity is above it, clears
	/// the flags and removes the component.
	/// </summary>
	private void UpdateSpeedUp()
	{
		if (!isSpeedUping)
		{
            return;
		}
        if (CarControl.BaseCar.player.velocity < _newSpeed)
        {
            CarControl.BaseCar.player.velocity += 0.5f;
        }
		if (CarControl.BaseCar.player.velocity > _newSpeed)
		{
            isSpeedUping = false;
            GamePagePanel.Instance.CarIsSpeedUpping = false;
			Destroy(this);
		}
		
	}
	public void AnimationEnd()
	{
		transform.eulerAngles = new Vector3(0, 0, 0);
	}
	/// <summary>
	/// Starts recovery from 10% of the new speed with the base acceleration, and shows the effect
	/// and tail light again.
	/// </summary>
	void OutoffControlEnd()
	{
        if (onFinished != null)
        {
            onFinished();
        }
		isSpeedUping = true;
		CarControl.BaseCar.player.ShowSpeedUpEff(true);
		CarControl.BaseCar.player.OpenTailLight(true);
		CarControl.BaseCar.player.velocity = _newSpeed * 0.1f;
		CarControl.BaseCar.player.acceleration = CarControl.BaseCar.player.acceleration0;
	}
    /// <summary>
    /// Also clears the panel flag when the component is destroyed elsewhere, if the panel still
    /// exists.
    /// </summary>
    void OnDestroy()
    {
        if (GamePagePanel.Instance != null)
        {
            GamePagePanel.Instance.CarIsSpeedUpping = false;
        }
    }
}
