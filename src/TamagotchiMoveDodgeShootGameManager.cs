/*
 * Runs a scrolling minigame in which the player moves, dodges falling items and can shoot them, on
 * a 64-pixel screen centred on the origin. Each gameplay frame first moves the player, in lane
 * steps, free steps or through physics forces. It then advances the background and dropping items
 * by whole pixels, and then moves pooled bullets. Bullets and explosions are kept in lists and
 * parked far away at spareItemStorePosition instead of being destroyed. Hit and collect callbacks
 * run the base handling first and then remove the item through the dropping item manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TamagotchiMoveDodgeShootGameManager : TamagotchiMinigameBase
{
  public enum EPlayerMoveRestriction
  {
    Horizontal,
    Verticle,
    AllDirection
  }

  public enum EPlayerMovementType
  {
    MoveByLane,
    FreeMove,
    Gravity
  }

  public enum EBulletMovementType
  {
    Up2Down,
    Down2Up,
    Right2Left,
    Left2Right,
    OneShot,
    BasedOnPlayerDirection
  }

  /// <summary>
  /// Pool entry for one bullet. It is a struct, so entries are copied out of m_bulletList, changed
  /// and written back, because assigning a field through the list indexer does not compile.
  /// </summary>
  public struct BulletInfo
  {
    public GameObject bullet;
    public bool IsWorking;
    public Vector3 direction;
    public Vector3 diff;
    public Collider collider;
  }

  /// <summary>
  /// Parking spot for idle bullets and explosions. ShowExplosion looks for explosions here to reuse
  /// them.
  /// </summary>
  private Vector3 spareItemStorePosition = new Vector3(-100000, -100000, -100000);
  private const int ScreenPixelHeight = 64;

  [SerializeField] private GameObject m_player;
  /// <summary>
  /// Panel movement not yet applied. UpdatePanel moves items only in whole pixels and carries the
  /// fraction over to later frames.
  /// </summary>
  private float m_panelDiff;

  #region PlayerMove

  [Header("Player Movement")]
  [SerializeField] private EPlayerMoveRestriction m_playerMoveRestriction = EPlayerMoveRestriction.Horizontal;
  [SerializeField] private bool m_facingDirection;
  /// <summary>
  /// Both arrays are indexed by m_playerDirection: 0 up, 1 down, 2 left, 3 right. Static roots show
  /// while the player is idle, anim roots while moving. Index 0 of the static array is shown at
  /// start and on Reset.
  /// </summary>
  [SerializeField] private GameObject[] m_UpDownLeftRightPlayerStaticRoot;
  [SerializeField] private GameObject[] m_UpDownLeftRightPlayerAnimRoot;
  [SerializeField] private int m_numOfLanes = 4;
  [SerializeField] private int m_screenWidthPixel = 64;
  [SerializeField] private EPlayerMovementType m_playerMovement = EPlayerMovementType.MoveByLane;
  [SerializeField] private bool m_moveOnlyWhenButtonDown;
  /// <summary>
  /// Countdown that gates repeated steps while a direction is held. A step happens only when it is
  /// at or below zero.
  /// </summary>
  private float m_inputTimer;
  private float m_laneWidth;
  [SerializeField] private float m_panelMovingSpeed = 4;
  [SerializeField] private float m_panelSpeedUpPerSeconds = 0.1f;
  [SerializeField] private float m_freeMovePixelsPerMove = 2;
  /// <summary>
  /// Scales panel speed into extra free-move step size. With zero, the step stays at
  /// m_freeMovePixelsPerMove.
  /// </summary>
  [SerializeField] private float freeMoveSpeedMultiplier;

  /// <summary>
  /// Delay before a held direction steps again: 0.25 s in lane mode, 0.1 s in free mode.
  /// </summary>
  private const float MoveInLaneInputYieldTime = 0.25f;
  private const float FreeMoveInputYieldTime = 0.1f;

  [SerializeField] private Vector3 m_gravityForce;
  [SerializeField] private Vector3 m_impulseForce;
  [SerializeField] private Vector3 m_constantForce;

  private float m_panelCurrentSpeed;
  private float m_playerCurrentSpeed;
  private Vector3 m_playerStartPos;
  private int m_playerDirection;

  #endregion

  #region PlayerShoot

  [Header("Player Shooting")]
  [SerializeField] private bool m_canShoot;
  [SerializeField] private EBulletMovementType m_bulletMovement;
  [SerializeField] private GameObject m_bulletPrefab;
  [SerializeField] private float m_bulletRestTime = 0.2f;
  [SerializeField] private bool m_shootOnlyWhenButtonDown = false;
  [SerializeField] private float m_bulletSpeed;
  [SerializeField] private GameObject m_explostionPrefab;
  [SerializeField] private float m_explotionDuration = 1.0f;

  /// <summary>
  /// Seconds since the last shot, compared with m_bulletRestTime to limit the firing rate.
  /// </summary>
  private float bulletTimer;

  #endregion

  private Rigidbody m_playerRigidbody;
  private TamagotchiDroppingItemManager m_droppingItemManager;
  private TamagotchiBackgroundManager m_backgroundManager;

  /// <summary>
  /// Entries are only added and never removed, so indices stay valid for DisableBullet callers and
  /// explosionTimer.
  /// </summary>
  private List<BulletInfo> m_bulletList = new List<BulletInfo>();
  private List<GameObject> m_explosionList = new List<GameObject>();

  protected override void Awake()
  {
    // Get Player's rigidbody.
    m_playerRigidbody = m_player.GetComponent<Rigidbody>();

    m_droppingItemManager = GetComponent<TamagotchiDroppingItemManager>();
    m_backgroundManager = GetComponent<TamagotchiBackgroundManager>();

    // Example: 64 pixels over 4 lanes gives 16-pixel steps.
    m_laneWidth = m_screenWidthPixel / (float)m_numOfLanes;

    m_playerStartPos = m_player.transform.localPosition;

    // Hide every facing sprite, then show the idle sprite facing up.
    if(m_facingDirection)
    {
      for(int i=0;i<m_UpDownLeftRightPlayerStaticRoot.Length;i++)
      {
        m_UpDownLeftRightPlayerStaticRoot[i].SetActive(false);
      }
      for(int i=0;i<m_UpDownLeftRightPlayerAnimRoot.Length;i++)
      {
        m_UpDownLeftRightPlayerAnimRoot[i].SetActive(false);
      }
      m_playerDirection = 0;
      m_UpDownLeftRightPlayerStaticRoot[m_playerDirection].SetActive(true);
    }

    // Initialize bullets.
    if(m_bulletPrefab != null)
    {
      m_bulletPrefab.SetActive(false);
    }

    if(m_explostionPrefab != null)
    {
      m_explostionPrefab.SetActive(false);
    }

    // Initialize panel speed.
    m_panelCurrentSpeed = m_panelMovingSpeed;

    // base.Awake runs after the rigidbody, managers and speeds are set up.
    base.Awake();
  }

  /// <summary>
  /// Order per frame: player, then scrolling, then bullets, then the base update.
  /// </summary>
  protected override void GamePlayUpdate()
  {
    // Update position of player.
    UpdatePlayerPosition();

    // Update panel.
    UpdatePanel();

    // Update bullet.
    if(m_canShoot)
    {
      UpdateBullet();
    }

    base.GamePlayUpdate();
  }

  private void UpdatePlayerPosition()
  {
    if(m_playerMovement != EPlayerMovementType.Gravity)
    {
      // Timer for input controlling.
      if(!m_moveOnlyWhenButtonDown)
      {
        m_inputTimer -= Time.deltaTime;
      }

      // D-pad and left stick are summed, so either one moves the player. Only the sign of the sum
      // is used.
      float horizontal = m_input.GetAxis(NBInputManager.EAxis.dPadHorizontal) + m_input.GetAxis(NBInputManager.EAxis.leftStickHorizontal);
      float vertical = m_input.GetAxis(NBInputManager.EAxis.dPadVertical) + m_input.GetAxis(NBInputManager.EAxis.leftStickVertical);

      if(m_inputTimer <= 0)
      {
        // Moving in vertical direction.
        if(m_playerMoveRestriction == EPlayerMoveRestriction.Verticle || m_playerMoveRestriction == EPlayerMoveRestriction.AllDirection)
        {
          if(vertical > 0)
          {
            DpadUpPressed();
            if (m_playerMovement == EPlayerMovementType.MoveByLane)
            {
              m_inputTimer = MoveInLaneInputYieldTime;
            }
            else
            {
              m_inputTimer = FreeMoveInputYieldTime;
            }
          }
          else if (vertical < 0)
          {
            DpadDownPressed();
            if (m_playerMovement == EPlayerMovementType.MoveByLane)
            {
              m_inputTimer = MoveInLaneInputYieldTime;
            }
            else
            {
              m_inputTimer = FreeMoveInputYieldTime;
            }
          }
        }

        // Moving in horizontal direction.
        if(m_playerMoveRestriction == EPlayerMoveRestriction.Horizontal || m_playerMoveRestriction == EPlayerMoveRestriction.AllDirection)
        {
          if(horizontal > 0)
          {
            DpadRightPressed();
            if (m_playerMovement == EPlayerMovementType.MoveByLane)
            {
              m_inputTimer = MoveInLaneInputYieldTime;
            }
            else
            {
              m_inputTimer = FreeMoveInputYieldTime;
            }
          }
          else if(horizontal < 0)
          {
            DpadLeftPressed();
            if (m_playerMovement == EPlayerMovementType.MoveByLane)
            {
              m_inputTimer = MoveInLaneInputYieldTime;
            }
            else
            {
              m_inputTimer = FreeMoveInputYieldTime;
            }
          }
        }
      }

      if(m_facingDirection)
      {
        // The right stick sets facing. The larger axis wins, a tie goes to vertical, and a centred
        // stick keeps the last direction.
        if(Mathf.Abs(m_input.GetAxis(NBInputManager.EAxis.rightStickVertical)) >= Mathf.Abs(m_input.GetAxis(NBInputManager.EAxis.rightStickHorizontal)))
        {
          if(m_input.GetAxis(NBInputManager.EAxis.rightStickVertical) > 0)
          {
            m_playerDirection = 0;
          }
          else if(m_input.GetAxis(NBInputManager.EAxis.rightStickVertical) < 0)
          {
            m_playerDirection = 1;
          }
        }
        else if((m_input.GetAxis(NBInputManager.EAxis.rightStickHorizontal) > 0))
        {
          m_playerDirection = 3;
        }
        else if((m_input.GetAxis(NBInputManager.EAxis.rightStickHorizontal) < 0))
        {
          m_playerDirection = 2;
        }
      }

      // All movement axes are released: clear the timer so the next press steps at once, and show
      // the idle sprite for the current facing.
      if(m_input.GetAxis(NBInputManager.EAxis.dPadHorizontal) == 0 &&
         m_input.GetAxis(NBInputManager.EAxis.dPadVertical) == 0 &&
         m_input.GetAxis(NBInputManager.EAxis.leftStickHorizontal) == 0 &&
         m_input.GetAxis(NBInputManager.EAxis.leftStickVertical) == 0)
      {
        m_inputTimer = 0;

        if(m_facingDirection)
        {
          for(int i=0;i<m_UpDownLeftRightPlayerStaticRoot.Length;i++)
          {
            if(m_playerDirection == i)
            {
              if(!m_UpDownLeftRightPlayerStaticRoot[m_playerDirection].activeSelf)
              {
                m_UpDownLeftRightPlayerStaticRoot[m_playerDirection].SetActive(true);
              }
            }
            else
            {
              m_UpDownLeftRightPlayerStaticRoot[i].SetActive(false);
            }
          }
          for(int i=0;i<m_UpDownLeftRightPlayerAnimRoot.Length;i++)
          {
            m_UpDownLeftRightPlayerAnimRoot[i].SetActive(false);
          }
        }
      }
      else
      {
        // Still moving: show the animated sprite for the facing and hide every static one.
        if(m_facingDirection)
        {
          for (int i = 0; i < m_UpDownLeftRightPlayerAnimRoot.Length; i++)
          {
            if (m_playerDirection == i)
            {
              if (!m_UpDownLeftRightPlayerAnimRoot[m_playerDirection].activeSelf)
              {
                m_UpDownLeftRightPlayerAnimRoot[m_playerDirection].SetActive(true);
              }
            }
            else
            {
              m_UpDownLeftRightPlayerAnimRoot[i].SetActive(false);
            }
          }
          for (int i = 0; i < m_UpDownLeftRightPlayerStaticRoot.Length; i++)
          {
            m_UpDownLeftRightPlayerStaticRoot[i].SetActive(false);
          }
        }
      }
    }
    else
    {
      // AddForce in its default mode acts over the next physics step, so the force is scaled by
      // frame time over fixed step. A 0.04 s frame with a 0.02 s step pushes twice as hard, which
      // keeps the push per second steady.
      m_playerRigidbody.AddForce(m_gravityForce * Time.deltaTime / Time.fixedDeltaTime);

      // A press gives one impulse. Holding the button then adds the constant force every frame.
      if(m_input.GetButtonDown(NBInputManager.EButton.FaceButtonDown))
      {
        PlayBeep(TamagotchiBeepType.Other);
        m_playerRigidbody.AddForce(m_impulseForce, ForceMode.Impulse);
      }

      if(m_input.GetButton(NBInputManager.EButton.FaceButtonDown))
      {
        m_playerRigidbody.AddForce(m_constantForce * Time.deltaTime / Time.fixedDeltaTime);
      }
    }
  }

  private void UpdatePanel()
  {
    // Update speed of panel.
    m_panelCurrentSpeed += m_panelSpeedUpPerSeconds * Time.deltaTime;
    // The free-move step grows with panel speed. Example: 2 + 0.5 × 4 = 4 pixels.
    m_playerCurrentSpeed = m_freeMovePixelsPerMove + freeMoveSpeedMultiplier * m_panelCurrentSpeed;
    
    // Moving panel.
    m_panelDiff += m_panelCurrentSpeed * Time.deltaTime;
    if(m_panelDiff >= 1)
    {
      int movement = Mathf.FloorToInt(m_panelDiff);

      if(m_droppingItemManager != null)
      {
        m_droppingItemManager.UpdateDroppingItem(movement);
      }
      if(m_backgroundManager != null)
      {
        m_backgroundManager.UpdateBackground(movement);
      }

      m_panelDiff -= movement;
    }
  }

  void UpdateBullet()
  {
    // Counts up even with no shot pending, so the first press after a pause fires at once.
    bulletTimer += Time.deltaTime;

    for(int i=0;i<m_bulletList.Count;i++)
    {
      if(m_bulletList[i].IsWorking)
      {
        if(m_bulletMovement != EBulletMovementType.OneShot)
        {
          // Copy out, change and write back, because BulletInfo is a struct.
          BulletInfo info = m_bulletList[i];
          info.diff += m_bulletList[i].direction * (m_bulletSpeed * Time.deltaTime);

          // Bullets also move in whole pixels. At speed 30 with 0.02 s frames, diff reaches 1.2 on
          // the second frame, the bullet moves 1 and 0.2 carries over.
          if (info.diff.sqrMagnitude >= 1)
          {
            Vector3 movementInt = new Vector3(Mathf.FloorToInt(info.diff.x), Mathf.FloorToInt(info.diff.y), 0);
            m_bulletList[i].bullet.transform.localPosition += movementInt;
            info.diff -= movementInt;

            // 32 is half the 64-pixel screen, so a bullet past either edge returns to the pool.
            if (Mathf.Abs(m_bulletList[i].bullet.transform.localPosition.x) >= 32  || Mathf.Abs(m_bulletList[i].bullet.transform.localPosition.y) >= 32)
            {
              info = DisableBullet(info);
            }
          }

          m_bulletList[i] = info;
        }
        else if(m_bulletMovement == EBulletMovementType.OneShot)
        {
          // A OneShot bullet lives from FireBullet until the next UpdateBullet, giving its
          // collider one frame to hit. The rest time is also set to zero, so from then on only the
          // button checks limit firing.
          m_bulletRestTime = 0;
          m_bulletList[i] = DisableBullet(m_bulletList[i]);
        }
      }
    }

    // Press mode fires at most once per press. Hold mode fires every m_bulletRestTime seconds
    // while the button is held, and with facing enabled any right-stick tilt also fires.
    if(m_shootOnlyWhenButtonDown)
    {
      if (m_input.GetButtonDown(NBInputManager.EButton.FaceButtonDown))
      {
        if (bulletTimer >= m_bulletRestTime)
        {
          FireBullet();
        }
      }
    }
    else
    {
      if (m_input.GetButton(NBInputManager.EButton.FaceButtonDown))
      {
        if (bulletTimer >= m_bulletRestTime)
        {
          FireBullet();
        }
      }

      if(m_facingDirection)
      {
        if(m_input.GetAxis(NBInputManager.EAxis.rightStickVertical) != 0 || 
        m_input.GetAxis(NBInputManager.EAxis.rightStickHorizontal) != 0)
        {
          if(bulletTimer >= m_bulletRestTime)
          {
            FireBullet();
          }
        }
      }
    }
  }

  /// <summary>
  /// Reuses the first explosion parked at the spare spot, judged by its x offset, or creates one
  /// under the gameplay root. It then places the explosion at pos and starts a timer to park it
  /// again.
  /// </summary>
  void ShowExplosion(Vector3 pos)
  {
    int index = -1;

    for (int i=0; i<m_explosionList.Count; i++)
    {
      if((m_explosionList[i].transform.position - spareItemStorePosition).x <= 0.1f)
      {
        index = i;
        break;
      }
    }
    
    if(index == -1)
    {
      GameObject explosionInstance = Instantiate<GameObject>(m_explostionPrefab);
      explosionInstance.transform.parent = m_gamePlayRoot.transform;
      explosionInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      explosionInstance.SetActive(true);

      m_explosionList.Add(explosionInstance);

      index = m_explosionList.Count - 1;
    }

    m_explosionList[index].transform.position = pos;

    StartCoroutine(explosionTimer(index));
  }

  /// <summary>
  /// After m_explotionDuration, moves the explosion back to the parking spot so ShowExplosion can
  /// reuse it.
  /// </summary>
  IEnumerator explosionTimer(int index)
  {
    yield return new WaitForSeconds(m_explotionDuration);
    
    m_explosionList[index].transform.position = spareItemStorePosition;
  }

  /// <summary>
  /// Takes the first idle pooled bullet or instantiates a new one. It sets the bullet's direction
  /// from m_bulletMovement, places it on the player and restarts the rate-limit timer.
  /// </summary>
  void FireBullet()
  {
    PlayBeep(TamagotchiBeepType.Other);
    int index = -1;
    
    for(int i=0; i<m_bulletList.Count; i++)
    {
      if(!m_bulletList[i].IsWorking)
      {
        index = i;
        break;
      }
    }

    if(index<0)
    {
      GameObject bulletInstance = Instantiate<GameObject>(m_bulletPrefab);
      bulletInstance.transform.parent = m_gamePlayRoot.transform;
      bulletInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      bulletInstance.SetActive(true);

      BulletInfo info = new BulletInfo();
      info.bullet = bulletInstance;
      info.collider = bulletInstance.GetComponent<Collider>();

      m_bulletList.Add(info);

      index = m_bulletList.Count - 1;
    }

    BulletInfo mInfo = m_bulletList[index];

    // Move bullet forward.
    mInfo.IsWorking = true;
    if (mInfo.collider != null)
    {
      mInfo.collider.enabled = true;
    }

    // Clear leftover sub-pixel motion from the bullet's previous use.
    mInfo.diff = Vector3.zero;
    switch(m_bulletMovement)
    {
      case EBulletMovementType.Up2Down:
        mInfo.direction = Vector3.down;
        break;
      case EBulletMovementType.Down2Up:
        mInfo.direction = Vector3.up;
        break;
      case EBulletMovementType.Right2Left:
        mInfo.direction = Vector3.left;
        break;
      case EBulletMovementType.Left2Right:
        mInfo.direction = Vector3.right;
        break;
      case EBulletMovementType.OneShot:
        mInfo.direction = Vector3.zero;
        break;
      // Uses the same 0 up, 1 down, 2 left, 3 right indices as the facing sprite arrays.
      case EBulletMovementType.BasedOnPlayerDirection:
        switch(m_playerDirection)
        {
          case 0:
            mInfo.direction = Vector3.up;
            break;
          case 1:
            mInfo.direction = Vector3.down;
            break;
          case 2:
            mInfo.direction = Vector3.left;
            break;
          case 3:
            mInfo.direction = Vector3.right;
            break;
        }
        break;
    }
    m_bulletList[index] = mInfo;
    
    // World position is used, so the bullet starts on the player whatever their parents are.
    m_bulletList[index].bullet.transform.position = m_player.transform.position;
    
    bulletTimer = 0;
  }

  /// <summary>
  /// Parks every pooled bullet without removing it and resets both managers. It also restores
  /// speeds, the player's position, velocity and facing, then calls base.Reset.
  /// </summary>
  protected override void Reset()
  {
    bulletTimer = 0;
    m_inputTimer = 0;

    for(int i=0;i<m_bulletList.Count;i++)
    {
      m_bulletList[i] = DisableBullet(m_bulletList[i]);
    }
    if(m_droppingItemManager != null)
    {
      m_droppingItemManager.Reset();
    }
    if(m_backgroundManager != null)
    {
      m_backgroundManager.Reset();
    }

    m_panelCurrentSpeed = m_panelMovingSpeed;
    // The free-move step goes back to its base value until the next UpdatePanel recomputes it.
    m_playerCurrentSpeed = m_freeMovePixelsPerMove;

    m_player.transform.localPosition = m_playerStartPos;
    if(m_playerRigidbody != null)
    {
      m_playerRigidbody.velocity = Vector3.zero;
    }

    if(m_facingDirection)
    {
      for(int i=0;i<m_UpDownLeftRightPlayerStaticRoot.Length;i++)
      {
        m_UpDownLeftRightPlayerStaticRoot[i].SetActive(false);
      }
      for(int i=0;i<m_UpDownLeftRightPlayerAnimRoot.Length;i++)
      {
        m_UpDownLeftRightPlayerAnimRoot[i].SetActive(false);
      }
      m_playerDirection = 0;
      m_UpDownLeftRightPlayerStaticRoot[m_playerDirection].SetActive(true);
    }
    
    base.Reset();
  }

  /// <summary>
  /// Returns a changed copy. Callers must store it back in m_bulletList for IsWorking to take
  /// effect.
  /// </summary>
  BulletInfo DisableBullet(BulletInfo info)
  {
    info.IsWorking = false;
    if(info.collider != null)
    {
      info.collider.enabled = false;
    }
    info.bullet.transform.position = spareItemStorePosition;

    return info;
  }

  /// <summary>
  /// Runs base scoring first, then shows an explosion at the enemy, returns the matching bullet to
  /// the pool and removes the enemy.
  /// </summary>
  public override void EnemyHitByBullet(GameObject bullet, GameObject enemy, float score)
  {
    base.EnemyHitByBullet(bullet, enemy, score);

    if(m_explostionPrefab != null)
    {
      ShowExplosion(enemy.transform.position);
    }

    for(int i=0;i<m_bulletList.Count;i++)
    {
      // Each bullet object is added to the list once, so stopping at the first match is enough.
      if(m_bulletList[i].bullet == bullet)
      {
        m_bulletList[i] = DisableBullet(m_bulletList[i]);
        break;
      }
    }

    if(m_droppingItemManager != null)
    {
      m_droppingItemManager.DestroyItem(enemy);
    }
  }

  public override void EnemyHitPlayer(GameObject enemy)
  {
    base.EnemyHitPlayer(enemy);

    if(m_droppingItemManager != null)
    {
      m_droppingItemManager.DestroyItem(enemy);
    }
  }

  public override void ItemCollected(GameObject item, float score)
  {
    base.ItemCollected(item, score);

    if (m_droppingItemManager != null)
    {
      m_droppingItemManager.DestroyItem(item);
    }
  }

  /// <summary>
  /// In lane mode, steps one lane only if the player stays within half the screen width: from x =
  /// -16 with 16-pixel lanes it reaches -32 but no further. In free mode it steps
  /// m_playerCurrentSpeed within ±32.
  /// </summary>
  public void DpadLeftPressed()
  {
    PlayBeep(TamagotchiBeepType.LeftRight);
    if (m_playerMovement == EPlayerMovementType.MoveByLane)
    {
      if (m_player.transform.localPosition.x - m_laneWidth >= -m_screenWidthPixel / 2f)
      {
        m_player.transform.localPosition += new Vector3(-m_laneWidth, 0, 0);
      }
    }
    else
    {
      if (m_player.transform.localPosition.x - m_playerCurrentSpeed >= -ScreenPixelHeight / 2)
      {
        m_player.transform.localPosition += new Vector3(-m_playerCurrentSpeed, 0, 0);
      }
    }

    if(m_facingDirection)
    {
      m_playerDirection = 2;
    }
  }

  /// <summary>
  /// Mirrors DpadLeftPressed towards +x and faces right (3).
  /// </summary>
  public void DpadRightPressed()
  {
    PlayBeep(TamagotchiBeepType.LeftRight);
    if (m_playerMovement == EPlayerMovementType.MoveByLane)
    {
      if(m_player.transform.localPosition.x + m_laneWidth <= m_screenWidthPixel/2f)
      {
        m_player.transform.localPosition += new Vector3(m_laneWidth, 0, 0);
      }
    }
    else
    {
      if (m_player.transform.localPosition.x + m_playerCurrentSpeed <= ScreenPixelHeight / 2)
      {
        m_player.transform.localPosition += new Vector3(m_playerCurrentSpeed, 0, 0);
      }
    }

    if(m_facingDirection)
    {
      m_playerDirection = 3;
    }
  }

  /// <summary>
  /// Vertical steps reuse the lane width and the screen width as limits, so lane mode moves on a
  /// square grid.
  /// </summary>
  public void DpadDownPressed()
  {
    PlayBeep(TamagotchiBeepType.UpDown);
    if (m_playerMovement == EPlayerMovementType.MoveByLane)
    {
      if(m_player.transform.localPosition.y - m_laneWidth >= -m_screenWidthPixel/2f)
      {
        m_player.transform.localPosition += new Vector3(0, -m_laneWidth, 0);
      }
    }
    else
    {
      if (m_player.transform.localPosition.y - m_playerCurrentSpeed >= -ScreenPixelHeight / 2)
      {
        m_player.transform.localPosition += new Vector3(0, -m_playerCurrentSpeed, 0);
      }
    }

    if(m_facingDirection)
    {
      m_playerDirection = 1;
    }
  }

  /// <summary>
  /// Mirrors DpadDownPressed upward and faces up (0).
  /// </summary>
  public void DpadUpPressed()
  {
    PlayBeep(TamagotchiBeepType.UpDown);
    if (m_playerMovement == EPlayerMovementType.MoveByLane)
    {
      if(m_player.transform.localPosition.y + m_laneWidth <= m_screenWidthPixel/2f)
      {
        m_player.transform.localPosition += new Vector3(0, m_laneWidth, 0);
      }
    }
    else
    {
      if (m_player.transform.localPosition.y + m_playerCurrentSpeed <= ScreenPixelHeight / 2)
      {
        m_player.transform.localPosition += new Vector3(0, m_playerCurrentSpeed, 0);
      }
    }

    if(m_facingDirection)
    {
      m_playerDirection = 0;
    }
  }
}
