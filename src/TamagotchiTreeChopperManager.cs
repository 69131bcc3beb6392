using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// The tree is a fixed ring of reused segments. The bottom (head) segment is chopped, moved to the
/// top and becomes the tail with a new branch. The player's side is always tested against the
/// head's branch.
/// </summary>
public class TamagotchiTreeChopperManager : TamagotchiMinigameBase {

    const float ScreenHeight = 64.0f;
    const float ScreenWidth = 64.0f;
    [Header("Player Settings")]
    [SerializeField]
    public GameObject m_playerRoot;	    //!< Player Root
    [SerializeField]
    public int m_idleStance;            //!< Core sprite shown when idle
    [SerializeField]
    public int m_choppingStance;        //!< Core sprite shown when chopping
    [SerializeField]
    public int m_dazedStance;           //!< Core sprite shown when game ends
    [SerializeField]
    public int m_bonkStance;            /** Core sprite shown when hit by a tree segment 
                                            It is important that bonkStance is positioned after all stances in the player element given in the inspector */
    private Vector3 m_StorePos = new Vector3(-10000, -10000, -10000);   //!< Position to store objects such as fruits and segments that need to be hidden
    [Header("Player Dimensions")]
    [SerializeField]
    private float playerWidth;          //!< Used to determine the boundary points of the tree when player is on the left & right
    [SerializeField]
    private float playerHeight;          //!< Unused
    [SerializeField]
    private int playerAnimOffset = 2;   //!< Distance player moves towards the tree when trying to chop

    [Header("Tree Sprites")]
    [SerializeField]
    private GameObject m_TreeSegmentPrefab;     //!< Tree segment prefab
    [SerializeField]
    private GameObject m_BranchPrefab;          //!< Branch prefab
    [Header("Game Timer Object")]
    [SerializeField]
    private GameObject m_Timer;                 //!< Parent Object for containing other timer elements
    [SerializeField]
    private UISprite m_TimerInner;              //!< Visual of timer
    [SerializeField]
    private UILabel timeOutLabel;               //!< Label that is enabled when the player runs out of time
    [Header("Tree Segment Dimensions")]
    [SerializeField]
    private float SegmentWidth;                 //!< Width of tree segment measured in screen pixels
    [SerializeField]
    private float SegmentHeight;                //!< Height of tree segment measured in screen pixels
    /** @brief Used to store the tree segment and branch contained within the the segment
    *  
    *  **segment** GameObject used to store a tree segment
    *  **branch** GameObject used store a branch. The GameObject is a child object to the tree segment GameObject
    *  **branchLeft** True if a branch is on the left of the segment.
    *  **branchRight** True if a branch is on the right of the segment.
    *  **segmentBelow** Tree segment stored at an array position lower than the current segment by 1
    *  **fruit** Fruit contained on a specific branch
    */
    private struct TreeSegment {
        public GameObject segment;
        public GameObject branch;
        public bool branchLeft;
        public bool branchRight;
        public int segmentBelow;
        public TamagotchiMinigame_DroppingItem fruit;
    };

    [Header("Branch Spawn Settings")]
    [SerializeField]
    private int LeftSpawnBoundary = 40;        //!< Value used to determine probability of branch spawn on left side
    [SerializeField]
    private int RightSpawnBoundary = 80;       //!< Value used to determine probability of branch spawn on the right side
    [SerializeField]
    private int chanceDecreaseRate = 2;             /** !< Amount the branch chance of a side decreases each time a branch spawns on that side.
                                                        Spawning a branch on one side resets the chance of the opposite side. */
    [SerializeField]
    private int unitsLostPerSec = 4;                //!< Value representing amount of units of the timer that should be lost in a second
    [SerializeField]
    private int unitsGained = 1;                    //!< Value representing amount of units of the timer that should be gained when cutting a chunk of wood
    [SerializeField]
    private int initialUnits = 26;                  //!< Width of the timer at the start of the game. It is advised that the value is less than the max units
    [SerializeField]
    private int maxUnits = 52;                      //!< Max width the timer can hold

    /// <summary>
    /// Ring order: tail is always the index just before head (mod numberOfSegments), and each
    /// segmentBelow points to the previous index with wrap-around.
    /// </summary>
    private TreeSegment[] tree;             //!< Tree stored in a list
    private int head;                       //!< Value for the head of the tree list (tree[head])
    private int tail;                       //!< Value for the tail of the tree list (tree[tail])
    private int numberOfSegments;           //!< Max number of segments that can be displayed on the visible screen space
    private int leftChance;                 //!< Current use probablity of a branch appearing (decreases as more segments are rendered)
    private int rightChance;                //!< Current use probablity of a branch appearing (decreases as more segments are rendered)

    [Header("Tree Animation Settings")]
    [SerializeField]
    private float segmentDisplacement = 4;  //!< Value determining width of segment displacement
    [SerializeField]
    private float displacementHoldTime = 0.05f; /** !< Value determining the delay between shifting the segment and
                                                    moving the segment below into its place. Segment displacement should only last for one frame */
    [SerializeField]
    private float segmentDropTime = 0.05f;  //!< Value representing the amount of time it takes to move a segment down by 1 segment. Positioned topmost. _Should only last for a frame_
    [SerializeField]
    private float AnimationTime = 0.3f;     //!< Value for the length of the wood chip animation
    [SerializeField]
    private int AnimationSteps = 3;         //!< Value for the number of steps in the wood chip animation
    [SerializeField]
    private int TreeSegmentShift = 1;       //!< Maximum random horizontal offset of a segment when it is placed
    [Header("Game Settings")]
    [SerializeField]
    private float gameOverAnimTime = 1.5f;  //!< Total length of game over time
    [SerializeField]
    private float bonkDisplayTime = 0.5f;   //!< Time showing bonk stance
    [SerializeField]
    private float InputYieldTime = 0.1f;    //!< Time to lock player input after each press to ensure smoother animation

    private Vector3 m_playerLeftPos;        //!< Position of player when on the left
    private Vector3 m_playerRightPos;       //!< Position of player when on the right
    private bool m_PlayerOnLeft;            //!< Boolean determining where the player is
    private bool animRunning;               //!< Locks logic while tree is shifting down
    private bool gameOver;                  //!< Boolean whether game is over
    private TamagotchiBackgroundManager m_backgroundManager;

    private bool woodChopped;               //!< Boolean whether or not wood was chopped
    private bool wasPressed;                //!< Boolean whether key was pressed or not
    
    private bool nextBranchLeft;            //!< Forces the next branch to spawn on the left
    private bool nextBranchRight;           //!< Forces the next branch to spawn on the right
    private UISprite[] playerStates;        //!< Contains available sprites for player animation
    private Vector3 playerOffset;           //!< Offset vector determining where the player should be when chopping
    private float time;                     //!< Record the elapsed time since the timer last lost a unit
    private int m_fruitCounter;             //!< Number of fruits spawned thus far
    private float inputTime;                //!< Variable to determine time until player control becomes available again
    private int currentTimerWidth;          //!< Current width of the timer
    private bool firstPress;                //!< First press of the game

    [Header("Game Timer Settings")]
    [SerializeField]
    private int RewardEveryXSegment = 55;   //!< Every X amount of segments a reward will be spawned

    protected override void Awake() {
        base.Awake();

        currentTimerWidth = initialUnits;
        firstPress = true;

        // This seeds the shared UnityEngine.Random from the frame count, so the layout differs
        // between runs. It also affects every other user of UnityEngine.Random.
        UnityEngine.Random.seed = UnityEngine.Time.renderedFrameCount;

        m_backgroundManager = GetComponent<TamagotchiBackgroundManager>();

        //!!! <Player pos
        m_playerLeftPos  = new Vector3(-SegmentWidth + playerWidth, 0, 0);
        // Both positions add playerWidth, so they sit 2 * SegmentWidth apart. For example,
        // SegmentWidth 12 and playerWidth 4 give -8 and 16.
        m_playerRightPos = new Vector3(SegmentWidth  + playerWidth, 0, 0);
        m_PlayerOnLeft = true;
        m_playerRoot.transform.localPosition = m_playerLeftPos;
        playerOffset = new Vector3(playerAnimOffset, 0, 0);
        // Passing true includes inactive children, in hierarchy order. The stance fields index
        // this array, so they must match the child order of the player object.
        playerStates = m_playerRoot.GetComponentsInChildren<UISprite>(true);

        // Every stance stays active and enabled. Only alpha decides which one shows, so later code
        // switches stances through alpha and flip alone.
        for (int i = 0; i < playerStates.Length; i++)
        {
            playerStates[i].alpha = 0;
            playerStates[i].enabled = true;
            playerStates[i].gameObject.SetActive(true);
        }
        playerStates[m_idleStance].alpha = 1;

        //!!!/>

        //!!! <Tree Setup
        leftChance = LeftSpawnBoundary;
        rightChance = RightSpawnBoundary;
        // SegmentHeight must be positive. For example, with SegmentHeight 16 this gives ceil(64 /
        // 16) + 1 = 5 segments. The extra one sits above the visible area.
        numberOfSegments = Mathf.CeilToInt(ScreenHeight / SegmentHeight) + 1;
        tree = new TreeSegment[numberOfSegments];
        head = 0;
        tail = numberOfSegments - 1;

        for (int i = 0; i < numberOfSegments; i++)
        {
            // Setup segment
            GameObject newSegment = (GameObject)Instantiate(m_TreeSegmentPrefab);

            newSegment.transform.parent = m_gamePlayRoot.transform;
            // Index 0 is lowest: y = (i - 1.5) * SegmentHeight, so 5 segments of 16 sit at -24,
            // -8, 8, 24, 40. The integer Range excludes its max, so x jitter is in
            // [-TreeSegmentShift, TreeSegmentShift].
            newSegment.transform.localPosition = new Vector3(UnityEngine.Random.Range(-TreeSegmentShift, TreeSegmentShift + 1), -((SegmentHeight * 1.5f) - (i * SegmentHeight)), 0);       //!< Minus one and a half segments from the middle point of the screen and minus however many segments starting from tail (0)
            newSegment.transform.localScale = new Vector3(1, 1, 1);
            newSegment.SetActive(true);
            tree[i].segment = newSegment;

            // Setup segment's corresponding branch
            GameObject newBranch = (GameObject)Instantiate(m_BranchPrefab);
            newBranch.transform.parent = newSegment.transform;
            // A branch is never shown by toggling it active. It starts parked at m_StorePos and is
            // shown only by moving it beside its segment.
            newBranch.transform.localPosition = m_StorePos;
            newBranch.transform.localScale = new Vector3(1, 1, 1);
            newBranch.SetActive(true);
            tree[i].branch = newBranch;
            // The fruit is a child of the branch, so it moves and hides together with it.
            tree[i].fruit = newBranch.GetComponentInChildren<TamagotchiMinigame_DroppingItem>(true);
            // Index 0's segment below is the last index, which keeps the links valid once segments
            // are recycled around the ring.
            if (i == 0) {
                tree[i].segmentBelow = numberOfSegments - 1;
            } else {
                tree[i].segmentBelow = i - 1;
            }
            
            // Only spawn branches in the second half of the screen
            if (i < (numberOfSegments / 2)) {
                tree[i].branchLeft = false;
                tree[i].branchRight = false;
            } else {
                UpdateBranch(ref tree[i]);
            }
        }

        // Disable prefabs
        if (m_BranchPrefab != null) {
            m_BranchPrefab.SetActive(false);
        }

        if (m_TreeSegmentPrefab != null) {
            m_TreeSegmentPrefab.SetActive(false);
        }

        // The label and timer stay active; alpha alone controls whether they show.
        if (timeOutLabel != null) {
            timeOutLabel.gameObject.SetActive(true);
            timeOutLabel.alpha = 0;
        }

        // Setup Timer
        if (m_Timer != null) {
            m_Timer.SetActive(true);
        }

        if (m_TimerInner != null) {
            m_TimerInner.enabled = true;
            m_TimerInner.gameObject.SetActive(true);
            m_TimerInner.width = initialUnits;
        }
        //!!!/>
    }

    /* @brief Spawns a branch on the segment on the left or right side
     * @param isLeft Determines whether the branch should appear on the left
     * @param seg  Reference to the tree segment where the branch should be spawned
     * @param empty Determines if the tree segment should be empty
     * 
     * The function is also in charge of resetting the probably of a branch appearing on the opposite side
     * a segment was spawned on. If spawn is meant to be empty, resets both sides.
     * 
     * Fruit on a spawned branch is either enabled or disabled depending on how many segments
     * have been spawned since the last reward.
     * 
     */
    private void SpawnBranch(bool isLeft, ref TreeSegment seg, bool empty) { 
        // Empty resets both chances and returns before the fruit logic, so any fruit counter
        // surplus carries to the next real branch. isLeft is ignored here.
        if (empty) {
            rightChance = RightSpawnBoundary;
            leftChance = LeftSpawnBoundary;
            seg.branchLeft = false;
            seg.branchRight = false;
            seg.branch.transform.localPosition = m_StorePos;
            seg.fruit.gameObject.SetActive(false);
            return;
        } else if (isLeft) {
            // Each further branch on the same side narrows that side's band by chanceDecreaseRate,
            // while the other side is restored. For example, after two left branches leftChance is
            // 36.
            leftChance -= chanceDecreaseRate;
            rightChance = RightSpawnBoundary;
            // The branch sits SegmentWidth - 2 from the segment centre. The right-hand one is
            // mirrored with a negative x scale.
            seg.branch.transform.localPosition = new Vector3(-(SegmentWidth - 2), 0, 0);
            seg.branch.transform.localScale = new Vector3(1, 1, 1);
            seg.branchLeft = true;
            seg.branchRight = false;
        } else {
            rightChance -= chanceDecreaseRate;
            leftChance = LeftSpawnBoundary;
            seg.branch.transform.localPosition = new Vector3(SegmentWidth - 2, 0, 0);
            seg.branch.transform.localScale = new Vector3(-1, 1, 1);
            seg.branchLeft = false;
            seg.branchRight = true;
        }

        // Subtracting keeps the overshoot. With 55, a counter of 56 when a branch lands leaves 1,
        // so the next fruit comes 54 segments later.
        if (m_fruitCounter >= RewardEveryXSegment) {
            seg.fruit.gameObject.SetActive(true);
            m_fruitCounter -= RewardEveryXSegment;
        }
        else {
            seg.fruit.gameObject.SetActive(false);
        }
    }

    /* @brief Determines either to leave the segment empty or to create a branch on either the left or the right side
     * 
     * @param seg Reference to the tree segment where there is or is not a branch to be spawned
     * 
     * Every time the branch's update is called, the fruit counter is increased.
     * 
    */
    private void UpdateBranch(ref TreeSegment seg) {
        // The counter rises for every segment, empty ones included.
        m_fruitCounter++;
        // A forced branch skips the opposite-side check. This holds because the segment below it
        // was left empty when it was forced.
        if (nextBranchLeft) {
            SpawnBranch(true, ref seg, false);
            nextBranchLeft = false;
        } else if (nextBranchRight) {
            SpawnBranch(false, ref seg, false);
            nextBranchRight = false;
        } else { 
            // The roll is 0..99. Left wins on 0..leftChance, right on leftChance+1..rightChance,
            // and the rest stays empty; with the defaults that is 41%, 40% and 19%. If rightChance
            // falls to or below leftChance, right cannot spawn until a left or empty spawn resets
            // it.
            int spawnChance = UnityEngine.Random.Range(0, 100);
            if (spawnChance <= leftChance) {
                // A branch never sits directly above one on the opposite side. Instead this
                // segment stays empty and the wanted side is forced onto the next, leaving a gap
                // for the player to switch sides.
                if (!tree[seg.segmentBelow].branchRight) {
                    SpawnBranch(true, ref seg, false);
                } else {
                    SpawnBranch(false, ref seg, true);
                    nextBranchLeft = true;
                }
            } else if (spawnChance <= rightChance) {
                if (!tree[seg.segmentBelow].branchLeft) {
                    SpawnBranch(false, ref seg, false);
                }
                else {
                    SpawnBranch(false, ref seg, true);
                    nextBranchRight = true;
                }
            }
            else {
                SpawnBranch(false, ref seg, true);
            }
        }
    }

    /** @brief Moves every segment but the head-most segment down by half its height
    *   
    *   Since the head-most segment is positioned outside the screen space, movement is not visible.
    *   Other segments are moved down by half because their positions have been displaced earlier to the left or right.
    */
    private void UpdateSegments() {
        // The head is skipped because it has just been moved to the top. The two calls per chop
        // add up to one full SegmentHeight.
        for (int i = 0; i < numberOfSegments; i++) {
            if (i != head) {
                tree[i].segment.transform.localPosition += new Vector3(0, -SegmentHeight/2, 0);
            }
        }
    }

    /** @brief Enabled when player hits button
    *   
    *   Runs a coroutine that turns on animation lock, displaces the top most segment, plays
    *   the wood chip animation, checks game conditions, updates the tree and finally removes the animation lock.
    *   
    *   Game animation lock is performed in order to handle inputs while segment displacement is occurring.
    */
    private IEnumerator UpdateTree() {
        // A chop into a branch does nothing here. CheckGameConditions(0) in GamePlayUpdate starts
        // the game-over coroutine first, and that sets gameOver synchronously.
        if (!gameOver) {
            // While set, GamePlayUpdate ignores input and does not run the timer until both drops
            // are done.
            animRunning = true;

            // shift bottom segment
            tree[head].segment.transform.localPosition += new Vector3((m_PlayerOnLeft) ? segmentDisplacement : -segmentDisplacement, 0, 0);
            yield return new WaitForSeconds(displacementHoldTime);

            // The copy is taken after the nudge, so the flying piece starts from the displayed
            // spot and carries the branch and fruit children with it.
            StartCoroutine(PlayWoodAnim(m_PlayerOnLeft, Instantiate(tree[head].segment), tree[head].segment.transform.localPosition.y)); 

            // Drop segment down
            tree[head].segment.transform.localPosition = new Vector3(UnityEngine.Random.Range(-TreeSegmentShift, TreeSegmentShift + 1), -(SegmentHeight * 1.5f) + ((numberOfSegments - 1) * SegmentHeight), 0);

            // Update other segments
            UpdateSegments();

            // Yield
            yield return new WaitForSeconds(segmentDropTime);

            // Last update to prevent any issues with segment displacement
            UpdateSegments();

            animRunning = false;

            // Update Head/Tail
            if (head == numberOfSegments - 1) {
                head = 0;
            } else {
                head++;
            }

            if (tail == numberOfSegments - 1) {
                tail = 0;
            } else {
                tail++;
            }

            // The recycled top segment gets a fresh branch. Its segmentBelow is the previous top,
            // so the opposite-side rule still holds.
            UpdateBranch(ref tree[tail]);
            // The new bottom segment is tested against the player's side, and one point is scored.
            CheckGameConditions(1);
        }        
    }

    /** @brief Checks whether the game is over or one of the other counters need to be reset
    * @param score Used to increment score counter by a specific amount
    * 
    * Checks whether the game is over.
    * 
    *  - If the player is under a branch or time has run out and the game is not already over, play game over function
    *  - If the game is not over and score is not zero and there is a fruit on the current segment,
    *    perform fruit collection based on the fruit's item type
    */
    private void CheckGameConditions(int score) {
        // This is also called with 0 every unlocked frame. Fruit is collected only when score is
        // non-zero, so each fruit is taken once, when its segment becomes the head.
        if ((m_PlayerOnLeft && tree[head].branchLeft) 
            || (!m_PlayerOnLeft && tree[head].branchRight)
            || currentTimerWidth <= 0) {
            if (!gameOver) {
                StartCoroutine(PlayGameOverAnim(currentTimerWidth <= 0));
            }
        } else {
            Score += score;
            if (score != 0 && tree[head].fruit.gameObject.activeSelf) {
                switch (tree[head].fruit.itemType) {
                    case TamagotchiMinigame_DroppingItem.ItemType.Food:
                        FoodCollected();
                        break;
                    case TamagotchiMinigame_DroppingItem.ItemType.Drink:
                        DrinkCollected();
                        break;
                    case TamagotchiMinigame_DroppingItem.ItemType.Entertainment:
                        EntertainmentCollected();
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /** @brief Plays the game over animation
    *  
    * @param timeOut Determines whether game over is because of time out or player hits a branch
    * 
    * Display the dazed stance for a specified time before displaying a fail state if player hits a tree.
    * Enables the time out label if time runs out.
    */
    private IEnumerator PlayGameOverAnim(bool timeOut) {
        // gameOver is set before any yield, so repeated calls to CheckGameConditions start this
        // only once.
        gameOver = true;

        playerStates[m_idleStance].alpha = 0;
        playerStates[m_choppingStance].alpha = 0;
        playerStates[m_dazedStance].alpha = 1;
        // A time-out hides the timer bar and shows the label. The bonk stance appears only on a
        // branch hit.
        if (timeOut) {
            timeOutLabel.alpha = 1;
            m_TimerInner.alpha = 0;
        } else {
            playerStates[m_bonkStance].alpha = 1;
        }
        if (!m_PlayerOnLeft) {
            playerStates[m_dazedStance].flip = UIBasicSprite.Flip.Horizontally;
        }
        yield return new WaitForSeconds(bonkDisplayTime);

        playerStates[m_bonkStance].alpha = 0;

        // Total length is gameOverAnimTime, e.g. 1.5 - 0.5 = 1.0 s more. Keep bonkDisplayTime no
        // larger than gameOverAnimTime.
        yield return new WaitForSeconds(gameOverAnimTime - bonkDisplayTime);

        playerStates[m_dazedStance].alpha = 0;
        playerStates[m_dazedStance].flip = UIBasicSprite.Flip.Nothing;

        timeOutLabel.alpha = 0;
        
        if (State != EState.GameOver) {
		    State = EState.GameOver;
        }
    }

    /** @brief Wood chip animation when cutting into the tree.
    * 
    * @param playerOnLeft Determines whether the player is on the left. Animation should come out the opposite direction.
    * @param cutting The tree segment that was copied and removed from the main segment
    * @param height The height of the copied segment
    */
    private IEnumerator PlayWoodAnim(bool playerOnLeft, GameObject cutting, float height) {
        cutting.SetActive(true);
        cutting.transform.parent = m_gamePlayRoot.transform;
        cutting.transform.localScale = new Vector3(1, 1, 1);

        // The piece flies away from the player to the screen edge. With 3 steps the x values are
        // about 10.7, 21.3 and 32, each AnimationTime / AnimationSteps = 0.1 s apart.
        for (int i = 0; i < AnimationSteps; i++) {
            if (playerOnLeft) {
                cutting.transform.localPosition = new Vector3((i + 1) * (ScreenWidth / 2 /AnimationSteps), height, 0);
            } else {
                cutting.transform.localPosition = new Vector3(-((i + 1) * (ScreenWidth / 2 / AnimationSteps)), height, 0);
            }
            yield return new WaitForSeconds(AnimationTime / AnimationSteps);
        }
        cutting.transform.localPosition = m_StorePos;
        Destroy(cutting);
    }

    /** @brief Updates the bottom timer
    *
    * If game is not over, the timer reduces in width constantly every **x** seconds
    * and grows when wood was chopped.
    */
    private void UpdateTimer() {
        if (!gameOver) {
            time += UnityEngine.Time.deltaTime;
            // The interval is 1 / unitsLostPerSec, so 0.25 s at 4, and a 26-unit bar lasts about
            // 6.5 s without chopping. Resetting time to 0 drops the remainder, so at most one unit
            // is lost per call. At 0 the interval is infinite and the bar never drains.
            if (time >= (1.0f / unitsLostPerSec)) {
                currentTimerWidth--;
                if (currentTimerWidth <= 0) {
                    currentTimerWidth = 0;
                }
                time = 0;
            }

            // The chop bonus is applied here rather than on the press, capped at maxUnits. Timer
            // units are the sprite's width.
            if (woodChopped) {
                currentTimerWidth += unitsGained;
                if (currentTimerWidth >= maxUnits) {
                    currentTimerWidth = maxUnits;
                }
                woodChopped = false;
            }
            m_TimerInner.width = currentTimerWidth;
        }
    }

    /** @brief Main update function for tree chopper manager.
    *
    * Checks for player input, locks logic while an animation is running,
    * updates the timer and checks if the player loses.
    *
    */
    protected override void GamePlayUpdate() {
        base.GamePlayUpdate();

        // yield after input to ensure smooth animation
        inputTime -= UnityEngine.Time.deltaTime;

        // The timer and game checks run only while unlocked, so the bar does not drain during a
        // chop animation or the input yield.
        if (!animRunning && inputTime <= 0) {
            // D-pad and stick are summed, so opposite directions cancel out to no input.
            float horizontalInput = m_input.GetAxis(NBInputManager.EAxis.dPadHorizontal) + m_input.GetAxis(NBInputManager.EAxis.leftStickHorizontal);
            // Until the first chop the timer is frozen and no loss is checked.
            if (!firstPress) {
                UpdateTimer();
                CheckGameConditions(0);
            }

            // Input must return to zero before another chop, so holding a direction chops only
            // once.
            if (wasPressed && horizontalInput == 0) {
                wasPressed = false;
            }

            // The side is set before CheckGameConditions(0), so stepping under a branch on the
            // bottom segment ends the game before the tree moves.
            if (horizontalInput > 0 && !gameOver && wasPressed == false) {
                DpadRightPressed();
                CheckGameConditions(0);
                StartCoroutine(UpdateTree());
                inputTime = InputYieldTime;
                wasPressed = true;
                firstPress = false;
            } else if (horizontalInput < 0 && !gameOver && wasPressed == false) {
                DpadLeftPressed();
                CheckGameConditions(0);
                StartCoroutine(UpdateTree());
                inputTime = InputYieldTime;
                wasPressed = true;
                firstPress = false;
            } else if (!gameOver) {
                ResetPlayerAnim();
            }
        }
    }

    protected override void Reset() {
        // Coroutines are stopped first so that a pending game-over or tree update cannot change
        // state after the reset.
        base.StopAllCoroutines();

        playerStates[m_dazedStance].alpha = 0;
        playerStates[m_dazedStance].flip = UIBasicSprite.Flip.Nothing;

        timeOutLabel.alpha = 0;

        if (State != EState.GameOver) {
            State = EState.GameOver;
        }

        base.Reset();

        if (m_backgroundManager != null) {
            m_backgroundManager.Reset();
        }

        m_playerRoot.transform.localPosition = m_playerLeftPos;
        m_PlayerOnLeft = true;
        gameOver = false;
        woodChopped = false;
        animRunning = false;
        wasPressed = false;
        firstPress = true;
        

        playerStates[m_idleStance].flip = UIBasicSprite.Flip.Nothing;
        playerStates[m_choppingStance].flip = UIBasicSprite.Flip.Nothing;
        playerStates[m_dazedStance].flip = UIBasicSprite.Flip.Nothing;
        playerStates[m_idleStance].alpha = 1;
        playerStates[m_dazedStance].alpha = 0;
        playerStates[m_choppingStance].alpha = 0;

        timeOutLabel.alpha = 0;
        m_TimerInner.alpha = 1;
        leftChance = LeftSpawnBoundary;
        rightChance = RightSpawnBoundary;
        m_TimerInner.width = currentTimerWidth = initialUnits;

        // reset branches
        m_fruitCounter = 0;
        for (int i = 0; i < numberOfSegments; i++) {
            tree[i].segment.transform.localPosition = new Vector3(UnityEngine.Random.Range(-TreeSegmentShift, TreeSegmentShift + 1), -((SegmentHeight * 1.5f) - (i * SegmentHeight)), 0);
            tree[i].branch.transform.localPosition = m_StorePos;
            // Only spawn branches in the second half of the screen
            if (i < (numberOfSegments / 2)) {
                tree[i].branchLeft = false;
                tree[i].branchRight = false;
            } else {
                UpdateBranch(ref tree[i]);
            }
        }
        // Head and tail return to the order that matches the positions just restored.
        head = 0;
        tail = numberOfSegments - 1;
        // Reseeding after the rebuild only affects later draws.
        UnityEngine.Random.seed = UnityEngine.Time.renderedFrameCount;
    }

    /** @brief Resets player animations
    *
    * Resets the player back to the position and direction its orignally meant to be depending on the location of the player.
    *
    */
    private void ResetPlayerAnim() {
        if (m_PlayerOnLeft) {
            // Reset to left
            playerStates[m_idleStance].flip = UIBasicSprite.Flip.Nothing;
            m_playerRoot.transform.localPosition = m_playerLeftPos;
        } else {
            // Reset to right
            playerStates[m_idleStance].flip = UIBasicSprite.Flip.Horizontally;
            // This clears the chopping flip. DpadLeftPressed relies on it: a new press needs an
            // unlocked frame with zero input, and during play that frame always reaches here.
            playerStates[m_choppingStance].flip = UIBasicSprite.Flip.Nothing;
            m_playerRoot.transform.localPosition = m_playerRightPos;
        }
        playerStates[m_idleStance].alpha = 1;
        playerStates[m_choppingStance].alpha = 0;
    }

    /** @brief When left button pressed, the tree chopping animation (left) is run while the player moves to the left.
    *
    */
    private void DpadLeftPressed() {
        PlayBeep(TamagotchiBeepType.LeftRight);
        playerStates[m_idleStance].alpha = 0;
        playerStates[m_choppingStance].alpha = 1;
        playerStates[m_idleStance].flip = UIBasicSprite.Flip.Nothing;
        // Chopping moves the player playerAnimOffset toward the tree; ResetPlayerAnim moves it
        // back.
        m_playerRoot.transform.localPosition = m_playerLeftPos + playerOffset;
        m_PlayerOnLeft = true;
        // The next UpdateTimer call consumes this flag and adds unitsGained.
        woodChopped = true;
    }

    /** @brief When right button pressed, the tree chopping animation (right) is run while the player moves to the right.
    *
    */
    private void DpadRightPressed() {
        PlayBeep(TamagotchiBeepType.LeftRight);
        playerStates[m_idleStance].alpha = 0;
        playerStates[m_choppingStance].alpha = 1;
        playerStates[m_idleStance].flip = UIBasicSprite.Flip.Horizontally;
        playerStates[m_choppingStance].flip = UIBasicSprite.Flip.Horizontally;
        m_playerRoot.transform.localPosition = m_playerRightPos - playerOffset;
        m_PlayerOnLeft = false;
        woodChopped = true;
    }
} // End of file
