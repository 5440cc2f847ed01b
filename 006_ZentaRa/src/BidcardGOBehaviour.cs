/*
 * Drags the bid card strip horizontally with a pan gesture on the human's turn, then lets it
 * coast: the release velocity starts an auto-move that slows linearly to a stop. While dragging,
 * Update applies the target position; otherwise it keeps the target equal to the current position.
 * Any new click, touch or tap halts the coasting. Entering and leaving the limitLeft and
 * limitRight triggers sets two flags.
 */
using UnityEngine;
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

[AddComponentMenu("TouchScript/Behaviors/Transformer2D")]
public class BidcardGOBehaviour : MonoBehaviour
{	
	public float Speed = 10f;
	/// <summary>
	/// Coasting stops once its speed falls below floorLimit, and a release faster than upperLimit
	/// is clamped to it.
	/// </summary>
	private float floorLimit = 0.1f;
	private float upperLimit = 25f;

	private BiddingLogic manager;

	private bool goingLeft;

	private bool autoMove = false;
	private float autoSpeed = 0f;

	private bool dragging = false;

	private Vector3 localPositionToGo;
	private Vector3 localScaleToGo;
	private Quaternion localRotationToGo;

	private Vector3 lastLocalPosition;
	private Vector3 lastLocalScale;
	private Quaternion lastLocalRotation;

	private BoxCollider collider;


	private float timePressed;

	private float distance;
	/// <summary>
	/// This is the deceleration per second, and initAutomove sets it equal to the starting speed,
	/// so coasting lasts about one second. For example, a release at 40 is clamped to 25 and covers
	/// roughly 12.5 units.
	/// </summary>
	private float desac = 20f;
	private Vector2 posIni;
	private Vector3 deltaPos;
	private bool colliderLeft;
	private bool colliderRight;

	private void Awake()
	{
		setDefaults();
	}
	
	private void OnEnable()
	{
		if (GetComponent<SimplePanGesture>() != null)
		{
			GetComponent<SimplePanGesture>().StateChanged += panStateChanged;
			
		}
		if (GetComponent<TapGesture>() != null)
		{
			GetComponent<TapGesture>().Tapped += tappedHandler;
		}
	}
	
	private void OnDisable()
	{
		if (GetComponent<SimplePanGesture>() != null)
		{
			GetComponent<SimplePanGesture>().StateChanged -= panStateChanged;
		}
		if (GetComponent<TapGesture>() != null)
		{
			GetComponent<TapGesture>().Tapped -= tappedHandler;
		}
	}

	private void Update()
	{
		// A fresh press cancels coasting before this frame moves the strip.
		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) 
		{
			resetAutomove();
		}

		if (dragging)
		{
			transform.localPosition = localPositionToGo;
		} 
		else
		{
			// Keeping the target equal to the position means a new drag adds its deltas from
			// wherever coasting left the strip.
			localPositionToGo = transform.localPosition;
			  
		}
		if (autoMove)
		{
			// Once the speed drops under floorLimit it is zeroed, so this frame's step is zero.
			if(autoSpeed < floorLimit){
				autoMove = false;
				autoSpeed = 0f;
			}

			float toWalkThisFrame = autoSpeed * Time.deltaTime;
			float toStopThisFrame = desac * Time.deltaTime;

			autoSpeed -= toStopThisFrame;

			Vector3 position = transform.localPosition;

			if(goingLeft){
				// initAutomove sets goingLeft for a positive release velocity, so the strip keeps
				// moving in the direction of the last drag delta.
				position.x += toWalkThisFrame;
			} else {
				position.x -= toWalkThisFrame;
			}

			transform.localPosition = position;
		}
	}

	private void initAutomove(float velocity)
	{
		autoMove = true;

		// A negative velocity is made positive and goingLeft is cleared, so autoSpeed holds only a
		// magnitude.
		if(velocity < 0){
			velocity = velocity * -1;
			goingLeft = false;
		} else {
			goingLeft = true;
		}

		autoSpeed = velocity > upperLimit ? upperLimit : velocity;	

		desac = autoSpeed;
	}

	private void resetAutomove()
	{
		autoMove = false;
		autoSpeed = 0;
	}    

	private void setDefaults()
	{
		localPositionToGo = lastLocalPosition = transform.localPosition;
		collider = this.GetComponent<BoxCollider>();
		manager = GameObject.Find("SceneManager").GetComponent<BiddingLogic>();
		timePressed = 0;

	}    

	private void panStateChanged(object sender, GestureStateChangeEventArgs e)
	{

		var pan = (SimplePanGesture)sender;

		// Pan events outside the human's turn are ignored, including Ended, so no coasting starts
		// from them.
		if (manager.isHumanTurn){
			switch (e.State)
			{
			case Gesture.GestureState.Began:
				timePressed = 0;
				BidManagerRefs.bidboxManager.ReduceBidBtn(); // Cierra la posible cartaovertura
				resetAutomove ();
				dragging = true;
				break;
			case Gesture.GestureState.Changed:
				timePressed += Time.deltaTime;
				deltaPos = pan.LocalDeltaPosition;
				
				if (deltaPos != Vector3.zero)
				{			
					// Only the x delta is applied, so dragging never moves the strip vertically.
					localPositionToGo += new Vector3(deltaPos.x, 0, 0);
				}
				break;
			case Gesture.GestureState.Ended:
				deltaPos = pan.LocalDeltaPosition;
				float dist = Time.deltaTime;
				// The velocity is the last x delta divided by Time.deltaTime. For example, 0.3
				// units over 0.02 s gives 15, which is under the cap of 25.
				float speedDraged = deltaPos.x / dist;
				
				initAutomove(speedDraged);
				timePressed = 0;
				dragging = false;
				break;
			}
			
		}
		
	}

	private void tappedHandler(object sender, System.EventArgs e){
			resetAutomove ();
	}

	
	void OnTriggerExit(Collider col)
	{
		switch (col.name)
		{
		case  "limitLeft":
			colliderLeft = false;
			break;
		case  "limitRight":
			colliderRight = false;
			break;
		}
		
	}
	

	void OnTriggerEnter(Collider col)
	{
		
		switch (col.name)
		{
		case  "limitLeft":
			colliderLeft = true;
			break;
		case  "limitRight":
			colliderRight = true;
			break;
		}
		
		
	}

}
