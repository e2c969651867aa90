/*
 * Controls a web-swinging runner that moves within a rectangle around its local origin, while a
 * LineRunner carries it forward at a speed that rises with play time. Input shifts a clamped
 * displacement. Two modifiers alternate in a loop: Swing bobs the body down and back up and shoots
 * a web line, then starts Apex. Apex bobs up and back, then restarts Swing while GameplayManager
 * allows another swing. Update steps the modifiers first and then sets the local position to the
 * input displacement plus both bob offsets. EndControl replaces the loop with a fall that slows
 * the LineRunner, and Blink flashes the renderers on its own timer.
 */
using System;
using UnityEngine;


public class SwingRunnerControllerOption1 : AbstractRunnerController
{
    [SerializeField]
    float areaWidth;
    [SerializeField]
    float areaHeight;
    [SerializeField]
    float startMoveSpeed;
    [SerializeField]
    float maxMoveSpeed;
    [SerializeField]
    float startForwardSpeed;
    [SerializeField]
    float maxForwardSpeed;
    /// <summary>
    /// Play time, in the units of GameplayManager.PlayTime, over which both the move speed and the
    /// forward speed ramp from their start values to their max values.
    /// </summary>
    [SerializeField]
    float timeToMaxSpeed;
    /// <summary>
    /// Added straight to the vertical displacement each second during the fall, so only a negative
    /// value makes the runner descend.
    /// </summary>
    [SerializeField]
    float gravity;
    [SerializeField]
    Animator characterAnimator;
    [SerializeField]
    LineRunner lineRunner;

    [SerializeField]
    float bobDepth;

    [SerializeField]
    LineRenderer lineRenderer;
    [SerializeField]
    Transform webAttachment;

    [SerializeField]
    WebSoundHelper webSound;

    [SerializeField]
    float blinkDuration;
    [SerializeField]
    Renderer[] characterRenderer;

    public bool IsPaused { get; set; }

    /// <summary>
    /// Holds the Swing, Apex, Fall and Blink modifiers by name; Swing and Apex start each other,
    /// which keeps the swing loop going.
    /// </summary>
    PropertyModifierManager areaPositionModifier;
    SwingActionModifier swingActionModifier;
    ApexActionModifier apexActionModifier;
    BlinkActionModifier blinkActionModifier;

    Vector3 moveVector;
    Vector3 moveDisplacement;

    float minWidth, maxWidth;
    float minHeight, maxHeight;

    /// <summary>
    /// Swing type shared by Swing and Apex. It ranges from 1 to 8, so subtracting one indexes both
    /// tables below.
    /// </summary>
    int currentAnimationIndex;
    /// <summary>
    /// Horizontal lean from −1 to 1. Move builds it up, Swing passes it to the animator, and it
    /// resets at each new swing.
    /// </summary>
    float movementDirection;
    float moveSpeed;
    /// <summary>
    /// While false, LateUpdate keeps the line's start on the web attachment. Apex and EndControl
    /// set it to true, which freezes the start point where it is.
    /// </summary>
    bool webLineCut;

    void Awake()
    {
        areaPositionModifier = new PropertyModifierManager();
        swingActionModifier = new SwingActionModifier(this);
        apexActionModifier = new ApexActionModifier(this);
        blinkActionModifier = new BlinkActionModifier(this);
        areaPositionModifier.AddPropertyModifier("Swing", swingActionModifier);
        areaPositionModifier.AddPropertyModifier("Apex", apexActionModifier);
        areaPositionModifier.AddPropertyModifier("Fall", new FallActionModifier(this));
        areaPositionModifier.AddPropertyModifier("Blink", blinkActionModifier);
        // The area is centred on the local origin; an areaWidth of 10 gives x limits of −5 and 5.
        minWidth = -areaWidth * 0.5f;
        maxWidth = areaWidth * 0.5f;
        minHeight = -areaHeight * 0.5f;
        maxHeight = areaHeight * 0.5f;
        IsPaused = false;
    }

    /// <summary>
    /// Per swing type, the duration used by Swing; each down and up half lasts half of it.
    /// </summary>
    static float[] animSwing = new float[]{
        0.833f,
        0.833f,
        0.875f,
        0.833f,
        0.792f,
        0.667f,
        0.833f,
        0.875f
    };
    /// <summary>
    /// Per swing type, the duration used by Apex, indexed the same way as animSwing.
    /// </summary>
    static float[] animApex = new float[]
    {
        1.583f,
        1.458f,
        1.375f,
        0.708f,
        1.833f,
        1.458f,
        1.375f,
        1.458f
    };

    void Update()
    {
        if (IsPaused == false)
        {
            areaPositionModifier.UpdatePropertyModifier();
            // The modifiers update first so that this frame's bob offsets are used. Swing pushes
            // down and Apex pushes up on top of the input displacement.
            transform.localPosition = moveDisplacement + swingActionModifier.SwingDisplacement + apexActionModifier.ApexDisplacement;
            // With PlayTime 30 and timeToMaxSpeed 60, both speeds sit halfway between their start
            // and max values. The ramp stops once the LineRunner reaches maxForwardSpeed or the
            // game leaves the GameStart state.
            if (lineRunner.GetCurrentSpeed() < maxForwardSpeed && GameplayManager.Instance.CurrentState == GameplayManager.GameState.GameStart)
            {
                moveSpeed = Mathf.Lerp(startMoveSpeed, maxMoveSpeed, Mathf.Clamp(GameplayManager.Instance.PlayTime / timeToMaxSpeed, 0.0f, 1.0f));
                lineRunner.SetSpeed(Mathf.Lerp(startForwardSpeed, maxForwardSpeed, Mathf.Clamp(GameplayManager.Instance.PlayTime / timeToMaxSpeed, 0.0f, 1.0f)));
            }
        }
    }
    private void LateUpdate()
    {
        if (webLineCut == false)
        {
            // Runs in LateUpdate so the line follows the attachment after this frame's movement
            // and animation.
            lineRenderer.SetPosition(0, webAttachment.position);
        }
    }

    public void SetLineRunner(LineRunner lineRunner)
    {
        this.lineRunner = lineRunner;
    }
    public override void StartControl()
    {
        // Starting Swing also shoots the first web and spends web fluid through GameplayManager.
        areaPositionModifier.StartPropertyModifier("Swing");
        lineRunner.SetSpeed(startForwardSpeed);
        lineRenderer.enabled = true;
    }
    public override void EndControl()
    {
        // Clearing first stops the swing loop, so Fall is the only movement modifier left.
        areaPositionModifier.ClearPropertyModifiers();
        areaPositionModifier.StartPropertyModifier("Fall");
        webLineCut = true;
    }
    public override void Move(Vector2 moveVector)
    {
        // A zero vector is ignored because normalized would give zero, and the lean would not
        // change anyway.
        if (moveVector.magnitude == 0.0f)
        {
            return;
        }
        this.moveVector = moveVector.normalized;
        this.moveVector *= moveSpeed * Time.deltaTime;
        // For example, an input of (3, 4) normalizes to (0.6, 0.8). With moveSpeed 5 and a frame
        // of 0.02 s it becomes (0.06, 0.08), and vertical motion is scaled by 1.5 to 0.12. The
        // lean then grows by 0.06 × 0.02 × 50 = 0.06.
        moveDisplacement += new Vector3(this.moveVector.x, this.moveVector.y * 1.5f);
        movementDirection = Mathf.Clamp(movementDirection + this.moveVector.x * Time.deltaTime * 50.0f, -1.0f, 1.0f);
        ClampDisplacement();
    }
    public override void Pause()
    {
        IsPaused = true;
        lineRunner.PauseMovement();
        characterAnimator.speed = 0.0f;
    }
    public override void Unpause()
    {
        IsPaused = false;
        lineRunner.UnpauseMovement();
        characterAnimator.speed = 1.0f;
    }

    public void ClampDisplacement()
    {
        moveDisplacement.x = Mathf.Clamp(moveDisplacement.x, minWidth, maxWidth);
        moveDisplacement.y = Mathf.Clamp(moveDisplacement.y, minHeight, maxHeight);
    }
    public override void Reset()
    {
        areaPositionModifier.ClearPropertyModifiers();
        moveDisplacement = Vector3.zero;
        lineRenderer.enabled = false;
        // Every trigger is cleared before Idle is set, so no action queued before the reset fires
        // afterwards.
        characterAnimator.ResetTrigger("FallFront");
        characterAnimator.ResetTrigger("FallBack");
        characterAnimator.ResetTrigger("Swing");
        characterAnimator.ResetTrigger("Apex");
        characterAnimator.ResetTrigger("Idle");
        characterAnimator.SetTrigger("Idle");
        transform.localPosition = moveDisplacement;
    }

    public void Blink()
    {
        if (areaPositionModifier.HasPropertyModifier("Blink") == true)
        {
            // Calling Start again restarts the blink timer instead of stacking a second blink.
            blinkActionModifier.Start();
        }
        else
        {
            areaPositionModifier.StartPropertyModifier("Blink");
        }
    }

    /// <summary>
    /// Bobs the body down by bobDepth and back up with smoothstep easing, each half taking half the
    /// chosen duration. After the upward half it ends itself and starts Apex.
    /// </summary>
    private class SwingActionModifier : IPropertyModifier
    {
        SwingRunnerControllerOption1 swingRunnerController;
        float frame, t;
        bool isSwingDown;
        float duration;

        public Vector3 SwingDisplacement { get; private set; }
        public float SwingDampening { get; private set; }

        public SwingActionModifier(SwingRunnerControllerOption1 swingRunnerController)
        {
            this.swingRunnerController = swingRunnerController;
        }
        public void Start()
        {
            // Random.Range with ints excludes its upper bound, so this picks 1 to 8 for the eight
            // entries.
            swingRunnerController.currentAnimationIndex = UnityEngine.Random.Range(1, animSwing.Length + 1);
            swingRunnerController.characterAnimator.SetInteger("SwingType", swingRunnerController.currentAnimationIndex);
            swingRunnerController.characterAnimator.SetTrigger("Swing");
            swingRunnerController.webLineCut = false;
            duration = SwingRunnerControllerOption1.animSwing[swingRunnerController.currentAnimationIndex - 1];
            // The web end is placed 50 units above the runner and ahead in z by duration ×
            // maxForwardSpeed × 0.35. With duration 0.8 and maxForwardSpeed 20, that is 5.6 units
            // ahead.
            swingRunnerController.lineRenderer.SetPosition(1, new Vector3(swingRunnerController.transform.position.x, swingRunnerController.transform.position.y + 50, swingRunnerController.transform.position.z + duration * swingRunnerController.maxForwardSpeed * 0.35f));
            swingRunnerController.webSound.PlayWebSound();
            isSwingDown = true;
            SwingDisplacement = Vector3.zero;
            frame = 0.0f;
            swingRunnerController.movementDirection = 0.0f;

            GameplayManager.Instance.ReduceWebFluid();
        }
        public void Update()
        {
            // The factor 2 makes each half take duration / 2 seconds, for example 0.4 s for a
            // duration of 0.8.
            frame += Time.deltaTime * 2.0f / duration;
            if (frame > 1.0f) frame = 1.0f;

            if (isSwingDown)
            {
                t = Mathf.SmoothStep(0.0f, 1.0f, frame);
            }
            else
            {
                t = Mathf.SmoothStep(1.0f, 0.0f, frame);
            }
            SwingDisplacement = Vector3.down * swingRunnerController.bobDepth * t;
            // The dampening follows the bob but never drops below 0.2.
            SwingDampening = Mathf.Max(t, 0.2f);
            if (frame == 1.0f)
            {
                if (isSwingDown == false)
                {
                    swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
                    swingRunnerController.areaPositionModifier.StartPropertyModifier("Apex");
                }
                isSwingDown = !isSwingDown;
                frame = 0.0f;
            }
            swingRunnerController.characterAnimator.SetFloat("SwingDirection", swingRunnerController.movementDirection);
        }
        public void End()
        {
            SwingDisplacement = Vector3.zero;
        }
    }

    /// <summary>
    /// Bobs the body up by bobDepth and back down, with timing taken from animApex for the same
    /// swing type. It also cuts the web line. After both halves it ends itself and restarts Swing
    /// only if GameplayManager allows it; otherwise both offsets stay at zero.
    /// </summary>
    private class ApexActionModifier : IPropertyModifier
    {
        SwingRunnerControllerOption1 swingRunnerController;
        float frame, t;
        bool isSwingDown;
        float duration;

        public Vector3 ApexDisplacement { get; private set; }

        public ApexActionModifier(SwingRunnerControllerOption1 swingRunnerController)
        {
            this.swingRunnerController = swingRunnerController;
        }
        public void Start()
        {
            swingRunnerController.characterAnimator.SetTrigger("Apex");
            swingRunnerController.webLineCut = true;
            duration = SwingRunnerControllerOption1.animApex[swingRunnerController.currentAnimationIndex - 1];
            isSwingDown = true;
            ApexDisplacement = Vector3.zero;
            frame = 0.0f;
        }
        public void Update()
        {
            frame += Time.deltaTime * 2.0f / duration;
            if (frame > 1.0f) frame = 1.0f;

            if (isSwingDown)
            {
                t = Mathf.SmoothStep(0.0f, 1.0f, frame);
            }
            else
            {
                t = Mathf.SmoothStep(1.0f, 0.0f, frame);
            }
            ApexDisplacement = Vector3.up * swingRunnerController.bobDepth * t;
            if (frame == 1.0f)
            {
                if (isSwingDown == false)
                {
                    swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
                    // When no swing is possible, nothing else is started here, and the loop stops
                    // until another call starts a modifier.
                    if (GameplayManager.Instance.CheckSwingPossible() == true)
                    {
                        swingRunnerController.areaPositionModifier.StartPropertyModifier("Swing");
                    }
                }
                isSwingDown = !isSwingDown;
                frame = 0.0f;
            }
        }
        public void End()
        {
            ApexDisplacement = Vector3.zero;
        }
    }
    /// <summary>
    /// Drops the runner by changing its vertical displacement with gravity each second, and
    /// linearly slows the LineRunner from its speed at the start of the fall to zero over 1.5 s.
    /// The fall ends at a displacement of −30.
    /// </summary>
    private class FallActionModifier : IPropertyModifier
    {
        SwingRunnerControllerOption1 swingRunnerController;
        float duration;
        float currentSpeed, speed;
        public FallActionModifier(SwingRunnerControllerOption1 swingRunnerController)
        {
            this.swingRunnerController = swingRunnerController;
        }
        public void Start()
        {
            speed = swingRunnerController.lineRunner.GetCurrentSpeed();
            currentSpeed = speed;
            duration = 1.5f;
        }
        public void Update()
        {
            swingRunnerController.moveDisplacement.y += swingRunnerController.gravity * Time.deltaTime;

            if (currentSpeed > 0.0f)
            {
                duration -= Time.deltaTime;
                if (duration < 0.0f )
                {
                    duration = 0.0f;
                }
                // Halfway through, with 0.75 s left, the speed is half the starting speed. At zero
                // the branch stops setting the speed. If the floor is reached first, the slowdown
                // stops where it is.
                currentSpeed =  speed * (duration / 1.5f);
                swingRunnerController.lineRunner.SetSpeed(currentSpeed);
            }

            if (swingRunnerController.moveDisplacement.y < -30.0f)
            {
                // Pinning at −30 keeps the runner at the floor once the fall ends.
                swingRunnerController.moveDisplacement.y = -30.0f;
                swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
            }

        }
        public void End()
        {

        }
    }

    /// <summary>
    /// Flashes the character by toggling every renderer every 0.125 s for blinkDuration seconds. A
    /// duration of 1 gives about eight toggles.
    /// </summary>
    private class BlinkActionModifier : IPropertyModifier
    {
        SwingRunnerControllerOption1 swingRunnerController;
        float duration;
        float blinkLength;
        public BlinkActionModifier(SwingRunnerControllerOption1 swingRunnerController)
        {
            this.swingRunnerController = swingRunnerController;
        }

        public void Start()
        {
            duration = swingRunnerController.blinkDuration;
            blinkLength = 0.125f;
        }
        public void Update()
        {
            duration -= Time.deltaTime;
            blinkLength -= Time.deltaTime;

            if (blinkLength <= 0.0f)
            {
                for (int i = 0; i < swingRunnerController.characterRenderer.Length; i++)
                {
                    // Each renderer's current state is flipped on its own, so renderers that start
                    // in different states stay out of step.
                    swingRunnerController.characterRenderer[i].enabled = !swingRunnerController.characterRenderer[i].enabled;
                }
                blinkLength = 0.125f;
            }

            if (duration <= 0.0f)
            {
                swingRunnerController.areaPositionModifier.EndPropertyModifier(this);
            }
        }
        public void End()
        {
            // End turns every renderer on, so the character is visible after a blink however many
            // toggles happened.
            for (int i = 0; i < swingRunnerController.characterRenderer.Length; i++)
                swingRunnerController.characterRenderer[i].enabled = true;
        }
    }
}
