/*
 * Runs one side of a two-character shooting duel, either the human player or a computer opponent
 * as chosen by isOpponent. Update steps a state machine in UpdateInputStates: pick a spot, aim,
 * launch, wait out a cooldown, then hand the turn over. Two instances cooperate through the
 * opponent reference. OpponentShot passes over the result and spot of a finished shot, so a made
 * shot forces the receiver to shoot from the same spot. A miss after the other side's make adds a
 * letter of "S T A R S" to madeShots, and five letters end the game through FinishGame and
 * FinishOpponent.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// PICK_SPOT chooses where to shoot and AIMING covers the held jump shot. SHOT_STARTED launches
    /// the ball once and SHOT_COMPLETE waits out cooldownTimer. TURN_END idles until OpponentShot
    /// sets PICK_SPOT again.
    /// </summary>
    private enum StarsState { PICK_SPOT, AIMING, SHOT_STARTED, SHOT_COMPLETE, TURN_END };

    private int playerMesh;

    public int meshID;
    public GameObject basket;           //Should be the basket boundary trigger

    public GameObject ball;             //The ball prefab

    public UI_TextPopOnChange scoreText;

    public float aiAimingFactor = 1.5f;

    public Transform shotIndicatorPosition;
    public GameObject shotIndicatorIcon;

    public float shotCooldown = 2f;
    public float moveTime = 2f;
    private float movementSpeed = 5f;
    private float rotationRate = 5f;
    private Vector3 moveFrom = Vector3.zero;
    private Vector3 destination = Vector3.zero;
    /// <summary>
    /// This is false while MoveStep walks toward destination. During that time Update skips facing
    /// the basket and reading input, until MoveStep snaps onto the target and sets it back.
    /// </summary>
    private bool atDestination = true;

    private Animation playerAnim;
    private float curMoveTime;

    private StarsState curState;
    private CharacterController cc;
    public shotArc arc;
    private gameTimer timer;

    public Transform waitPoint;         //Where the player waits while the opponent attempts
    public Minigame linkedMinigame;     //The overall minigame holder

    private Ray tapPicker;              //When tapped, this find the tap location on screen/world
    private Vector3 tapLocation;        //Derived from the Input.mousePosition or touchPosition

    private bool heldInput;             //Whether the player is holding down
    private bool newInput;              //First frame for newly pressed
    private bool chargingShot;
    private bool hasShot;
    private bool perfectShot;

    public float inputYDamp = 0.05f;        //How much downward/upward motion to use as a factor
    public float inputXDamp = 0.0025f;      //How much left/right to use as a factor

    private Vector3 basketGroundSpot;   //The ground spot beneath the basket, for computing angles
    /// <summary>
    /// baseArcTarget is the aim point moved by the player's drag. arcTarget is that point plus the
    /// swinging sideways error; the arc is drawn to it and the ball is launched at it.
    /// </summary>
    private Vector3 baseArcTarget;
    private Vector3 arcTarget;
    private bool aiming;
    private float aimingTime;           //How time passes to have scope oscillate
    private float inputYChange;
    private float inputXChange;
    /// <summary>
    /// ShootBall sets this to shotCooldown and SHOT_COMPLETE counts it down; FinishGame sets it to
    /// 3.
    /// </summary>
    private float cooldownTimer;        //How long before tower is taken down

    /// <summary>
    /// This is incremented in SHOT_COMPLETE only when this side misses after the other side made
    /// its shot, so it counts letters of "S T A R S". Five ends the game, and PlayerGrowth adds the
    /// opponent's count to shooting.
    /// </summary>
    public int madeShots;                         //Total shots made
    private shotSpot curShotSpot;
    /// <summary>
    /// Entries arrive only through AddShotSpot; PICK_SPOT shows, hides and picks from them.
    /// </summary>
    private System.Collections.ArrayList shotSpots = new System.Collections.ArrayList();

    public bool isMale;
    /// <summary>
    /// This is the shooting stat read from scene data. In AIMING it narrows the sideways aim swing:
    /// 100 gives amplitude 0.575, against 1 at 0.
    /// </summary>
    public int shooting;
    private GameObject spawnBall;
    public Transform ballBRP;
    public Transform spineBRP;
    public GameObject maleSpawn;
    public GameObject opponent;

    public bool isOpponent;
    private string animName = "none";
    /// <summary>
    /// succeededShot is cleared when aiming begins and set by MadeShot. succeededShotOpponent is
    /// the other side's result received through OpponentShot, and it decides whether this side must
    /// match a spot.
    /// </summary>
    private bool succeededShot;
    private bool succeededShotOpponent;
    private shotSpot shotSpotOpponent;

    private PlayerSetup playerSetup;

    public bool showTutorial;
    public GameObject tutWindow;

    private bool isPaused;
    private float timeBeforePause;

    public bool gameFinished = false;
    public bool gameWon = false;

    private int totalShots;
    private int perfectShots;
    private int missedShots;

    public GameObject camra;
    public LoadBarScript loadbar;
    private AudioSource letterSound;
    public AudioSource buttonSound;
    public GameCam cam;//the standard game cam.

    /**
* Check to see if this is reading from a temp save
*/
    private void Awake()
    {
        // Opponent looks are random: a coin flip for gender, then a mesh index of 0–6 for male or
        // 0–4 for female, since the int Random.Range excludes its upper bound.
        if (isOpponent)
        {
            //Randomly generate opponent stats
            isMale = Random.value > 0.5f;
            meshID = Random.Range(0, (isMale ? 7 : 5));
        }
        else
        {
            if (GameObject.Find("sceneData"))
            {
                SceneData data = GameObject.Find("sceneData").GetComponent<SceneData>();
                if (data != null)
                {
                    // The "player0" entry must exist and hold a SceneData_Player, or this lookup
                    // and cast fail.
                    SceneData_Player curPlayerData = (SceneData_Player)data.data["player0"];
                    isMale = curPlayerData.Gender == 0;
                    shooting = curPlayerData.Shooting;
                    meshID = curPlayerData.MeshID;
                }
            }
        }
    }

    void Start()
    {
        madeShots = 0;

        if (arc == null)
        {
            arc = gameObject.GetComponent<shotArc>();
        }

        curState = StarsState.PICK_SPOT;
        // Shows the first madeShots*2 characters of the letter string, so 2 letters show "S T ";
        // at 0 the text is empty.
        scoreText.updateText("S T A R S ".Substring(0, madeShots * 2));

        playerSetup = GetComponentInChildren<PlayerSetup>();

        if (cam == null)
        {
            cam = (GameCam)FindObjectOfType(typeof(GameCam));
        }
        if (isOpponent)
        {
            // The opponent waits in TURN_END until the human's first completed shot calls
            // OpponentShot on it.
            curState = StarsState.TURN_END;

            playerAnim = GetComponentInChildren<Animation>();
            cc = GetComponentInChildren<CharacterController>();

            //Given the ID, find the mesh to use
            playerSetup.SetPlayer(Random.Range(0, playerSetup.rSel.renderers.Length));

            // The opponent gets its ball here because this branch does not call StartGame, which
            // spawns the player's ball.
            RespawnBall();
        }
        else
        {
            GetComponentInChildren<PlayerSetup>().SetPlayer(Manager_Game.instance.MinigameCurrentPlayer);

            playerAnim = GetComponentInChildren<Animation>();
            cc = GetComponentInChildren<CharacterController>();
    	    
            //Given the ID, find the mesh to use
            playerSetup.SetPlayer(Manager_Game.instance.MinigameCurrentPlayer);
    	    
            // While the tutorial shows, starting waits for CloseTutorial, which also clears the
            // opponent's flag.
            if (!showTutorial)
            {
                StartGame();
            }
        }

        // The basket position is dropped to the character's height. This keeps LookRotation toward
        // it level and measures the AIMING and SHOT_STARTED distance ratios on the ground plane.
        basketGroundSpot = basket.transform.position;
        basketGroundSpot.y = cc.transform.position.y;

        // Both sides begin by running to waitPoint, and input is ignored until they arrive.
        MoveTo(waitPoint.position);

        //initalize counts
        totalShots = 0;
        perfectShots = 0;
        missedShots = 0;

        letterSound = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Pausing or an open tutorial freezes movement, input and ball following entirely.
        if (isPaused)
        {
            return;
        }
        if (showTutorial)
        {
            return;
        }

        if (!atDestination)
        {
            MoveStep();
        }
        else
        {
            //Face Towards the basket - Let the update compute this per-frame
            cc.transform.rotation = Quaternion.Lerp(cc.transform.rotation, Quaternion.LookRotation(basketGroundSpot - cc.transform.position), Time.deltaTime * rotationRate);

            //Update input states
            if (!gameFinished)
            {
                UpdateInputStates();
            }
        }

        // Until ShootBall sets hasShot, the gravity-free ball is pinned to ballBRP each frame so
        // it stays in the hand.
        if (!hasShot)
        {
            if (ballBRP && spawnBall)
            {
                spawnBall.transform.position = ballBRP.position;
            }
        }
    }

    private void MoveStep()
    {
        // Speed is constant, a unit direction times movementSpeed per second, while rotation only
        // eases toward the target.
        Vector3 direction = Vector3.Normalize(destination - cc.transform.position);

        cc.transform.rotation = Quaternion.Lerp(cc.transform.rotation, Quaternion.LookRotation(destination - cc.transform.position), Time.deltaTime * rotationRate);
        cc.Move(direction * movementSpeed * Time.deltaTime);

        // Snaps once the remaining distance is under one frame's step. For example, speed 5 at
        // 0.02 s per frame snaps inside 0.1 units, so the character does not overshoot and jitter
        // around the target.
        if (Vector3.Distance(cc.transform.position, destination) < Time.deltaTime * movementSpeed)
        {
            if (isOpponent)
            {
                Debug.Log("Reached destination");
            }

            cc.transform.position = destination;
            atDestination = true;
            playerAnim.Play(playerSetup.idleAnim.name);
        }
    }

    /// <summary>
    /// Only records the target and starts the run animation; MoveStep, called from Update while
    /// atDestination is false, does the walking.
    /// </summary>
    private void MoveTo(Vector3 point)
    {
        destination = point;
        moveFrom = cc.transform.position;

        Vector3 copy = destination - moveFrom;
        copy.y = 0;

        playerAnim.CrossFade(playerSetup.runAnim.name);

        atDestination = false;
    }

    private void UpdateInputStates()
    {
        switch (curState)
        {
            case StarsState.PICK_SPOT:
                //Update the icon
                shotIndicatorIcon.transform.position = shotIndicatorPosition.transform.position;
                // If the other side just made its shot, the else branch below forces this side
                // onto the curShotSpot set by OpponentShot; otherwise a spot is chosen freely.
                if (!succeededShotOpponent)
                {
                    if (!isOpponent)
                    {
                        //Make the spots visible
                        foreach (shotSpot ss in shotSpots)
                        {
                            ss.GetComponent<Renderer>().enabled = true;
                        }
                        // Builds tapPicker from the touch or mouse position so the raycast below
                        // can hit a spot's collider.
                        CheckInput(true);
                        if (heldInput)
                        {
                            RaycastHit hit;
                            Physics.Raycast(tapPicker, out hit, 100f);
                            if (hit.collider && hit.collider.GetComponent<shotSpot>())
                            {


                                // make all spots invisibile then make sure the one selected is visible.
                                foreach (shotSpot ss in shotSpots)
                                {
                                    ss.GetComponent<Renderer>().enabled = false;
                                    // Spots are matched by camera data ID. All others are hidden
                                    // while the chosen one stays visible, and the character runs
                                    // there as the camera blends over moveTime.
                                    if (ss.GetCameraData().ID == hit.collider.GetComponent<shotSpot>().GetCameraData().ID)
                                    {
                                        curShotSpot = ss;
                                        MoveTo(ss.transform.position);
                                        cam.BlendToPoint(ss.GetCameraData(), moveTime);
                                        ss.GetComponent<Renderer>().enabled = true;
                                        curState = StarsState.AIMING;
                                        aiming = false;
                                    }
                            }
                        }
                    }
                        else if (cam != null && !cam.IsAtOrigin())
                        {
                            // With no press held, the camera eases back to its origin view.
                            cam.BlendToOrigin(moveTime, false);
                        }
            }
                    else
                    {
                        //Randomly pick a spot to move toward 
                        int index = Random.Range(0, shotSpots.Count);
                        curShotSpot = (shotSpot)shotSpots[index];

                        cam.BlendToPoint(curShotSpot.GetCameraData(), moveTime);
                    	
                        MoveTo(curShotSpot.transform.position);
                    	
                        //make all spots invisible then make sure the one selected is visible.
                        foreach (shotSpot ss in shotSpots)
                        {
                            ss.GetComponent<Renderer>().enabled = ss.Equals(curShotSpot);
                        }
                    	
                        curState = StarsState.AIMING;
                        aiming = false;
                    }
                }
                else
                {
                    cam.BlendToPoint(curShotSpot.GetCameraData(), moveTime);

                    MoveTo(curShotSpot.transform.position);

                    //make all spots invisible then make sure the one selected is visible.
                    foreach (shotSpot ss in shotSpots)
                    {
                        ss.GetComponent<Renderer>().enabled = ss.Equals(curShotSpot);
                    }

                    curState = StarsState.AIMING;
                    aiming = false;
                }

                break;
            case StarsState.AIMING:
                
                if (!isOpponent){
                    CheckInput(false);
                    if (heldInput) {
                        // A fresh press starts the jump-shot pause clip; aiming only becomes
                        // adjustable once that clip's speed reads zero.
                        if (!aiming){
                            succeededShot = false;
                            aiming = true;
                            chargingShot = true;
                            
                            playerAnim.Play(playerSetup.jumpShotPause.name);
                        } else {
                            if (chargingShot){
                                // PauseAnimations sets every clip's speed to zero, so this test
                                // waits for the jump-shot clip to be frozen before creating the
                                // arc.
                                if(playerAnim[playerSetup.jumpShotPause.name].speed == 0) {
                                    arc.CreatePoints();

                                    baseArcTarget = basket.transform.position;
                                    // The starting aim gets a random height error of up to 0.25
                                    // either way and a random phase for the sideways swing.
                                    baseArcTarget.y += Random.Range(-0.25f, 0.25f);
                                    arcTarget = baseArcTarget;

                                    aimingTime = Random.Range(0, Mathf.PI * 2);

                                    chargingShot = false;
                                }
                            } else {
                                // The drag since the last frame, from CheckInput, moves the base
                                // aim point up or down and along the character's right axis.
                                baseArcTarget.y += inputYChange * inputYDamp;
                                baseArcTarget += inputXChange * inputXDamp * transform.right;

                                arcTarget = baseArcTarget;
                                aimingTime += 3 * Time.deltaTime;

                                //Accuracy loss based on shootingStat and distance
                                //Below statement gets the 0-1 scale between the max distance and the current distance
                                float distToBasket = Vector3.Distance(cc.transform.position, basketGroundSpot) / Vector3.Distance(Vector3.zero, basketGroundSpot);

                                // Lerp clamps the distance ratio to 0–1. The swing multiplier
                                // therefore runs from 0.3 at the basket to 2.5 at or beyond the
                                // basket's distance from world origin.
                                float oscFactor = Mathf.Lerp(0.3f, 2.5f, distToBasket);    //Used to inc/dec the xOffset based on distance
                                // The sideways error follows a sine of aimingTime, which advances
                                // 3 radians per second; a higher shooting stat shrinks its
                                // amplitude.
                                float xOffset = Mathf.Sin(aimingTime) * (1 - 0.85f * (shooting / 100f) / 2f);

                                arcTarget += transform.right * xOffset * oscFactor;

                                //Grade the shot
                                Vector3 dif = basket.transform.position - arcTarget;        //How far left/right/high or low around tangent is the shot
                                float mag = dif.sqrMagnitude;
                                float basketRad = .6f;
                                // Comparisons use squared distance. A green, perfect shot lies
                                // within sqrt(0.36 × 0.123) ≈ 0.21 units of the basket, a yellow
                                // one within 0.6, and anything farther is red.
                                basketRad *= basketRad; //square for sqrMag

                                if (mag < basketRad * 0.123f) {        //Make it scale to the basket radius, then extend it's range to include the ball radius
                                    perfectShot = true;
                                    arc.SetArcColor(Color.green);
                                }
                                else if (mag < basketRad) {
                                    perfectShot = false;
                                    arc.SetArcColor(Color.yellow);
                                }
                                else {
                                    perfectShot = false;
                                    arc.SetArcColor(Color.red);
                                }

                                // The arc is drawn from one unit above the hand point to the
                                // current target.
                                arc.ComputeArc(ballBRP.transform.position + Vector3.up, arcTarget);
                            }
                        }

                    } else {
                        // Releasing while still charging cancels back to a standing dribble.
                        // Releasing after aiming resumes the shot clip, and a green grade first
                        // snaps the target onto the basket centre.
                        if (aiming){
                            if(chargingShot){
                                curState = StarsState.AIMING;
                                aiming = false;
                                chargingShot = false;
                                ResumeAnimations();
                                    
                                playerAnim.CrossFade(playerSetup.standingDribbleAnim.name,0);
                            } else {
                                totalShots++;
                                if (perfectShot) {
                                    arcTarget = basket.transform.position;
                                }
                                ResumeAnimations();
                            }
                        }
                    }
                } else {
                    // The opponent does no aiming of its own: it plays the jump-shot pause and
                    // resumes once the clip is frozen. Its error is added at launch instead.
                    if (!aiming){
                        succeededShot = false;
                        aiming = true;
                        playerAnim.CrossFade(playerSetup.jumpShotPause.name);
                    } else {
                        if (playerAnim[playerSetup.jumpShotPause.name].speed == 0) {
                            ResumeAnimations();
                        }
                    }
                }

                break;
            case StarsState.SHOT_STARTED:
                if (!isOpponent){
                    // A perfect shot turns on the extra camera and a slow-motion view that targets
                    // the spine point.
                    if (perfectShot) {
                        perfectShots++;

                        camra.GetComponent<camraScript>().turnOn();

						SloMoCameraScript sloMoCam = Camera.main.GetComponent<SloMoCameraScript>();
						sloMoCam.target = spineBRP;
						sloMoCam.ActivateSlowMo();

                        Debug.Log("PERFECT SHOT!");
                    }

                    //Fly the ball and start the reset timer
                    spawnBall.GetComponent<Rigidbody>().useGravity = true;
                    // Velocity is the offset to the target minus 0.86 × gravity. With gravity at
                    // (0, -9.81, 0) this adds about 8.44 upward, so the ball arcs instead of
                    // flying straight.
                    spawnBall.GetComponent<Rigidbody>().velocity = arcTarget - spawnBall.transform.position - .86f * Physics.gravity;

                    //Rotate the ball a little for effect and set them to face each other
                    spawnBall.transform.rotation = Quaternion.LookRotation(cc.transform.forward);
                    spawnBall.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * -5f);

                    arc.DestroyPoints();
                } else {
                    //Unify the amount of force needed for a ball to fly the distance from it's spawn point
                    //To the world center. That way, the forces getting added are proportional to the spots distance from 0,0,0
                    float forceNeeded = Vector3.Distance(basket.transform.position - spawnBall.transform.position - .86f * Physics.gravity, Vector3.zero);

                    //Compute the vector direction with some error offset
                    //Taking the ratio, and basing the aimingFactor's effect on it

                    float distToBasket = Vector3.Distance(cc.transform.position, basketGroundSpot) / Vector3.Distance(Vector3.zero, basketGroundSpot);
                    // With the default factor of 1.5, the per-axis error bound runs from 0.525
                    // near the basket to 1.05 far from it.
                    float aimingFactorAdjusted = aiAimingFactor * Mathf.Lerp(.35f, .7f, distToBasket);     //Cap the worst aiming

                    Vector3 dirOffset = new Vector3(Random.Range(-aimingFactorAdjusted, aimingFactorAdjusted), Random.Range(-aimingFactorAdjusted, aimingFactorAdjusted), Random.Range(-aimingFactorAdjusted, aimingFactorAdjusted));
                    Debug.Log("Opponent: Aim factor: " + aimingFactorAdjusted + ", dirOffset: " + dirOffset);

                    spawnBall.GetComponent<Rigidbody>().useGravity = true;
                    spawnBall.transform.rotation = Quaternion.LookRotation(cc.transform.forward);

                    spawnBall.GetComponent<Rigidbody>().velocity = forceNeeded * Vector3.Normalize(dirOffset + basket.transform.position - spawnBall.transform.position - .86f * Physics.gravity);
                    spawnBall.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * -5f);
                }

                //Fire the reset timer
                curState = StarsState.SHOT_COMPLETE;
                break;
            case StarsState.SHOT_COMPLETE:
                // ShootBall set this timer to shotCooldown, so the turn ends that many seconds
                // after release.
                cooldownTimer -= Time.deltaTime;
                if (cooldownTimer <= 0)
                {
                    curState = StarsState.TURN_END;

                    //Go back to our waiting spot
                    MoveTo(waitPoint.position);

                    if (!succeededShot) {
                        missedShots++;
                    }

                    //Award Points
                    if (!succeededShot && succeededShotOpponent) {
                        madeShots++;
                        scoreText.updateText("S T A R S ".Substring(0, madeShots * 2));
                        // Whichever side reaches five letters loses. A human at five calls
                        // FinishGame(false), and an opponent at five makes the human side finish
                        // as the winner.
                        if (madeShots >= 5) {
                            //Win
                            if (!isOpponent) {
                                opponent.GetComponentInChildren<PlayerController>().FinishOpponent();
                                FinishGame(false);
                            } else {
                                opponent.GetComponentInChildren<PlayerController>().FinishGame(true);
                                FinishOpponent();
                            }

                            return;
                        }
                    }

                    //Give the opponent the chance to respond
                    if (!succeededShotOpponent) {
                        opponent.GetComponentInChildren<PlayerController>().OpponentShot(succeededShot, curShotSpot);
                    } else {
                        opponent.GetComponentInChildren<PlayerController>().OpponentShot(false, curShotSpot);
                    }

                    playerAnim.CrossFade(playerSetup.runningDribbleAnim.name);

                    // A new held ball is spawned for the next turn, and clearing hasShot lets
                    // Update pin it to the hand again.
                    RespawnBall();
                    hasShot = false;
                }
                break;

        }
    }

    /// <summary>
    /// Hands the turn to this side. The next UpdateInputStates reads the stored result and spot to
    /// choose between a forced spot and a free one.
    /// </summary>
    public void OpponentShot(bool opponentShot, shotSpot spot)
    {
        curState = StarsState.PICK_SPOT;

        succeededShotOpponent = opponentShot;
        curShotSpot = spot;
    }

    /// <summary>
    /// Reports through fields: heldInput and newInput for this frame, plus the screen-space drag
    /// since the previous tapLocation in inputXChange and inputYChange.
    /// </summary>
    private void CheckInput(bool computeRay)
    {
        heldInput = false;
        newInput = false;

        // The old position is saved before tapLocation updates so the difference can be taken;
        // moving from y 300 to 320 gives inputYChange 20.
        inputYChange = tapLocation.y;
        inputXChange = tapLocation.x;

        if (Input.GetMouseButtonDown(0))
        {
            newInput = true;
            
        }

        if (Input.GetMouseButton(0))
        {
            tapLocation = Input.mousePosition;
            heldInput = true;
        }

        // A touch overrides the mouse position and counts as new input on every frame it lasts.
        if (Input.touchCount > 0)
        {
            newInput = true;
            tapLocation = Input.touches[0].position;
            heldInput = true;
        }

        if (heldInput || newInput)
        {
            inputYChange = tapLocation.y - inputYChange;
            inputXChange = tapLocation.x - inputXChange;

            if (computeRay)
            {
                tapPicker = Camera.main.ScreenPointToRay(tapLocation);
            }
        }
        else
        {
            // No input means no drag, so the aim point stays still.
            inputYChange = 0f;
            inputXChange = 0f;
        }
    }

    public void MadeShot()
    {
        // Makes are ignored while picking a spot, while idling between turns and while curMoveTime
        // is positive.
        if (curState == StarsState.PICK_SPOT || curState == StarsState.TURN_END || curMoveTime > 0)
        {
            return;
        }

        if (aiming)
        {
            // Clears any arc points left over from aiming.
            arc.DestroyPoints();
        }

        succeededShot = true;
    }

    /// <summary>
    /// Ends the game as a loss for this side, removing any aim arc first.
    /// </summary>
    public void TimerExpired()
    {
        if (aiming)
        {
            arc.DestroyPoints();
        }

        // No spot is chosen yet when time runs out before the first pick.
        if (curShotSpot != null)
        {
            curShotSpot.Deactivate();
        }
        FinishGame(false);
    }

    /// <summary>
    /// Spots are appended without a duplicate check.
    /// </summary>
    public void AddShotSpot(shotSpot newSpot)
    {
        shotSpots.Add(newSpot);
    }

    /// <summary>
    /// Freezing every clip is what the speed == 0 checks in AIMING wait for.
    /// </summary>
    private void PauseAnimations()
    {
        foreach (AnimationState thisClip in playerAnim)
        {
            thisClip.speed = 0;
        }
    }

    /// <summary>
    /// Restores normal speed for every clip, which lets a frozen jump shot continue.
    /// </summary>
    private void ResumeAnimations()
    {
        foreach (AnimationState thisClip in playerAnim)
        {
            thisClip.speed = 1;
        }
    }

    private void RespawnBall()
    {
        //Instantiate and follow the spawnBall
        spawnBall = Instantiate(ball, ballBRP.position, Quaternion.identity);
        // The new ball starts with no collision, with gravity off and asleep, so it rides at
        // ballBRP. ShootBall later re-enables its collider and SHOT_STARTED turns gravity on.
        spawnBall.GetComponent<Collider>().enabled = false;
        // Adds the bounce handler and wires it to the court object and the bounce sound, both
        // found by name.
        spawnBall.AddComponent<ballBounceTrigger>();
        spawnBall.GetComponent<ballBounceTrigger>().ground = GameObject.Find("ballcourt_minigames");
        spawnBall.GetComponent<ballBounceTrigger>().sound = GameObject.Find("bounce").GetComponent<AudioSource>();
        spawnBall.GetComponent<Rigidbody>().useGravity = false;
        spawnBall.GetComponent<Rigidbody>().Sleep();
    }

    /// <summary>
    /// Starts play: it links the DummyStarsGame if no minigame was set, enters PICK_SPOT and spawns
    /// the first ball.
    /// </summary>
    private void StartGame()
    {
        if (!isOpponent && linkedMinigame == null)
        {
            linkedMinigame = (Minigame)FindObjectOfType(typeof(DummyStarsGame));
        }
        curState = StarsState.PICK_SPOT;

        buttonSound.Play();

        RespawnBall();
    }

    /// <summary>
    /// Ends this side without the end panel: it runs to maleSpawn, and gameFinished stops Update
    /// from reading input.
    /// </summary>
    public void FinishOpponent()
    {
        //Run over to the camSpot
        MoveTo(maleSpawn.transform.position);
        curState = StarsState.PICK_SPOT;

        gameFinished = true;
    }

    /// <summary>
    /// Marks the minigame POSTGAME, returns the camera to origin and runs to maleSpawn. It then
    /// records the result, opens the end panel with stats for the current minigame and player, and
    /// stops input.
    /// </summary>
    public void FinishGame(bool won)
    {
        //Allow us to finish the MiniGame and move on
        if (linkedMinigame != null)
        {
            linkedMinigame.MiniGameState = Minigame.miniGameStates.POSTGAME;
        }

        //Go back to our second camSpot
        curState = StarsState.PICK_SPOT;

        GameCam cam = (GameCam)FindObjectOfType(typeof(GameCam));
        cam.BlendToOrigin(moveTime, false);

        MoveTo(maleSpawn.transform.position);
        
        cooldownTimer = 3f;

        gameWon = won;

        MinigameUI mGame = (MinigameUI)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MINIGAME_UI)[0];
        mGame.endPanel.DisplayUIElement(true);
        mGame.endPanel.SetupStats(Manager_Game.instance.CurrentMiniGame, Manager_Game.instance.MinigameCurrentPlayer);

        gameFinished = true;
    }

    /// <summary>
    /// Ignored while paused. Otherwise it clears the tutorial flag on both controllers so both
    /// Update loops run, hides the window and starts the game.
    /// </summary>
    private void CloseTutorial()
    {
        if (isPaused)
        {
            return;
        }

        showTutorial = false;
        opponent.GetComponentInChildren<PlayerController>().showTutorial = false;

        tutWindow.GetComponent<UIPanel>().enabled = false;
        tutWindow.SetActiveRecursively(false);
        buttonSound.Play();

        //Load the game
        StartGame();
    }

    /// <summary>
    /// Reloads the Stars scene behind the loading bar; ignored while paused.
    /// </summary>
    private void EndOnButtonA()
    {
        if (isPaused)
        {
            return;
        }
        buttonSound.Play();
        loadbar.ShowLoadingBar(FSUtility.LoadLevel("Stars"));
    }

    /// <summary>
    /// Returns to the scene saved in fromScene, or to "Stars" when no scene data exists. It
    /// rewrites that data to hold only the grown player and the win or loss.
    /// </summary>
    private void EndOnButtonB()
    {
        if (isPaused)
        {
            return;
        }
        //Return to the right scene
        string toScene = "Stars";

        if (GameObject.Find("sceneData"))
        {
            SceneData data = GameObject.Find("sceneData").GetComponent<SceneData>();

            toScene = data.fromScene;
            data.fromScene = "Stars";

            // Growth is computed before Clear empties the table.
            SceneData_Player update = PlayerGrowth((SceneData_Player)data.data["player0"], true);

            data.data.Clear();
            data.data.Add("player0", update);
            data.data.Add("winlose", new SceneData_EndGame(gameWon));
        }

        buttonSound.Play();
        loadbar.ShowLoadingBar(FSUtility.LoadLevel(toScene));
    }

    /**
* Updates the game's player
*/
    private SceneData_Player PlayerGrowth(SceneData_Player before, bool haveGrowth)
    {
        // Only race, gender, names and ID are copied; the stats start from a fresh
        // SceneData_Player's values.
        SceneData_Player after = new SceneData_Player();
        after.Race = before.Race;
        after.Gender = before.Gender;
        after.FName = before.FName;
        after.LName = before.LName;
        after.PlayerID = before.PlayerID;

        if (haveGrowth)
        {
            after.Endurance += 1;
            // Adds the opponent's letter count. For example, an opponent with 2 letters plus a win
            // adds 2 + 3 = 5 to shooting, capped at 100.
            after.Shooting += opponent.GetComponentInChildren<PlayerController>().madeShots;

            if (gameWon)
            {
                after.Endurance += 1;
                after.Shooting += 3;
            }

            after.Endurance = Mathf.Min(100, after.Endurance);
            after.Shooting = Mathf.Min(100, after.Shooting);
            // The gain that PlayerStatTranslator.ApplyStatUpdates adds to the saved player.
            after.shooting = after.Shooting;
        }

        return after;
    }

    /**
* Methods for toggling pause status.
*/
    public void PauseMenu()
    {
        // Toggles pause and saves timeScale, so resuming restores the earlier value instead of
        // forcing 1.
        isPaused = !isPaused;
        if (isPaused)
        {
            timeBeforePause = Time.timeScale;
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = timeBeforePause;
        }
        buttonSound.Play();
    }

    //gets message from ui
    public void Pause(int pressed) {
        // Only a value of 1 toggles pause, and this path plays no button sound.
        if (pressed == 1)
        {
            isPaused = !isPaused;
            if (isPaused)
            {
                timeBeforePause = Time.timeScale;
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = timeBeforePause;
            }
        }
    }

    public void Pause(){
        
        // Pauses unconditionally, saving the current timeScale first.
        isPaused = true;
        if (isPaused)
        {
            timeBeforePause = Time.timeScale;
            Time.timeScale = 0;
        }
        
    }

    public void Resume()
    {
        
        // Restores the timeScale saved by the last pause.
        isPaused = false;
        if (!isPaused)
        {
            Time.timeScale = timeBeforePause;
        }
        
    }

    /// <summary>
    /// Releases the held ball: it enables the collider, calls Activate on its killTimer, stops
    /// Update pinning it, arms cooldownTimer and enters SHOT_STARTED so the next UpdateInputStates
    /// launches it.
    /// </summary>
    public void ShootBall()
    {
        spawnBall.GetComponent<Collider>().enabled = true;
        spawnBall.GetComponent<killTimer>().Activate();
        hasShot = true;
        cooldownTimer = shotCooldown;

        curState = StarsState.SHOT_STARTED;
     }
}
