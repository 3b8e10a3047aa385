/*
 * Plays a sprite-frame attack effect that moves from a start point to a target point. Start picks
 * the sprite prefix, frame count, looping and start position from the attack type. It then parks
 * the object far off-screen and starts waitStart. After _waitTime, waitStart turns on Update's
 * animation and movement and schedules destruction after 0.4 / battleSpeed seconds.
 */
using UnityEngine;
using System.Collections;

public class AttackAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public int frameCount;
	public bool loop = false;
	
	/// <summary>
	/// One frame every 0.033 seconds, which is about 30 frames per second.
	/// </summary>
	private const float MAX_TIME_PER_FRAME = 0.033f;
	private float time;
	private UISprite sprite;
	/// <summary>
	/// Frames are numbered from 1 and formatted with two digits, so prefix "blade" and frame 1 give
	/// "blade01".
	/// </summary>
	private int currentFrame = 1;

	public Vector3 startPos;
	public Vector3 endPos;
	
	private float totalTimeToPlay = 0;
	private float startTime = 0;
	
	public  AttackType _type;
	public  CardType _cardType;
	public float _waitTime = 0;
	public bool _isLeft;
	
	private bool _isStart = false;
	
	void Start()
	{
		
		this.gameObject.SetActive(true);
		
		time = MAX_TIME_PER_FRAME;
		sprite = this.gameObject.GetComponent<UISprite>();
		// This line still uses the inspector value of namePrefix, because the switch below
		// replaces the prefix only afterwards.
		sprite.spriteName = string.Format("{0}{1:D2}", namePrefix, currentFrame);
		
		if(sprite != null)
			sprite.color = Color.white;
		else
			Debug.LogError("Can't find UISlicedSprite for voice recording button pressed.");
		
		// Every type ends at this point. Blade and Claw also start here, so they stay at the
		// target instead of travelling to it.
		Vector3 end_height = new Vector3(0, 60, endPos.z - 5);
		
		
		switch (_type)
		{
		case AttackType.Blade:
			namePrefix = "blade";
			frameCount = 6;
			loop = false;
			startPos = end_height;
			break;
		case AttackType.Claw:
			namePrefix = "bite";
			frameCount = 6;
			loop = false;
			startPos = end_height;
			break;
		case AttackType.Arrow:
			namePrefix = "arrow";
			frameCount = 3;
			loop = true;
		
			// The start point becomes relative to the target and is raised by 20. For example, a
			// start of (300,100) and a target of (100,50) give (200,70) at end_height's depth.
			startPos = new Vector3(startPos.x - endPos.x,startPos.y - endPos.y + 20,end_height.z);
			break;
		case AttackType.Magic:
			namePrefix = GetMagicPrefix(_cardType);
			frameCount = 3;
			loop = true;
		
			startPos = new Vector3(startPos.x - endPos.x,startPos.y - endPos.y + 20,end_height.z);
			break;
		}
		
		// Must come after the switch, because the ranged cases read the original endPos.
		endPos = end_height;
		
		if (!_isLeft)
		{
			transform.localRotation = new Quaternion(0,0,0,0);
		}
		else
		{	
			transform.localRotation = new Quaternion(0,180,0,0);
		}
	
		// Hides the effect until waitStart sets _isStart, because Update does not position it
		// before then.
		transform.position = new Vector3(99999,99999,99999);
		StartCoroutine(waitStart(_waitTime));
	}
	
	void Update()
	{
		if(_isStart)
		{
			time -= Time.deltaTime;
			if(time < 0)
			{
				sprite.spriteName = string.Format("{0}{1:D2}", namePrefix, currentFrame);
				currentFrame++;
				time = MAX_TIME_PER_FRAME;
			}
			
			
			
			// The counter is reset as soon as it reaches frameCount, so that frame is never shown.
			// With frameCount 6, frames 01 to 05 play.
			if(currentFrame == frameCount)
			{
				ResetSprite();
			}
			
			{
				float distance = Vector3.Distance(startPos, endPos);
				// The effect moves 800 units per second, multiplied by battleSpeed. Vector3.Lerp
				// clamps lerpVal to 0–1, so the effect stops at the target offset.
				float passedDistance = (Time.time - startTime) * 800 * GameManager.GetInstance().battleSpeed;
				
				float lerpVal = passedDistance/distance;
				
				this.gameObject.transform.localPosition = Vector3.Lerp (startPos + new Vector3(0, 55, 0), endPos + new Vector3(0, 15, 10), lerpVal);
			}
		}
	}
	
	/// <summary>
	/// A looping effect only rewinds to frame 1. A non-looping effect is deactivated and destroyed.
	/// </summary>
	public void ResetSprite()
	{
		currentFrame = 1;
		if(!loop)
		{
			this.gameObject.SetActive(false);
			sprite.spriteName = string.Format("{0}{1:D2}", namePrefix, currentFrame);
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Returns an empty prefix for any card colour that is not listed.
	/// </summary>
	private string GetMagicPrefix(CardType cardType)
	{
		string ret = string.Empty;
		switch (cardType)
		{
			case CardType.Red:
				ret = "fire";
				break;
			case CardType.Green:
				ret = "life";
				break;
			case CardType.Blue:
				ret = "water";
				break;
			case CardType.White:
				ret = "light";
				break;
			case CardType.Black:
				ret = "dark";
				break;
			default:
				break;
		}
		
		return ret;
	}
	
	IEnumerator delThis(float lifetime)
	{
		yield return new WaitForSeconds(lifetime);
	
		Destroy(this.gameObject);
		Destroy(this);
	}
	
	public IEnumerator waitStart(float waitTime)
	{
	    yield return new WaitForSeconds(waitTime);

        _isStart = true;
		startTime = Time.time;
		// Lifetime shrinks as battle speed grows, so battleSpeed 2 gives 0.2 seconds. This timer
		// is what ends looping effects.
		StartCoroutine(delThis(0.4f/GameManager.GetInstance().battleSpeed));
	}
}
