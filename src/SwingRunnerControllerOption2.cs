/*
 * Moves a runner within a centred rectangle through a cycle of timed actions driven by a modifier
 * manager: Gravity idles until Move swaps it for Shoot, Shoot hands over to Swing or Thrust, both
 * of those lead to Apex, and Apex returns to Gravity. Each action is a nested class that reads and
 * writes the controller's private fields, mainly moveDisplacement and apexAcceleration. The
 * per-frame Update steps the running actions and writes moveDisplacement plus the swing bob to the
 * local position. StartControl must run before Move has any effect.
 */
using UnityEngine;

public class SwingRunnerControllerOption2 : AbstractRunnerController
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
	/// Holds the five actions registered in Awake; each action ends itself before starting its
	/// successor.
	/// </summary>
	private PropertyModifierManager areaPositionModifier;
	private ShootActionModifier shootActionModifier;
	/// <summary>
	/// Kept so Update can read its SwingDisplacement every frame.
	/// </summary>
	private SwingActionModifier swingActionModifier;
	private ApexActionModifier apexActionModifier;
	/// <summary>
	/// Per-frame step captured by Move and applied by StepMove during Swing and Thrust.
	/// </summary>
	private Vector3 moveVector;
	/// <summary>
	/// Offset from the area centre, kept inside the bounds computed in Awake.
	/// </summary>
	private Vector3 moveDisplacement;
	private float minWidth;
	private float maxWidth;
	private float minHeight;
	private float maxHeight;
	
	/// <summary>
	/// Acts as vertical velocity: each integrating action subtracts gravity from it every frame and
	/// adds it times deltaTime to the offset, and Apex sets it to apexForce.
	/// </summary>
	private float apexAcceleration;
	
	/// <summary>
	/// Action durations in seconds, counted down by deltaTime and indexed by the animator's Anim
	/// value minus one; each table has six entries to match Anim 1 to 6.
	/// </summary>
	private static float[] animShoot = new float[] {
		0.708f, 0.750f, 0.500f, 0.417f, 0.458f, 0.792f
	};
	
	/// <summary>
	/// Shared by Swing and Thrust for the same Anim value.
	/// </summary>
	private static float[] animSwingThrust = new float[] {
		1.875f, 1.750f, 0.833f, 1.042f, 0.792f, 1.583f
	};
	
	private static float[] animApex = new float[] {
		1.542f, 1.667f, 2.042f, 1.708f, 1.500f, 2.208f
	};
	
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
		
		// Each action gets a back reference to this controller so it can read and write the
		// controller's private fields.
		shootActionModifier = new ShootActionModifier(this);
		swingActionModifier = new SwingActionModifier(this);
		apexActionModifier = new ApexActionModifier(this);
		
		areaPositionModifier.AddPropertyModifier("Shoot", shootActionModifier);
		areaPositionModifier.AddPropertyModifier("Swing", swingActionModifier);
		areaPositionModifier.AddPropertyModifier("Apex", apexActionModifier);
		areaPositionModifier.AddPropertyModifier("Thrust", new ThrustActionModifier(this));
		areaPositionModifier.AddPropertyModifier("Gravity", new GravityActionModifier(this));
		
		// Bounds are half-extents around zero, e.g. areaWidth 4 gives x in [-2, 2]; they are
		// computed only here, so later changes to areaWidth or areaHeight have no effect.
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
			
			// The bob is added after clamping, so the drawn position can dip below minHeight by up
			// to bobDepth.
			transform.localPosition = moveDisplacement + swingActionModifier.SwingDisplacement;
		}
	}
	
	/// <summary>
	/// Replaces the serialized reference; it must be set before StartControl, which calls SetSpeed
	/// on it.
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
		areaPositionModifier.StartPropertyModifier("Gravity");
	}
	
	public override void EndControl ()
	{
		// Ends every running action, so an interrupted Thrust still restores the base speed
		// through its End.
		areaPositionModifier.ClearPropertyModifiers();
	}
	
	#region IRunnerController implementation
	
	public override void Move (Vector2 moveVector)
	{
		// Input is taken only while Gravity runs, that is between action cycles; during any
		// action, or before StartControl, it is dropped.
		if (!areaPositionModifier.HasPropertyModifier("Gravity"))
		{
			return;
		}
		
		// A zero vector has no direction to normalize, so it starts nothing.
		if (moveVector.magnitude == 0.0f)
		{
			return;
		}
	
		// The step is fixed here using this frame's deltaTime and reused unchanged on later
		// frames: moveSpeed 3, deltaTime 0.02 and input (1, 1) give about (0.042, 0.042) per
		// frame.
		this.moveVector = moveVector.normalized;
		this.moveVector *= moveSpeed * Time.deltaTime;
		
		// Gravity must stop before Shoot starts, or both would integrate the vertical velocity in
		// the same frame.
		areaPositionModifier.EndPropertyModifier("Gravity");
		areaPositionModifier.StartPropertyModifier("Shoot");
	}

	public override void Pause ()
	{
	}

	public override void Unpause ()
	{
	}

	#endregion
	
	private void StepMove()
	{
		// z stays unchanged; x and y are added and then clamped.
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
		// After Reset no action runs, so Move is ignored until StartControl starts Gravity again.
		moveDisplacement = Vector3.zero;
		EndControl ();
		transform.localPosition = moveDisplacement;
	}
	
	private class ShootActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption2 swingRunnerController;
		private float duration;
		
		public ShootActionModifier (SwingRunnerControllerOption2 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		public void Start ()
		{
			// Random.Range with ints excludes the maximum, so Anim is 1 to 6; the later actions
			// read it back from the animator to pick their durations.
			swingRunnerController.characterAnimator.SetInteger("Anim", Random.Range(1, 7));
			swingRunnerController.characterAnimator.SetTrigger("Shoot");
			duration = animShoot[swingRunnerController.characterAnimator.GetInteger("Anim") - 1];
		}
		public void Update ()
		{
			duration -= Time.deltaTime;
			
			// Vertical motion continues during Shoot exactly as it does under Gravity.
			swingRunnerController.apexAcceleration -= swingRunnerController.gravity * Time.deltaTime;
			swingRunnerController.moveDisplacement += Vector3.up * swingRunnerController.apexAcceleration * Time.deltaTime;
			swingRunnerController.ClampDisplacement();
			
			if (duration <= 0.0f)
			{
				swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
				// Anim 5 leads to Thrust, and any other value leads to Swing.
				if (swingRunnerController.characterAnimator.GetInteger("Anim") != 5)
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
		private SwingRunnerControllerOption2 swingRunnerController;
		private float frame;
		private float t;
		private bool isSwingDown;
		private float duration;
		
		public SwingActionModifier (SwingRunnerControllerOption2 swingRunnerController)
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
			duration = animSwingThrust[swingRunnerController.characterAnimator.GetInteger("Anim") - 1];
			isSwingDown = true;
			SwingDisplacement = Vector3.zero;
			frame = 0.0f;
		}
		public void Update ()
		{
			// Each half of the swing, down and then back up, takes duration / 2 seconds; e.g.
			// duration 1.875 gives 0.9375 s per half.
			frame += Time.deltaTime * 2.0f / duration;
			// Clamping lets the exact equality test below reach 1.
			if (frame > 1.0f)
			{
				frame = 1.0f;
			}
			
			if (isSwingDown)
			{
				// SmoothStep eases t from 0 to 1 on the way down and from 1 to 0 on the way back.
				t = Mathf.SmoothStep(0.0f, 1.0f, frame);
			}
			else
			{
				t = Mathf.SmoothStep(1.0f, 0.0f, frame);
			}
			
			SwingDisplacement = Vector3.down * swingRunnerController.bobDepth * t;
			
			// After the down half the swing repeats upward; after the up half it hands over to
			// Apex. End runs before the toggle, and Start resets isSwingDown for the next swing.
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
			
			// Vertical velocity is not integrated here; only the step from Move changes the
			// offset, including on the final frame.
			swingRunnerController.StepMove();
		}
		public void End ()
		{
			// Clearing the bob keeps it out of the position Update writes once the swing is over.
			SwingDisplacement = Vector3.zero;
		}
		#endregion
	}
	
	private class ApexActionModifier : IPropertyModifier
	{
		private SwingRunnerControllerOption2 swingRunnerController;
		private float duration;
		
		public ApexActionModifier (SwingRunnerControllerOption2 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		
		public void Start ()
		{
			swingRunnerController.characterAnimator.SetTrigger("Apex");
			duration = animApex[swingRunnerController.characterAnimator.GetInteger("Anim") - 1];
			// Sets the vertical velocity to apexForce; Gravity later continues from whatever value
			// remains when Apex ends.
			swingRunnerController.apexAcceleration = swingRunnerController.apexForce;
		}
		public void Update ()
		{
			duration -= Time.deltaTime;
			
			swingRunnerController.apexAcceleration -= swingRunnerController.gravity * Time.deltaTime;
			swingRunnerController.moveDisplacement += Vector3.up * swingRunnerController.apexAcceleration * Time.deltaTime;
			swingRunnerController.ClampDisplacement();
			
			// The timeout comes from animApex, e.g. Anim 3 keeps Apex running for 2.042 s.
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
		private SwingRunnerControllerOption2 swingRunnerController;
		private float duration;
		
		public ThrustActionModifier (SwingRunnerControllerOption2 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		
		public void Start ()
		{
			swingRunnerController.characterAnimator.SetTrigger("Thrust");
			duration = animSwingThrust[swingRunnerController.characterAnimator.GetInteger("Anim") - 1];
			// Raises forward speed to 1.5 times the base, e.g. 10 becomes 15, until End restores
			// it.
			swingRunnerController.lineRunner.SetSpeed(1.5f * swingRunnerController.maxForwardSpeed);
		}
		public void Update ()
		{
			duration -= Time.deltaTime;
			// StepMove below still runs on the frame in which Thrust hands over to Apex.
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
		private SwingRunnerControllerOption2 swingRunnerController;
		
		public GravityActionModifier (SwingRunnerControllerOption2 swingRunnerController)
		{
			this.swingRunnerController = swingRunnerController;
		}
		
		#region IPropertyModifier implementation
		
		/// <summary>
		/// Has no timeout; it runs until Move, EndControl or Reset ends it.
		/// </summary>
		public void Start ()
		{
		}
		
		public void Update ()
		{
			// Explicit Euler step: with gravity 9.8 and deltaTime 0.02 from rest, velocity becomes
			// -0.196 and the offset drops about 0.004. Clamping limits only the position, so the
			// velocity keeps its value while the offset is pinned at a bound.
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
