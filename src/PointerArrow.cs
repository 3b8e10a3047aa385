using UnityEngine;

public class PointerArrow : MonoBehaviour {

	public UISprite arrowSprite;

	private Quaternion baseRotation;
	private bool baseRotationSet;

	public enum AboveBellow{
		above,
		below,
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Places the arrow at the centre of the target's bounds, converted into rootTransform's local
	/// space. It then shifts the arrow 42+offset units above or below that centre.
	/// </summary>
	public void pointAtTarget(GameObject target, Transform rootTransform, bool considerInactive, AboveBellow above, int offset = 0){
		Bounds b = UITools.CalcWrapBounds(target, considerInactive, true);
		Vector3 srcCenter = target.transform.TransformPoint(b.center);
		
		Vector3 targetLocalCenter = rootTransform.InverseTransformPoint(srcCenter);
		transform.localPosition = targetLocalCenter;

		
		float Y = gameObject.transform.localPosition.y;
		float X = gameObject.transform.localPosition.x;
		float Z = gameObject.transform.localPosition.z;
		if (!baseRotationSet) {
			baseRotation = transform.localRotation;
			baseRotationSet = true;
		}
		transform.localRotation = baseRotation;
		if (above == AboveBellow.above) {
						gameObject.transform.localPosition = new Vector3 (X, Y + (42+ offset), Z); 
				} else {
			// The below case rotates the arrow by 180° from its original rotation on each call,
			// so repeated calls keep the same orientation.
			transform.Rotate(0f,0f,180f);
						gameObject.transform.localPosition = new Vector3 (X, Y - (42+ offset), Z); 
				}
		
	}
}
