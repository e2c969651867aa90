/*
 * Runs the same Gravity, Shoot, Swing or Thrust, Apex and Gravity cycle as the other swing
 * controller, but chooses the animation from the sign of the input's vertical part instead of at
 * random and moves only horizontally. Move stores that choice in swingAnimIndex, a zero-based
 * index into the duration tables, and every later action in the cycle reads it. The nested action
 * classes share the controller's private displacement, velocity and animator through a back
 * reference. Update advances the running actions and writes the offset plus the swing bob to the
 * local position.
 */
using UnityEngine;

public class SwingRunnerControllerOption3 : AbstractRunnerController
{
	[SerializeField]
	private float areaWidth;
	[SerializeField]
	private float areaHeight;
	[SerializeField]
	private float moveSpeed;
	[SerializeField]
	private float maxForwardSpeed;
	[SerializeField]
	private float gravity;
	[SerializeField]
	private float apexForce;
	[SerializeField]
	private float bobDepth;
	[SerializeField]
	private Animator characterAnimator;
	[SerializeField]
	private LineRunner lineRunner;
	/// <summary>
	/// Registry of the five actions; each action ends itself before starting its successor.
	/// </summary>
	private PropertyModifierManager areaPositionModifier;
	private ShootActionModifier shootActionModifier;
	private SwingActionModifier swingActionModifier;
	private ApexActionModifier apexActionModifier;
	/// <summary>
	/// Horizontal-only step set by Move; its y is always zero.
	/// </summary>
	private Vector3 moveVector;
	private Vector3 moveDisplacement;
	private float minWidth;
	private float maxWidth;
	private float minHeight;
	private float maxHeight;
	
	/// <summary>
	/// Vertical velocity changed by Shoot, Apex and Gravity; Swing and Thrust leave it untouched.
	/// </summary>
	private float apexAcceleration;
	
	/// <summary>
	/// Durations in seconds, indexed directly by swingAnimIndex 0 to 5.
	/// </summary>
	private static float[] animShoot = new float[] {
		0.708f, 0.750f, 0.500f, 0.417f, 0.458f, 0.792f
	};
	
	private static float[] animSwingThrust = new float[] {
		1.875f, 1.750f, 0.833f, 1.042f, 0.792f, 1.583f
	};
	
	private static float[] animApex = new float[] {
		1.542f, 1.667f, 2.042f, 1.708f, 1.500f, 2.208f
	};
	
	/// <summary>
	/// Index groups chosen by input direction: upward input picks 0, 1 or 4, downward input picks 2
	/// or 3, and level input uses index 5.
	/// </summary>
	private static int[] longAnim = new int[] {0, 1, 4};
	private static int[] shortAnim = new int[] {2, 3};
	
	/// <summary>
	/// Set only by Move and read by every action until the next Move; it starts at 0.
	/// </summary>
	private int swingAnimIndex;
	
	#region IRunnerController implementation
	
	/// <summary>
	/// Only this flag stops Update from advancing the actions and writing the position.
	/// </summary>
	public bool IsPaused 
	{
		get;
		set;
	}

	#endregion
	
	void Awake ()
	{
		areaPositionModifier = new PropertyModifierManager();
		
		shootActionModifier = new ShootActionModifier(this);
		// Kept so Update can read its SwingDisplacement every frame.
		swingActionModifier = new SwingActionModifier(this);
		apexActionModifier = new ApexActionModifier(this);
		
		areaPositionModifier.AddPropertyModifier("Shoot", shootActionModifier);
		areaPositionModifier.AddPropertyModifier("Swing", swingActionModifier);
		areaPositionModifier.AddPropertyModifier("Apex", apexActionModifier);
		areaPositionModifier.AddPropertyModifier("Thrust", new ThrustActionModifier(this));
		areaPositionModifier.AddPropertyModifier("Gravity", new GravityActionModifier(this));
		
		// Half-extents around zero, e.g. areaHeight 6 allows y from -3 to 3.
		minWidth = -areaWidth * 0.5f;
		maxWidth = areaWidth * 0.5f;
		minHeight = -areaHeight * 0.5f;
		maxHeight = areaHeight * 0.5f;
		
		IsPaused = false;
	}
	
	void Update ()
	{
		if (!IsPaused)
		{
			areaPositionModifier.UpdatePropertyModifier();
			
			// The bob is added after clamping and is zero whenever Swing is not running.
			transform.localPosition = moveDisplacement + swingActionModifier.SwingDisplacement;
		}
	}
	
	/// <summary>
	/// Must be set before StartControl, which calls SetSpeed on it.
	/// </summary>
	public void SetLineRunner(LineRunner lineRunner)
	{
		this.lineRunner = lineRunner;
	}
	
	public override void StartControl ()
	{
		lineRunner.SetSpeed(maxForwardSpeed);
		// Zeroing the velocity makes the first Gravity step start from rest.
		apexAcceleration = 0.0f;
		// Starting Gravity opens the window in which Move accepts input.
		areaPositionModifier.StartPropertyModifier("Gravity");
	}
	
	public override void EndControl ()
	{
		// Stopping Thrust through here restores the base speed through its End.
		areaPositionModifier.ClearPropertyModifiers();
	}
	
	#region IRunnerController implementation
	
	public override void Move (Vector2 moveVector)
	{
		// Input during an action cycle, or before StartControl, is discarded.
		if (!areaPositionModifier.HasPropertyModifier("Gravity"))
		{
			return;
		}
		
		if (moveVector.magnitude == 0.0f)
		{
			return;
		}
	
		this.moveVector = moveVector;
		
		// Only the sign of y matters: (0.3, 0.8) draws from longAnim, (0.3, -0.8) from shortAnim,
		// and (1, 0) gives 5.
		if (moveVector.y > 0.0f)
		{
			// Random.Range with ints excludes the maximum, so every entry of the group can be
			// drawn.
			swingAnimIndex = longAnim[Random.Range(0, longAnim.Length)];
		}
		else if (moveVector.y < 0.0f)
		{
			swingAnimIndex = shortAnim[Random.Range(0, shortAnim.Length)];
		}
		else
		{
			swingAnimIndex = 5;
		}
		
		// Vertical input only picks the animation; the step itself is horizontal.
		this.moveVector.y = 0.0f;
		
		// Normalizing (x, 0) leaves (1, 0) or (-1, 0), so any sideways input moves at full speed,
		// while purely vertical input leaves a zero vector and no drift.
		if (this.moveVector.x != 0.0f)
		{
			this.moveVector = this.moveVector.normalized;
		}
		else
		{
			this.moveVector.x = 0.0f;
		}
		
		// E.g. moveSpeed 3 and deltaTime 0.02 give a step of 0.06 per frame, fixed for the whole
		// cycle.
		this.moveVector *= moveSpeed * Time.deltaTime;
		
		// Gravity ends first so that only Shoot integrates the velocity.
		areaPositionModifier.EndPropertyModifier("Gravity");
		areaPositionModifier.StartPropertyModifier("Shoot");
	}

	#endregion

	private void StepMove()
	{
		// z stays unchanged; x is added and then both axes are clamped.
		moveDisplacement += new Vector3(moveVector.x, moveVector.y);
		ClampDisplacement();
	}
	
	public void ClampDisplacement()
	{
		// Public so the nested actions can clamp after they change the offset.
		moveDisplacement.x = Mathf.Clamp(moveDisplacement.x, minWidth, maxWidth);
		moveDisplacement.y = Mathf.Clamp(moveDisplacement.y, minHeight, maxHeight);
	}
	
	public override void Reset ()
	{
		// Clears all actions, so Move stays ignored until StartControl runs again.
		moveDisplacement = Vector3.zero;
		EndControl ();
		transform.localPosition = moveDisplacement;
	}

	#region IRunnerController implementation
	public override void Pause ()
	{
	}
	public override void Unpause ()
	{
	}
	#endregion
	
	private class ShootActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption3 swingRunnerController;
		private float duration;
		
		public ShootActionModifier (SwingRunnerControllerOption3 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		public void Start ()
		{
			// The animator's Anim value is the index plus one, so index 4 sets Anim 5.
			swingRunnerController.characterAnimator.SetInteger("Anim", swingRunnerController.swingAnimIndex + 1);
			swingRunnerController.characterAnimator.SetTrigger("Shoot");
			duration = animShoot[swingRunnerController.swingAnimIndex];
		}
		public void Update ()
		{
			duration -= Time.deltaTime;
			
			// Vertical motion continues as under Gravity while Shoot plays.
			swingRunnerController.apexAcceleration -= swingRunnerController.gravity * Time.deltaTime;
			swingRunnerController.moveDisplacement += Vector3.up * swingRunnerController.apexAcceleration * Time.deltaTime;
			swingRunnerController.ClampDisplacement();
			
			if (duration <= 0.0f)
			{
				swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
				// Index 4, reachable only from upward input, leads to Thrust; every other index
				// leads to Swing.
				if (swingRunnerController.swingAnimIndex != 4)
				{
					swingRunnerController.areaPositionModifier.StartPropertyModifier("Swing");
				}
				else
				{
					swingRunnerController.areaPositionModifier.StartPropertyModifier("Thrust");
				}
			}
		}
		public void End ()
		{
		}
		#endregion
	}
	
	private class SwingActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption3 swingRunnerController;
		private float frame;
		private float t;
		private bool isSwingDown;
		private float duration;
		
		public SwingActionModifier (SwingRunnerControllerOption3 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		public Vector3 SwingDisplacement
		{
			get;
			private set;
		}
		
		#region IPropertyModifier implementation
		public void Start ()
		{
			swingRunnerController.characterAnimator.SetTrigger("Swing");
			duration = animSwingThrust[swingRunnerController.swingAnimIndex];
			isSwingDown = true;
			SwingDisplacement = Vector3.zero;
			frame = 0.0f;
		}
		public void Update ()
		{
			// Advancing by 2 / duration per second makes each half last duration / 2; index 5
			// gives 0.7915 s per half.
			frame += Time.deltaTime * 2.0f / duration;
			// Clamped so the exact test for 1 below can pass.
			if (frame > 1.0f)
			{
				frame = 1.0f;
			}
			
			if (isSwingDown)
			{
				// SmoothStep eases the bob down from 0 to 1 and back up from 1 to 0.
				t = Mathf.SmoothStep(0.0f, 1.0f, frame);
			}
			else
			{
				t = Mathf.SmoothStep(1.0f, 0.0f, frame);
			}
			
			SwingDisplacement = Vector3.down * swingRunnerController.bobDepth * t;
			
			// A full swing is a down half followed by an up half; only after the up half does it
			// end itself and start Apex, and Start resets the direction for the next swing.
			if (frame == 1.0f)
			{				
				if (!isSwingDown)
				{
					swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
					swingRunnerController.areaPositionModifier.StartPropertyModifier("Apex");
				}
				
				isSwingDown = !isSwingDown;
				frame = 0.0f;
			}
			
			// Horizontal step only; the vertical velocity keeps its value during Swing.
			swingRunnerController.StepMove();
		}
		public void End ()
		{
			// Zeroed so Update stops adding the bob once the swing is over.
			SwingDisplacement = Vector3.zero;
		}
		#endregion
	}
	
	private class ApexActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption3 swingRunnerController;
		private float duration;
		
		public ApexActionModifier (SwingRunnerControllerOption3 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		
		public void Start ()
		{
			swingRunnerController.characterAnimator.SetTrigger("Apex");
			duration = animApex[swingRunnerController.swingAnimIndex];
			// Launch: the vertical velocity jumps to apexForce, then decays by gravity each frame.
			swingRunnerController.apexAcceleration = swingRunnerController.apexForce;
		}
		public void Update ()
		{
			duration -= Time.deltaTime;
			
			swingRunnerController.apexAcceleration -= swingRunnerController.gravity * Time.deltaTime;
			swingRunnerController.moveDisplacement += Vector3.up * swingRunnerController.apexAcceleration * Time.deltaTime;
			swingRunnerController.ClampDisplacement();
			
			// Apex hands back to Gravity, which lets Move accept input again; apexAcceleration
			// carries over.
			if (duration <= 0.0f)
			{
				swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
				swingRunnerController.areaPositionModifier.StartPropertyModifier("Gravity");
			}
		}
		public void End ()
		{
		}
		#endregion
	}
	
	private class ThrustActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption3 swingRunnerController;
		private float duration;
		
		public ThrustActionModifier (SwingRunnerControllerOption3 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		
		public void Start ()
		{
			swingRunnerController.characterAnimator.SetTrigger("Thrust");
			duration = animSwingThrust[swingRunnerController.swingAnimIndex];
			// Speeds the line runner to 1.5 times the base until End, e.g. 8 becomes 12.
			swingRunnerController.lineRunner.SetSpeed(1.5f * swingRunnerController.maxForwardSpeed);
		}
		public void Update ()
		{
			duration -= Time.deltaTime;
			// StepMove below also runs on the frame in which the hand-over happens.
			if (duration <= 0.0f)
			{
				swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
				swingRunnerController.areaPositionModifier.StartPropertyModifier("Apex");
			}
			
			swingRunnerController.StepMove();
		}
		public void End ()
		{
			swingRunnerController.lineRunner.SetSpeed(swingRunnerController.maxForwardSpeed);
		}
		#endregion
	}
	
	private class GravityActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption3 swingRunnerController;
		
		public GravityActionModifier (SwingRunnerControllerOption3 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		
		/// <summary>
		/// Runs with no time limit until Move, EndControl or Reset ends it.
		/// </summary>
		public void Start ()
		{
		}
		
		public void Update ()
		{
			// Euler step then clamp: with gravity 10, deltaTime 0.02 and velocity 1, the velocity
			// becomes 0.8 and the offset rises 0.016.
			swingRunnerController.apexAcceleration -= swingRunnerController.gravity * Time.deltaTime;
			swingRunnerController.moveDisplacement += Vector3.up * swingRunnerController.apexAcceleration * Time.deltaTime;
			swingRunnerController.ClampDisplacement();
		}
		
		public void End ()
		{
		}
		
		#endregion
	}
}
