/*
 * Orbits the camera around a target transform in the style of Maya: left drag rotates, right drag
 * zooms and middle drag pans the target, optionally only while left alt is held. Update moves the
 * target with the Vertical and Horizontal axes and, when focus is enabled, handles click selection
 * and the F focus key. LateUpdate then places the camera from yaw x, pitch y and distance, and
 * raycasts to refresh selectTarget. So a click in Update acts on whatever the previous frame's
 * raycast hit.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Maya Style Camera Control")]
public class MayaCamera : MonoBehaviour {

	public Texture contralGuild;
	
	public Transform target;
	public float distance = 200.0f;	
   	public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
	public float cameraMoveSpeed = 500.0f;
	public float ZoomSpeed = 500.0f;
	public float maxZoomDistance = 2000.0f;
	public float minZoomDistance = 0.0f;
	public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
	
	public Color onMouseSelectColour = Color.green;
	public bool enableAltKey = false;
	public bool enableFocus = false;

	private Transform selectTarget;
	private Transform currentSelectTarget;
	private Color originalColor;
	private float moveSpeed;
	private float zoomSpeed;
	private float x = 0.0f;
    private float y = 0.0f;
	
    void Start () {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

		// Clamping max into 5..10000 and min to at most max minus 1 keeps the distance clamp in
		// LateUpdate from ever getting min above max.
		ZoomSpeed = Mathf.Abs(ZoomSpeed);
		maxZoomDistance = Mathf.Abs(maxZoomDistance);
		maxZoomDistance = Mathf.Clamp(maxZoomDistance, 5.0f, 10000.0f);
		minZoomDistance = Mathf.Clamp(minZoomDistance, 0.0f, maxZoomDistance - 1.0f);
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    void Update () {
		if (enableFocus) {
			if (Input.GetKeyDown("mouse 0") && !Input.GetKey("left alt")) {
				if (selectTarget) {
					if (currentSelectTarget)
						currentSelectTarget.renderer.material.color = originalColor;
					// Only one original colour is kept, for currentSelectTarget, so it is saved
					// before tinting and restored on deselect.
					originalColor = selectTarget.renderer.material.color;
					selectTarget.renderer.material.color = onMouseSelectColour;
					currentSelectTarget = selectTarget;
				}
				else if (currentSelectTarget) {
					currentSelectTarget.renderer.material.color = originalColor;
					currentSelectTarget = null;
				}
			}
			if (Input.GetKeyDown("f"))
			{
				FocusToSelectTarget();
			}
		}
		Vector3 forward = transform.TransformDirection( Vector3.forward );
		// Zeroing y and normalizing keeps keyboard motion on the ground plane at the same speed
		// however far the camera is pitched.
		forward.y = 0;
		forward = forward.normalized;
		forward *= Input.GetAxisRaw("Vertical") * 40f * Time.deltaTime;
		// Vector3.left times -40 moves the target to the camera's right for positive Horizontal
		// input.
		Vector3 right = transform.TransformDirection( Vector3.left ) * Input.GetAxisRaw("Horizontal") * -40f * Time.deltaTime;
		target.Translate(forward + right);
	}
	
	void LateUpdate () {
        if (target)
        {
			// Speeds grow with distance: at distance 200, ZoomSpeed 500 and max 2000, zoomSpeed is
			// 200*500/2000+50 = 100.
			zoomSpeed = (distance * ZoomSpeed / maxZoomDistance) + 50.0f;
			moveSpeed = (distance * cameraMoveSpeed / maxZoomDistance) + 50.0f;

			//alt is press or not
			if (Input.GetKey("left alt") || !enableAltKey)
			{
               //mouse left drag to rotate
				if (Input.GetKey("mouse 0")) 
				{
					x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
					y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
        
					// Pitch stays within yMinLimit..yMaxLimit, -20..80 degrees by default.
					y = ClampAngle(y, yMinLimit, yMaxLimit);		
				}
				//mouse right drag to zoom in and out
				else if (Input.GetKey("mouse 1"))
				{
					distance -= Input.GetAxis("Mouse X") * zoomSpeed * 0.02f;
					distance -= Input.GetAxis("Mouse Y") * zoomSpeed * 0.02f;
				}
				//mouse middle drag to move target horizontally and vertically
				else if(Input.GetKey("mouse 2"))
				{
					Vector3 forward = transform.TransformDirection( Vector3.left );
					target.position += forward * moveSpeed * Input.GetAxisRaw("Mouse X") * 0.02f;
					target.position = new Vector3(target.position.x,
						target.position.y + Input.GetAxisRaw("Mouse Y") * moveSpeed * 0.02f * -1,
						target.position.z);
				}

				distance = Mathf.Clamp(distance, minZoomDistance, maxZoomDistance);

				Quaternion rotation = Quaternion.Euler(y, x, 0);
				// The camera sits distance back along the rotated forward axis; with no rotation
				// and distance 200 it is at target plus (0,0,-200).
				Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
				
				transform.rotation = rotation;
				transform.position = position;   
			}
			if (enableFocus)
				SelectTarget();
		}
    }

	void OnGUI()
	{
		GUI.DrawTexture(new Rect(0,100,256,256),contralGuild);
	}

	void SelectTarget()
	{
		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
    	RaycastHit hit = new RaycastHit();
 		if (Physics.Raycast( ray, out hit, 1000.0f )) {
        	Debug.DrawLine( ray.origin, hit.point );
			selectTarget = hit.transform;
		}
	    else {
			selectTarget = null;
		}
	}

	void FocusToSelectTarget()
	{
		if(currentSelectTarget)
		{
			target.position = currentSelectTarget.position;
			// Focusing pulls the camera to within 200 units of the selected object.
			distance = Mathf.Clamp(distance, 1.0f, 200.0f);
		}

	}
	
    static float ClampAngle (float angle, float min, float max) {
        // The angle is wrapped by 360 at most once before the clamp.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp (angle, min, max);
    }
}
