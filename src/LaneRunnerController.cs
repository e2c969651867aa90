/*
 * Moves a runner between fixed lanes along x and drives its height for jumping, ducking, a timed
 * flight and a fall below ground. Each action is a nested modifier that reaches into the
 * controller's private fields and transform. Awake registers all five by name with a
 * PropertyModifierManager, which Update steps each frame unless paused. The public action methods
 * gate one another by asking the manager which names are active: Move and Fall block lane changes,
 * and Fall blocks every other action. Each modifier ends itself through the same manager once its
 * timer or height condition is met.
 */
using System;
using UnityEngine;

public class LaneRunnerController : MonoBehaviour 
{
    /// <summary>
    /// X positions of the lanes, indexed by currentPositionIndex; startPosition must be a valid
    /// index into this array or Reset and the first lane change throw.
    /// </summary>
    [SerializeField]
    float[] laneOffsets;
    [SerializeField]
    int startPosition;
    [SerializeField]
    float changeLaneDuration;
    /// <summary>
    /// Initial upward speed of a jump in units per second. Jump, the end of a flight and Fall
    /// subtract gravity from their speed each second, so a positive gravity pulls the runner down.
    /// </summary>
    [SerializeField]
    float jumpForce;
    [SerializeField]
    float gravity;
    [SerializeField]
    float duckDuration;
    [SerializeField]
    float startFlightDuration;
    [SerializeField]
    float flightDuration;
    [SerializeField]
    float flightHeight;
    /// <summary>
    /// Lowest y that Fall reaches; a value below zero takes the runner under the ground level of
    /// zero that jumps and flights return to.
    /// </summary>
    [SerializeField]
    float maxFallDepth;
    [SerializeField]
    Animator characterAnimator;

    /// <summary>
    /// Holds the modifiers under the names used in every Has, Start and End call, so those strings
    /// must match the ones registered in Awake.
    /// </summary>
    PropertyModifierManager lanePositionModifier;
    MovePositionModifier movePositionModifier;
    JumpPositionModifier jumpPositionModifier;
    FlyPositionModifier flyPositionModifier;
    DuckPositionModifier duckPositionModifier;
    FallPositionModifier fallPositionModifier;

    /// <summary>
    /// Lane the runner is in. During a lane change it still holds the old lane until Move finishes
    /// and commits its target.
    /// </summary>
    int currentPositionIndex;

    public bool IsPaused { get; set; }

    void Awake()
    {
        IsPaused = false;
        // The modifiers are created here rather than in field initializers because each needs this
        // controller to reach its fields and transform.
        lanePositionModifier = new PropertyModifierManager();
        movePositionModifier = new MovePositionModifier(this);
        lanePositionModifier.AddPropertyModifier("Move", movePositionModifier);
        jumpPositionModifier = new JumpPositionModifier(this);
        lanePositionModifier.AddPropertyModifier("Jump", jumpPositionModifier);
        flyPositionModifier = new FlyPositionModifier(this);
        lanePositionModifier.AddPropertyModifier("Fly", flyPositionModifier);
        duckPositionModifier = new DuckPositionModifier(this);
        lanePositionModifier.AddPropertyModifier("Duck", duckPositionModifier);
        fallPositionModifier = new FallPositionModifier(this);
        lanePositionModifier.AddPropertyModifier("Fall", fallPositionModifier);
        currentPositionIndex = startPosition;
    }

    void Update()
    {
        if (IsPaused == false)
        {
            lanePositionModifier.UpdatePropertyModifier();
        }
    }

    /// <summary>
    /// Puts the runner back on the start lane on x only; y and any running modifiers are left as
    /// they are. The editor's own call, when the component is added or reset, is ignored.
    /// </summary>
    public void Reset()
    {
        if (!Application.isPlaying) return;
        currentPositionIndex = startPosition;
        // localPosition returns a Vector3 struct, so the copy must be changed and assigned back
        // for the move to take effect.
        Vector3 newDisplacement = transform.localPosition;
        newDisplacement.x = laneOffsets[currentPositionIndex];
        transform.localPosition = newDisplacement;
    }

    public void MoveLeft()
    {
        // Blocking a second Move matters because the index only changes when a move finishes; a
        // new move started from the stale index would skip or repeat a lane.
        if (currentPositionIndex > 0 && lanePositionModifier.HasPropertyModifier("Move") == false && lanePositionModifier.HasPropertyModifier("Fall") == false)
        {
            movePositionModifier.SetMovementTargets(currentPositionIndex, currentPositionIndex - 1);
            lanePositionModifier.StartPropertyModifier("Move");
        }
    }

    public void MoveRight()
    {
        // With three lanes the last index is 2, so a runner at index 2 cannot move right.
        if (currentPositionIndex < laneOffsets.Length - 1 && lanePositionModifier.HasPropertyModifier("Move") == false && lanePositionModifier.HasPropertyModifier("Fall") == false)
        {
            movePositionModifier.SetMovementTargets(currentPositionIndex, currentPositionIndex + 1);
            lanePositionModifier.StartPropertyModifier("Move");
        }
    }

    public void Jump()
    {
        // A jump cannot restart in mid-air, and flying or falling already own the vertical motion.
        if (lanePositionModifier.HasPropertyModifier("Jump") == true || lanePositionModifier.HasPropertyModifier("Fly") == true || lanePositionModifier.HasPropertyModifier("Fall") == true)
        {
            return;
        }

        // Ending Duck first lets its End restore the collider height before the jump starts.
        if (lanePositionModifier.HasPropertyModifier("Duck") == true)
        {
            lanePositionModifier.EndPropertyModifier("Duck");
        }

        lanePositionModifier.StartPropertyModifier("Jump");
    }
    public void Duck()
    {
        if (lanePositionModifier.HasPropertyModifier("Fly") == true || lanePositionModifier.HasPropertyModifier("Fall"))
        {
            return;
        }
        if (lanePositionModifier.HasPropertyModifier("Duck") == true)
        {
            // A repeated duck restarts the countdown from the full inspector duckDuration.
            duckPositionModifier.SetDuckDuration(duckDuration);
        }
        else if (lanePositionModifier.HasPropertyModifier("Jump") == true)
        {
            // During a jump, ducking replaces the vertical speed with a fixed downward value, so
            // the runner drops at once. The jump then ends when y is clamped to zero.
            jumpPositionModifier.ChangeJumpForce(-8.0f);
        }
        else
        {
            lanePositionModifier.StartPropertyModifier("Duck");
        }

    }
    public void Fly()
    {
        // Fly is not blocked by Jump or Duck, so it can start while either is running.
        if (lanePositionModifier.HasPropertyModifier("Fly") == true || lanePositionModifier.HasPropertyModifier("Fall"))
        {
            return;
        }

        lanePositionModifier.StartPropertyModifier("Fly");
    }

    public void Fall()
    {
        // Fall is refused only while a fall is already running; other modifiers keep running
        // alongside it.
        if (lanePositionModifier.HasPropertyModifier("Fall") == true)
        {
            return;
        }

        lanePositionModifier.StartPropertyModifier("Fall");
    }

    /// <summary>
    /// Slides x between two lane offsets over changeLaneDuration. It updates currentPositionIndex
    /// only when the slide is over.
    /// </summary>
    private class MovePositionModifier : IPropertyModifier
    {
        LaneRunnerController laneRunnerController;

        float movementDuration;
        float fromOffset, toOffset;
        int toIndex;

        public MovePositionModifier(LaneRunnerController laneRunnerController)
        {
            this.laneRunnerController = laneRunnerController;
        }
        public void SetMovementTargets(int fromIndex, int toIndex)
        {
            fromOffset = laneRunnerController.laneOffsets[fromIndex];
            toOffset = laneRunnerController.laneOffsets[toIndex];
            this.toIndex = toIndex;
        }
        /// <summary>
        /// Targets must already be set through SetMovementTargets before the manager starts this
        /// modifier.
        /// </summary>
        public void Start()
        {
            // The countdown starts from the full duration, and Update turns the remaining time
            // into lerp progress.
            movementDuration = laneRunnerController.changeLaneDuration;
        }
        public void Update()
        {
            // The check comes before the countdown, so completion is noticed one frame after the
            // time runs out. That frame still runs the lines below and writes x.
            if (movementDuration < 0.0f)
            {
                laneRunnerController.lanePositionModifier.EndPropertyModifier(this);
                laneRunnerController.currentPositionIndex = toIndex;
            }

            movementDuration -= Time.deltaTime;

            Vector3 newDisplacement = laneRunnerController.transform.localPosition;
            // For example, with changeLaneDuration 0.2 and 0.15 left, progress is 1 − 0.75 = 0.25,
            // a quarter of the way. Once the remaining time goes negative the ratio passes 1, and
            // the clamp holds x at toOffset.
            newDisplacement.x = Mathf.Lerp(fromOffset, toOffset, Mathf.Clamp(1.0f - (movementDuration / laneRunnerController.changeLaneDuration), 0.0f, 1.0f));
            laneRunnerController.transform.localPosition = newDisplacement;
        }
        public void End()
        {

        }
    }

    /// <summary>
    /// Simulates a jump with a vertical speed that gravity reduces each frame. The jump ends when y
    /// comes back down to zero.
    /// </summary>
    private class JumpPositionModifier : IPropertyModifier
    {
        LaneRunnerController laneRunnerController;
        /// <summary>
        /// Current vertical speed. Duck can overwrite it through ChangeJumpForce, but Start resets
        /// it to the inspector jumpForce.
        /// </summary>
        float jumpForce;
        public JumpPositionModifier(LaneRunnerController laneRunnerController)
        {
            this.laneRunnerController = laneRunnerController;
        }
        public void ChangeJumpForce(float jumpForce)
        {
            this.jumpForce = jumpForce;
        }
        public void Start()
        {
            laneRunnerController.characterAnimator.SetTrigger("Jump");
            jumpForce = laneRunnerController.jumpForce;
        }
        public void Update()
        {
            // With jumpForce 10 and gravity 20, the speed reaches zero after 0.5 s, which is the
            // top of the arc.
            jumpForce -= laneRunnerController.gravity * Time.deltaTime;
            Vector3 newDisplacement = laneRunnerController.transform.localPosition;
            newDisplacement.y += jumpForce * Time.deltaTime;
            // The clamp stops the runner from going below ground. It also makes the exact equality
            // test below a reliable way to detect landing.
            newDisplacement.y = Mathf.Clamp(newDisplacement.y, 0.0f, float.MaxValue);
            laneRunnerController.transform.localPosition = newDisplacement;

            if (newDisplacement.y == 0.0f)
            {
                laneRunnerController.lanePositionModifier.EndPropertyModifier(this);
            }
        }
        public void End()
        {
            // y is set to exactly zero so the runner lands on the ground even if the jump was
            // ended by another action.
            Vector3 newDisplacement = laneRunnerController.transform.localPosition;
            newDisplacement.y = 0.0f;
            laneRunnerController.transform.localPosition = newDisplacement;
        }
    }

    /// <summary>
    /// Ducks by collapsing the capsule collider's height to zero for duckDuration and restoring it
    /// afterwards. The attached collider must be a CapsuleCollider; otherwise the as cast yields
    /// null and the height access throws.
    /// </summary>
    private class DuckPositionModifier : IPropertyModifier
    {
        LaneRunnerController laneRunnerController;
        float duckDuration;
        /// <summary>
        /// Height saved in Start so End can restore it; End must run after a matching Start.
        /// </summary>
        float currentHeight;
        public DuckPositionModifier(LaneRunnerController laneRunnerController)
        {
            this.laneRunnerController = laneRunnerController;
        }
        public void SetDuckDuration(float duckDuration)
        {
            this.duckDuration = laneRunnerController.duckDuration;
        }
        public void Start()
        {
            duckDuration = laneRunnerController.duckDuration;
            CapsuleCollider collider = laneRunnerController.collider as CapsuleCollider;
            currentHeight = collider.height;
            collider.height = 0.0f;
        }
        public void Update()
        {
            duckDuration -= Time.deltaTime;
            if (duckDuration < 0.0f)
            {
                laneRunnerController.lanePositionModifier.EndPropertyModifier(this);
            }
        }
        public void End()
        {
            CapsuleCollider collider = laneRunnerController.collider as CapsuleCollider;
            collider.height = currentHeight;
        }
    }

    /// <summary>
    /// Runs a flight as a three-step state machine held in a delegate. It rises to flightHeight
    /// over startFlightDuration, holds that height for flightDuration, then falls under gravity
    /// until y reaches zero and the modifier ends.
    /// </summary>
    private class FlyPositionModifier : IPropertyModifier
    {
        LaneRunnerController laneRunnerController;
        Action currentFlyState;

        float flightDuration;
        float fallForce;
        public FlyPositionModifier(LaneRunnerController laneRunnerController)
        {
            this.laneRunnerController = laneRunnerController;
        }
        void StartFlight()
        {
            flightDuration -= Time.deltaTime;

            Vector3 newPosition = laneRunnerController.transform.localPosition;
            // Mathf.Lerp clamps its factor to 0–1, so the height never overshoots. For example,
            // with startFlightDuration 0.5 and 0.25 s gone, the factor is 0.5 and the runner is at
            // half of flightHeight.
            newPosition.y = Mathf.Lerp(0.0f, laneRunnerController.flightHeight, 1.0f - (flightDuration / laneRunnerController.startFlightDuration));
            newPosition.y = Mathf.Clamp(newPosition.y, 0.0f, float.MaxValue);
            laneRunnerController.transform.localPosition = newPosition;

            if (flightDuration < 0.0f)
            {
                // The same timer is reused for the hold phase, so it is reloaded before switching
                // state.
                flightDuration = laneRunnerController.flightDuration;
                currentFlyState = MaintainFlight;
            }
        }
        void MaintainFlight()
        {
            flightDuration -= Time.deltaTime;

            Vector3 newPosition = laneRunnerController.transform.localPosition;
            newPosition.y = laneRunnerController.flightHeight;
            laneRunnerController.transform.localPosition = newPosition;

            if (flightDuration < 0.0f)
            {
                currentFlyState = EndFlight;
                // The descent starts from rest, and its speed grows by gravity each second, as in
                // a jump.
                fallForce = 0.0f;
            }
        }
        void EndFlight()
        {
            fallForce -= laneRunnerController.gravity * Time.deltaTime;

            Vector3 newPosition = laneRunnerController.transform.localPosition;
            newPosition.y += fallForce * Time.deltaTime;
            newPosition.y = Mathf.Clamp(newPosition.y, 0.0f, float.MaxValue);
            laneRunnerController.transform.localPosition = newPosition;

            // The clamp at zero above makes this equality the landing test.
            if (newPosition.y == 0.0f)
            {
                laneRunnerController.lanePositionModifier.EndPropertyModifier(this);
            }

        }

        public void Start()
        {
            currentFlyState = StartFlight;
            flightDuration = laneRunnerController.startFlightDuration;
        }
        public void Update()
        {
            // The null check covers an Update that arrives after End has cleared the state.
            if (currentFlyState != null)
            {
                currentFlyState();
            }
        }
        public void End()
        {
            Vector3 newDisplacement = laneRunnerController.transform.localPosition;
            newDisplacement.y = 0.0f;
            laneRunnerController.transform.localPosition = newDisplacement;
            currentFlyState = null;
        }
    }
    /// <summary>
    /// Drops the runner from rest under gravity until y reaches maxFallDepth, then ends. The runner
    /// stays at that depth.
    /// </summary>
    private class FallPositionModifier : IPropertyModifier
    {
        LaneRunnerController laneRunnerController;
        float fallForce;
        public FallPositionModifier(LaneRunnerController laneRunnerController)
        {
            this.laneRunnerController = laneRunnerController;
        }
        public void Start()
        {
            fallForce = 0.0f;
        }
        public void Update()
        {
            fallForce -= laneRunnerController.gravity * Time.deltaTime;
            Vector3 newDisplacement = laneRunnerController.transform.localPosition;
            newDisplacement.y += fallForce * Time.deltaTime;
            // The lower clamp bound is maxFallDepth instead of zero, so this fall can go below
            // ground. Reaching that bound is also the end condition checked below.
            newDisplacement.y = Mathf.Clamp(newDisplacement.y, laneRunnerController.maxFallDepth, float.MaxValue);
            laneRunnerController.transform.localPosition = newDisplacement;

            if (newDisplacement.y == laneRunnerController.maxFallDepth)
            {
                laneRunnerController.lanePositionModifier.EndPropertyModifier(this);
            }
        }
        public void End()
        {
            Vector3 newDisplacement = laneRunnerController.transform.localPosition;
            newDisplacement.y = laneRunnerController.maxFallDepth;
            laneRunnerController.transform.localPosition = newDisplacement;
        }
    }
}
