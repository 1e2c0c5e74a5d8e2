/*
 * Turns gamepad right-stick input into camera pitch and character-body yaw, with input smoothing,
 * scripted quick turns and a slow-motion input lock. Update reads the stick from the player's
 * controller, or zeroes it while paused or skipping, then calls UpdateWithInput. UpdateWithInput
 * adds smoothed deltas to _mouseAbsolute: x turns characterBody about up, and y pitches this
 * transform on top of a base orientation. setLookDirection sets that base and clears the
 * accumulators. Update also switches bob settings during dash cooldown and runs CameraBob while
 * the body is moving.
 */
using UnityEngine;

public class SimpleSmoothMouseLook : MonoBehaviour {

    [SerializeField]
    private GameObject characterBody;

    [SerializeField]
    private CharacterControllerChambara CC;

    private Vector2 targetDirection;
    private Vector2 targetCharacterDirection;

    [SerializeField]
    private bool enableBob = true;
    [SerializeField]
    private float bobbingSpeed = 0.19f;
    [SerializeField]
    private float bobbingAmount = 0.07f;

    /// <summary>
    /// Not serialized, so inspector data never overrides these defaults.
    /// </summary>
    [System.NonSerialized]
    public Vector2 sensitivity = new Vector2(67f, 62.8125f);
    private bool canLook = true;
    private Vector2 clampInDegrees = new Vector2(360f, 180f);
    private Vector2 smoothing = new Vector2(2f, 2f);
    private Vector2 _mouseAbsolute;
    private Vector2 _smoothMouse;
    
    public bool quickTurning = false;
    private bool isSlowMo = false;
    private bool turnNeg = false;
    private float quickTurnSpeed = 11f;
    private float degreesToTurn = 0f;

    private ControllerManager CM;
    private ChambaraInput.ChambaraDevice indevice;
    private float input_rightStick_x;
    private float input_rightStick_y;

    
    private int PlayerNumber;


    float normalBobAmount;
    float cooldownBobAmount;
    float normalBobSpeed;
    float cooldownBobSpeed;

    /// <summary>
    /// Overwritten in Start with the camera's starting local y.
    /// </summary>
    private float midpoint = 0.9070835f;
    private float timer = 0.0f;

    enum ModelAnimState
    {
        Idle,
        Run_Cycle,
        Jump,
        Clash,
        Dash,
        Slash,
        WallJump,
        KOed,
        WalkBackwards,
        WalkLeft,
        WalkRight,
        ShuffleLeft,
        ShuffleRight
    }

    ModelAnimState modelState;

    GameManager GM;

    public bool invertY { get; set; }

    /// <summary>
    /// Reads the player ID from characterBody. Both characterBody and GameManager.Instance must
    /// exist before this runs.
    /// </summary>
    void Start() {

        PlayerNumber = characterBody.GetComponent<CharacterControllerChambara>().playerInfo.ID;

        GM = GameManager.Instance;

        CM = GM.CM;

        invertY = GM.invertedY[PlayerNumber];

        setLookDirection();
        midpoint = this.transform.localPosition.y;

        normalBobSpeed = bobbingSpeed;
        normalBobAmount = bobbingAmount;

        // During dash cooldown the bob cycles at 80% speed with the same amount.
        cooldownBobSpeed = normalBobSpeed * 0.8f;
        cooldownBobAmount = normalBobAmount;
    }

    void Update()
    {
        // While paused or skipping, input is zeroed but UpdateWithInput still runs, so a quick
        // turn already in progress keeps advancing.
        if (Settings.PauseController.Instance.paused || Settings.PauseController.Instance.forcePaused || GM.isSkipping)
        {
            input_rightStick_x = 0;
            input_rightStick_y = 0;

            UpdateWithInput();
            return;
        }

        int controlNum = CC.GM.getPlayersControlNum(PlayerNumber);

        indevice = CC.GM.getPlayersController(controlNum);

        if (indevice != null)
        {
            input_rightStick_x = indevice.GetAxis(ChambaraInput.InputType.RightStickX);
            input_rightStick_y = indevice.GetAxis(ChambaraInput.InputType.RightStickY);
        }

        if (indevice == null)
        {
            // Logged every frame for as long as no controller is found.
            Debug.LogWarning("This camera doesn't receive input from a gamepad!", transform);
        }
        else
        {
            if(canLook)
                UpdateWithInput();

            if (CC.DashCooldown)
            {
                bobbingAmount = cooldownBobAmount;
                bobbingSpeed = cooldownBobSpeed;
            }
            else
            {
                bobbingAmount = normalBobAmount;
                bobbingSpeed = normalBobSpeed;
            }
            //animation
            if (enableBob)
            {
                // Bob runs only when the root Rigidbody moves faster than 1 unit per second; the
                // root must have a Rigidbody.
                if (this.transform.root.GetComponent<Rigidbody>().velocity.magnitude > 1) //only do this when in motion
                {
                    CameraBob();                    
                }
            }
        }
    }

    public void setLookDirection()
    {
        setLookDirection(transform.localRotation.eulerAngles);
    }

    /// <summary>
    /// Sets the base orientation that accumulated input is applied on top of. Clearing both
    /// accumulators makes the next frame match the base exactly.
    /// </summary>
    public void setLookDirection(Vector3 dir)
    {
        targetDirection = dir;
        if (characterBody)
            targetCharacterDirection = characterBody.transform.eulerAngles;

        _mouseAbsolute = Vector2.zero;
        _smoothMouse = Vector2.zero;
    }

    /// <summary>
    /// Ignored while a turn is running. turnNeg is only ever set here and is cleared by
    /// StopQuickTurn.
    /// </summary>
    public void StartQuickTurn(float degrees)
    {
        if(!quickTurning)
        {
            quickTurning = true;

            if(degrees < 0)
            {
                turnNeg = true;
            }

            degreesToTurn = Mathf.Abs(degrees);
        }
    }

    public void StopQuickTurn()
    {
        quickTurning = false;
        degreesToTurn = 0;
        turnNeg = false;
    }

    public void EnterSlowMotion()
    {
        isSlowMo = true;
    }

    public void ExitSlowMotion()
    {
        isSlowMo = false;
    }
    
    /// <summary>
    /// Uses unscaled delta time, so look speed ignores Time.timeScale.
    /// </summary>
    void UpdateWithInput()
    {
        Quaternion targetOrientation = Quaternion.Euler(new Vector2(targetDirection.x, targetDirection.y));
        Quaternion targetCharacterOrientation = Quaternion.Euler(targetCharacterDirection);

        Vector2 mouseDelta = Vector2.zero;
        if (!quickTurning && !isSlowMo) //if quickturning, ignore input so it isn't disrupted
        {
            mouseDelta = new Vector2(input_rightStick_x * Time.unscaledDeltaTime,
                                     (((invertY) ? -1 : 1) * input_rightStick_y * Time.unscaledDeltaTime));
        }

        // Example: stick x = 1 at dt 0.016 with sensitivity 67 and smoothing 2 gives 2.144.
        // _smoothMouse then moves halfway toward that each frame (1.072 on the first frame).
        mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity.x * smoothing.x, sensitivity.y * smoothing.y));

        _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouseDelta.x, 1f / smoothing.x);
        _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouseDelta.y, 1f / smoothing.y);

        _mouseAbsolute += _smoothMouse;

        if (quickTurning)
        {
            // Each frame turns a share of what is left, so the turn slows as it ends. Example:
            // 180° at dt 0.016 turns 31.68° and leaves 148.32°. The turn stops once less than 1°
            // is left.
            float amt = degreesToTurn * quickTurnSpeed * Time.unscaledDeltaTime;
            degreesToTurn -= amt;
            _mouseAbsolute.x += (turnNeg ? -1f : 1f) * amt;

            if (degreesToTurn < 1f) //stop once done!
            {
                StopQuickTurn();
            }
        }

        // With clampInDegrees.x at 360, yaw is never clamped. Pitch is limited to ±90°.
        if (clampInDegrees.x < 360) //LR Rotation
            _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);


        Quaternion xRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right);
        transform.localRotation = xRotation;


        if (clampInDegrees.y < 360) //UD Rotation
            _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);


        //changed from ignoring targetOrientation to using targetOrientation
        transform.localRotation *= targetOrientation;

        if (CC.Grounded && input_rightStick_x > 0 && CC.input_leftStick_x == 0 && CC.input_leftStick_y == 0)
        {
        }
        else if (CC.Grounded && input_rightStick_x < 0 && CC.input_leftStick_x == 0 && CC.input_leftStick_y == 0)
        {
        }


        // Yaw goes to the body when there is one; otherwise it is applied to this transform about
        // its local up.
        if (characterBody)
        {
            Quaternion yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, Vector3.up);
            characterBody.transform.localRotation = yRotation;
            characterBody.transform.localRotation *= targetCharacterOrientation;
        }
        else
        {
            var yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection(Vector3.up));
            transform.localRotation *= yRotation;
        }
    }

    /// <summary>
    /// Keeps a sine phase timer. It resets to 0 when the movement stick is released and otherwise
    /// advances by bobbingSpeed each frame, wrapping at 2π.
    /// </summary>
    void CameraBob()
    {
        float transition = 0;
        float horizBob = indevice.GetAxis(ChambaraInput.InputType.Horizontal);
        float vertBob = indevice.GetAxis(ChambaraInput.InputType.Vertical);
        // Example: horizontal 0.3 at dt 0.016 gives 4.8, which is at least 1, so the full bob
        // speed is used. Below 0.5 the speed drops to 70%, and below 1 to 80%.
        float axisMag = (Mathf.Abs(horizBob) + Mathf.Abs(vertBob)) * Time.unscaledDeltaTime * 1000;
        if (Mathf.Abs(horizBob) == 0 && Mathf.Abs(vertBob) == 0)
        {
            timer = 0.0f;
        }
        else
        {
            transition = Mathf.Sin(timer);
            float curveBobSpeed = bobbingSpeed;
            if (axisMag < 0.5)
                curveBobSpeed = bobbingSpeed * 0.7f;
            else if (axisMag < 1f)
                curveBobSpeed = bobbingSpeed * 0.8f;
            timer = timer + curveBobSpeed;
            if (timer > Mathf.PI * 2)
            {
                timer = timer - (Mathf.PI * 2);
            }
        }
        if (transition != 0)
        {
            float translateChange = (transition) * bobbingAmount;
            if (bobbingAmount < 0.5)
                translateChange = (transition) * bobbingAmount * 0.8f;
            
            axisMag = Mathf.Clamp(axisMag, 0, 1);
            translateChange = axisMag * translateChange;
        }
        else
        {
        }
    }


    
}
