/*
 * Moves bullets registered through FireBullet and checks them for hits by hand instead of relying
 * on physics callbacks. FireBullet is a static entry point that reaches the single scene instance.
 * It records each bullet's motion settings in a ubhBulletInfo and adds it to a master list, plus
 * either a credit-game list or a main-game list depending on game state. FixedUpdate moves
 * everything in the master list and drops bullets that went inactive or outlived their
 * auto-release time. Update then runs hit and off-screen checks on the two sub-lists, removing
 * entries from the master list as it goes. Static helpers supply circle, box and polygon overlap
 * tests, and two coroutines pre-create pooled bullet instances.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// The static methods reach the scene object through m_instance, so Awake must have run on one
/// instance before FireBullet or either initializer is called.
/// </summary>
public class NB_UbhBulletController : MonoBehaviour
{
    /// <summary>
    /// Serialized pool warm-up entry: one prefab and how many instances of it to create ahead of
    /// time.
    /// </summary>
    [Serializable]
    public struct bulletPoolInfo
    {
        public GameObject bulletPrefab;
        public int initialSize;
    }

    /// <summary>
    /// Per-bullet motion state, created by FireBullet and advanced each physics step by
    /// FixedUpdate. Angles are in degrees, speeds in units per second.
    /// </summary>
    public class ubhBulletInfo
    {
        public UbhBullet bullet;                // 弾
        public float speed;             // 速度
        public float angle;             // 発射角度
        public float accelSpeed;        // 加速度
        public float accelTurn;         // 角加速度
        public bool homing;         // ホーミングするかどうか
        public Transform homingTarget;      // ホーミングターゲット
        public float homingAngleSpeed;      // ホーミング角速度
        public bool wave;           // 弾道ブレさせるかどうか
        public float waveSpeed;         // 弾道ブレ周期
        public float waveRangeSize;     // 弾道ブレ範囲
        public bool pauseAndResume;     // 一時停止と再開をするかどうか
        public float pauseTime;     // 停止をする時刻。負の場合は止めない
        public float resumeTime;        // 再開時刻。負の場合は再開しない
        public UbhUtil.AXIS axisMove;        // 移動軸タイプ
        public NBUbhBullet nbBullet; //attached Neon bullet script for enemy id
        /// <summary>
        /// Seconds after firing at which FixedUpdate returns the bullet to the pool; zero or less
        /// turns auto-release off.
        /// </summary>
        public float autoReleaseTime;
        /// <summary>
        /// Seconds since firing, advanced by FixedUpdate, including while the bullet sits inside a
        /// pause window.
        /// </summary>
        public float selfTimeCount;
        /// <summary>
        /// Counts only the steps taken in the wave branch, and drives the sine phase there.
        /// </summary>
        public float selfFramCount;
    }

    /// <summary>
    /// Set by the first Awake; later duplicates destroy themselves.
    /// </summary>
    static NB_UbhBulletController m_instance;

    /// <summary>
    /// Warmed up by InitializeGamePlayBullets.
    /// </summary>
    [SerializeField]
    [TooltipAttribute("These init on Loading Screen")]
    private bulletPoolInfo[] m_gamePlayBulletPool = null;
    /// <summary>
    /// Warmed up by initCreditGameBulletCoroutine.
    /// </summary>
    [SerializeField]
    [TooltipAttribute("These init on the first time Credit Game opens")]
    private bulletPoolInfo[] m_creditGameBulletPool = null;

    /// <summary>
    /// Every fired bullet that is still active; FixedUpdate moves only what is in here.
    /// </summary>
    private List<ubhBulletInfo> m_bulletList = new List<ubhBulletInfo>();
    /// <summary>
    /// Bullets fired with no attached enemy while the state is Pause. Each entry also sits in
    /// m_bulletList, so removals here are mirrored there.
    /// </summary>
    private List<ubhBulletInfo> m_creditGameEnemyBulletList = new List<ubhBulletInfo>();
    /// <summary>
    /// Bullets fired during GamePlay that UpdateMainGameBullets tests for hits. An entry lands in
    /// at most one of these two sub-lists.
    /// </summary>
    private List<ubhBulletInfo> m_mainGameEnemyBulletList = new List<ubhBulletInfo>();
    /// <summary>
    /// Found lazily the first time a credit-game bullet is checked.
    /// </summary>
    private UbhPlayer m_creditGamePlayer;
    /// <summary>
    /// After the first GamePlay FixedUpdate this holds the parent of the tagged boundary object,
    /// and its position is the centre used by IsOutsideScreenLockBoundary.
    /// </summary>
    private GameObject m_screenLockBoundary;
    /// <summary>
    /// Half width and half height of the tagged boundary's BoxCollider2D, taken before that object
    /// is deactivated.
    /// </summary>
    private Vector2 m_boundaryExtent;

    /// <summary>
    /// Keeps a single controller: the first instance claims m_instance and any later one is
    /// removed.
    /// </summary>
    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            // Destroys the whole duplicate GameObject, not just this component.
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    /// <summary>
    /// Runs at the physics rate, where Time.deltaTime reports the fixed step. Within one iteration
    /// the order is: list cleanup, state skips, the pause window, steering, then speed and
    /// position.
    /// </summary>
    void FixedUpdate()
    {
        // One-time setup once gameplay starts. At least one object tagged ScreenLockBoundary must
        // exist by then, because element 0 of the search result is read.
        if (m_screenLockBoundary == null && MainGameController.State == MainGameController.EState.GamePlay)
        {
            // Half extents are read from this object's own collider size, not from its world
            // scale.
            m_screenLockBoundary = GameObject.FindGameObjectsWithTag("ScreenLockBoundary")[0];
            m_boundaryExtent.x = m_screenLockBoundary.GetComponent<BoxCollider2D>().size.x * 0.5f;
            m_boundaryExtent.y = m_screenLockBoundary.GetComponent<BoxCollider2D>().size.y * 0.5f;

            // The tagged object is switched off and its parent kept instead. Because the field is
            // now non-null, this block does not run again while that parent lives.
            var tempPar = m_screenLockBoundary.transform.parent.gameObject;
            m_screenLockBoundary.SetActive(false);
            m_screenLockBoundary = tempPar;
        }

        // One step length shared by every bullet this step, so all bullets advance by the same
        // time.
        var deltaTime = Time.deltaTime;
        // Entries are removed while iterating, so each removal decrements i to revisit the slot
        // the next entry shifted into.
        for (var i = 0; i < m_bulletList.Count; ++i)
        {
            var info = m_bulletList[i];
            
            // A bullet disabled elsewhere is only forgotten here, with no release call, and is
            // taken out of whichever sub-list holds it.
            if (!info.bullet.isActiveAndEnabled)    // 弾が非アクティブになったらリストから消しておく
            {
                m_creditGameEnemyBulletList.Remove(info);
                m_mainGameEnemyBulletList.Remove(info);
                m_bulletList.RemoveAt(i);
                i--;
                continue;
            }

            else if (info.autoReleaseTime > 0 && info.selfTimeCount >= info.autoReleaseTime)
            {
                // Reached when autoReleaseTime is positive and the bullet's own clock has reached
                // it. For example, with 3 set, the bullet is released on the first step where
                // selfTimeCount is 3 or more.
                m_creditGameEnemyBulletList.Remove(info);
                m_mainGameEnemyBulletList.Remove(info);
                UbhObjectPool.Instance.ReleaseGameObject(info.bullet.gameObject);
                m_bulletList.RemoveAt(i);
                i--;
                continue;
            }

            // Outside GamePlay, bullets tied to an enemy are frozen: no movement and no clock
            // advance. Bullets with no enemy, such as credit-game ones, keep running.
            if (MainGameController.State != MainGameController.EState.GamePlay && info.nbBullet != null && info.nbBullet.attachedEnemy != null)
                continue;

            // Pause window [pauseTime, resumeTime). With pause 1 and resume 2, the bullet holds
            // still from 1 s to just before 2 s, while its clock keeps running so it can reach the
            // resume time. A negative pauseTime, or a resumeTime not after it, means no pause.
            if (info.pauseAndResume // 一時停止と再開をする弾
                && info.pauseTime >= 0f // 停止する時刻が負の場合はずっと止まらない
                && info.resumeTime > info.pauseTime // 再開する時刻が停止する時刻よりも過去の時刻の場合は再開しない
                && info.pauseTime <= info.selfTimeCount // 弾自身の時間：停止時刻
                && info.selfTimeCount < info.resumeTime // 弾自身の時間：再開時刻
                )
            {
                // The clock must still advance here, otherwise the bullet would stay inside the
                // window for good.
                info.selfTimeCount += deltaTime;
                continue;
            }

            // 移動の処理
            {
                // ホーミング処理
                if (info.homing)
                {
                    // ホーミングターゲットがいて、ホーミング角速度が０より大きい場合は誘導処理をする
                    if (info.homingTarget != null && 0f < info.homingAngleSpeed)
                    {
						// Homing only steers when a target exists and the turn rate is positive.
						// This retargeting dereferences nbBullet.attachedEnemy, so homing bullets
						// need an attached enemy. A bullet aimed at the player whose owner targets
						// Enemies is redirected to the nearest target WeaponManager reports.
						if (info.homingTarget == PlayerShip.GetTransform() //info.homing target is player
							&& info.nbBullet.attachedEnemy.target == WeaponTarget.Enemies) //enemy bullet homes on player
						{
							// The search starts from the bullet's current position, so the chosen
							// target can change from step to step as the bullet moves.
							info.homingTarget = WeaponManager.getNearestTarget (info.bullet.transform.position, info.nbBullet.attachedEnemy.target, info.nbBullet.attachedEnemy);
						}
						else if (info.homingTarget != PlayerShip.GetTransform() //info.homing target is not player
							&& info.nbBullet.attachedEnemy.target == WeaponTarget.Player) //player bullet homes on NPCs
						{
							// Bullets whose owner targets the player are forced back onto the
							// player ship if they were aimed elsewhere.
							info.homingTarget = PlayerShip.GetTransform();
						}

                        // ターゲットへの方向ベクトルを取得
                        var angle = UbhUtil.GetAngleFromTwoPosition(info.bullet.transform, info.homingTarget, info.axisMove);

                        // Reads the current heading in the same sign convention used for writing
                        // it: on the X_AND_Z axis the Y rotation is stored negated, so it is
                        // negated back.
                        float fromEuler = 0f;
                        if (info.axisMove == UbhUtil.AXIS.X_AND_Z)
                        {
                            fromEuler = -info.bullet.transform.eulerAngles.y;
                        }
                        else
                        {
                            fromEuler = info.bullet.transform.eulerAngles.z;
                        }

                        // Turns at most homingAngleSpeed degrees per second along the shorter way
                        // round. At 180 deg/s and a 0.02 s step, that is 3.6 degrees per step.
                        // Homing takes priority, so homing bullets skip both the wave and the
                        // plain turn below.
                        var toAngle = Mathf.MoveTowardsAngle(fromEuler, angle, deltaTime * info.homingAngleSpeed);
                        if (info.axisMove == UbhUtil.AXIS.X_AND_Z)
                        {
                            info.bullet.transform.SetEulerAnglesY(-toAngle);
                        }
                        else
                        {
                            info.bullet.transform.SetEulerAnglesZ(toAngle);
                        }
                    }
                }

                // 弾道ブレ
                else if(info.wave)
                {
                    // 角度を更新
                    info.angle += info.accelTurn * deltaTime;

                    // 弾道ブレを足し算した角度で動かす
                    if (0f < info.waveSpeed && 0f < info.waveRangeSize)
                    {
                        // The base angle drifts by accelTurn, and a sine swing of half the range
                        // is added on each side. A range of 30 gives ±15 degrees. The phase grows
                        // per step rather than per second, so the period depends on the physics
                        // rate. With a zero speed or range the rotation is left untouched, though
                        // the base angle and the counter still change.
                        var angle = info.angle + info.waveRangeSize / 2f * Mathf.Sin(info.selfFramCount * info.waveSpeed / 100f);
                        if (info.axisMove == UbhUtil.AXIS.X_AND_Z)
                        {
                            info.bullet.transform.SetEulerAnglesY(-angle);
                        }
                        else
                        {
                            info.bullet.transform.SetEulerAnglesZ(angle);
                        }
                    }
                    // Advanced even when the wave offset was not applied, so the phase keeps
                    // moving.
                    ++info.selfFramCount;
                }

                // ホーミング処理とブレ処理以外の処理
                else
                {
                    // Plain bullets turn by accelTurn degrees per second, added to their current
                    // rotation. With zero, the heading set at firing is kept.
                    if (info.accelTurn != 0f)
                    {
                        var eulerAngles = info.accelTurn * deltaTime;
                        if (info.axisMove == UbhUtil.AXIS.X_AND_Z)
                        {
                            info.bullet.transform.AddEulerAnglesY(-eulerAngles);
                        }
                        else
                        {
                            info.bullet.transform.AddEulerAnglesZ(eulerAngles);
                        }
                    }
                }
            }

            // Speed is updated before the move, so this step already uses the new speed. Speed 5,
            // accel 10 and step 0.02 give speed 5.2 and a move of 0.104.
            info.speed += info.accelSpeed * deltaTime;
            if (info.axisMove == UbhUtil.AXIS.X_AND_Z)
            {
                // On X_AND_Z the bullet travels along its local forward, otherwise along its local
                // up, so the rotations set above decide the direction.
                info.bullet.transform.position += info.bullet.transform.forward.normalized * info.speed * deltaTime;
            }
            else
            {
                info.bullet.transform.position += info.bullet.transform.up.normalized * info.speed * deltaTime;
            }

            // Counted only for bullets that moved this step; frozen bullets do not count toward
            // pause or auto-release times.
            info.selfTimeCount += deltaTime;
        }
    }

    /// <summary>
    /// Hit checks run once per rendered frame on positions set by the latest FixedUpdate.
    /// </summary>
    void Update()
    {
        UpdateCreditGameBullets();
        UpdateMainGameBullets();
    }

    /// <summary>
    /// Credit-game pass: each bullet is compared with the UbhPlayer's box and with the main
    /// camera's view edges.
    /// </summary>
    void UpdateCreditGameBullets()
    {
        // Returns before touching the camera or searching for the player when there is nothing to
        // check.
        if (m_creditGameEnemyBulletList.Count == 0) return;

        // As soon as a main game controller exists in any state other than Pause, every
        // credit-game bullet goes back to the pool. These entries are not taken out of
        // m_bulletList here.
        if (MainGameController.Exists && MainGameController.State != MainGameController.EState.Pause)
        {
            //ubh bullet still fires on main game for NGUI main menu effect
            for (int i = 0; i < m_creditGameEnemyBulletList.Count; ++i)
            {
                UbhObjectPool.Instance.ReleaseGameObject(m_creditGameEnemyBulletList[i].bullet.gameObject);
            }

            m_creditGameEnemyBulletList.Clear();
            return;
        }

        // Corner 0 is used as bottom-left, 1 for the top edge and 2 for the right edge. Each edge
        // is widened by 0.5 world units before a bullet counts as off screen.
        Vector3[] corners = NGUITools.GetWorldCorners(Camera.main);
        for (int i = 0; i < m_creditGameEnemyBulletList.Count; ++i)
        {
            // Requires a UbhPlayer in the scene, since the hit test below reads it with no null
            // check.
            if (m_creditGamePlayer == null)     // プレイヤーが見つかってない場合はさがし
            {
                m_creditGamePlayer = FindObjectOfType<UbhPlayer>();
            }

            // プレイヤーに当たったら終了
            if (Mathf.Abs(m_creditGameEnemyBulletList[i].bullet.transform.position.x - m_creditGamePlayer.transform.position.x) < m_creditGamePlayer.playerCollider.size.x / 2f)
            {
                // Centre-in-box test against the player collider's size, centred on the player
                // transform. Both axes must be within half the size, so a player of size 1×1 is
                // hit when the bullet is within 0.5 on x and on y.
                if (Mathf.Abs(m_creditGameEnemyBulletList[i].bullet.transform.position.y - m_creditGamePlayer.transform.position.y) < m_creditGamePlayer.playerCollider.size.y / 2f)
                {
                    m_creditGamePlayer.GetHit();
                    UbhObjectPool.Instance.ReleaseGameObject(m_creditGameEnemyBulletList[i].bullet.gameObject);
                    m_bulletList.Remove(m_creditGameEnemyBulletList[i]);
                    m_creditGameEnemyBulletList.RemoveAt(i);
                    i--;
                    return;
                }
            }
            
            // 左端より小さい場合削除
            if (m_creditGameEnemyBulletList[i].bullet.transform.position.x < corners[0].x - 0.5f)
            {
                // Each removal goes to the pool and out of both lists, followed by i-- so the next
                // entry is not skipped.
                UbhObjectPool.Instance.ReleaseGameObject(m_creditGameEnemyBulletList[i].bullet.gameObject);
                m_bulletList.Remove(m_creditGameEnemyBulletList[i]);
                m_creditGameEnemyBulletList.RemoveAt(i);
                i--;
                continue;
            }

            // 右端より大きい場合削除
            if (m_creditGameEnemyBulletList[i].bullet.transform.position.x > corners[2].x + 0.5f)
            {
                UbhObjectPool.Instance.ReleaseGameObject(m_creditGameEnemyBulletList[i].bullet.gameObject);
                m_bulletList.Remove(m_creditGameEnemyBulletList[i]);
                m_creditGameEnemyBulletList.RemoveAt(i);
                i--;
                continue;
            }

            // ワールド座標がこれ以下になったら削除
            if (m_creditGameEnemyBulletList[i].bullet.transform.position.y < corners[0].y - 0.5f)
            {
                UbhObjectPool.Instance.ReleaseGameObject(m_creditGameEnemyBulletList[i].bullet.gameObject);
                m_bulletList.Remove(m_creditGameEnemyBulletList[i]);
                m_creditGameEnemyBulletList.RemoveAt(i);
                i--;
                continue;
            }

            // ワールド座標がこれ以上になったら削除
            if (m_creditGameEnemyBulletList[i].bullet.transform.position.y > corners[1].y + 0.5f)
            {
                UbhObjectPool.Instance.ReleaseGameObject(m_creditGameEnemyBulletList[i].bullet.gameObject);
                m_bulletList.Remove(m_creditGameEnemyBulletList[i]);
                m_creditGameEnemyBulletList.RemoveAt(i);
                i--;
                continue;
            }
        }
    }

    /// <summary>
    /// Main-game pass: bullets are matched against enemies sorted by what they target, with a
    /// manual OnTriggerEnter2D call on each hit.
    /// </summary>
    void UpdateMainGameBullets()
    {
        // Also skipped whenever a main game controller exists and is not in GamePlay; bullets then
        // stay where FixedUpdate froze them.
        if (m_mainGameEnemyBulletList.Count == 0)
            return;
        else if (MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
            return;

        // Copied so that removals below do not change the manager's own list. Index 0 is read as a
        // fallback when at least one enemy is registered.
        List<EnemyAI> enemyList = new List<EnemyAI>(WeaponManager.getRegisteredEnemies());
        // After the split below, enemyList keeps only enabled enemies whose target is Player, and
        // targetList holds the enabled rest.
        List<EnemyAI> targetList = new List<EnemyAI>();
        // Taken before filtering, so it can be a disabled enemy or one that targets the player.
        EnemyAI dummyEnemy = enemyList.Count > 0 ? enemyList[0] : null;
        
        for (int i = 0; i < enemyList.Count; ++i) //split enemies whether players is target
        {
            // Disabled enemies are left out of both lists.
            if (!enemyList[i].enabled) //some don't operate from the start, so weapon manager won't register them yet
            {
                enemyList.RemoveAt(i);
                --i;
                continue;
            }

            // Moved into targetList; since only non-Player targets leave, everything that stays
            // has target Player.
            if (enemyList[i].target != WeaponTarget.Player) //the other player homing weapons
            {
                targetList.Add(enemyList[i]);
                enemyList.RemoveAt(i);
                --i;
                continue;
            }
        }

        // The stray-bullet boundary release below sits inside the per-target loop. An empty
        // targetList would therefore stop those bullets from ever being released off screen.
        if (targetList.Count == 0 && dummyEnemy != null) //make-believe generic targetting - otherwise when the player code kills off his own bullets when there are no living targets
            targetList.Add(dummyEnemy);




        // Bullets with no owner or an Enemies-targeting owner are tested against enemyList.
        // Bullets whose owner targets Player are tested against the player ship and targetList.
        for (var i = 0; i < m_mainGameEnemyBulletList.Count; ++i)
        {
            // Short-circuit order matters: the target is read only when attachedEnemy is non-null.
            if (m_mainGameEnemyBulletList[i].nbBullet.attachedEnemy == null //this bullet has no ID, so it's teleported in by a boss
                || m_mainGameEnemyBulletList[i].nbBullet.attachedEnemy.target == WeaponTarget.Enemies)
            {
                // The target check inside is true for every entry by construction. With an empty
                // enemyList, neither the hit nor the boundary test runs for these bullets.
                for (int itemp = 0; itemp < enemyList.Count; itemp++)
                {
                    if (enemyList[itemp].target == WeaponTarget.Player)
                    {
                        if (IsCollidedWithEnemy(m_mainGameEnemyBulletList[i].nbBullet, enemyList[itemp]))
                        {
                            if (enemyList[itemp].circleCollider != null)
                            {
                                m_mainGameEnemyBulletList[i].nbBullet.OnTriggerEnter2D(enemyList[itemp].circleCollider);
                            }
                            else
                            {
                                m_mainGameEnemyBulletList[i].nbBullet.OnTriggerEnter2D(enemyList[itemp].boxCollider);
                            }

                            if (!m_mainGameEnemyBulletList[i].nbBullet.gameObject.activeSelf) //if the bullet is destroyed
                            {
                                m_bulletList.Remove(m_mainGameEnemyBulletList[i]);
                                m_mainGameEnemyBulletList.RemoveAt(i);
                                --i;
                                break;
                            }
                        }

                        else
                        {
                            //still put these in for other team bullets stray.  ie. player bomb etc.
                            float multiplyer = 1f;
                            // The boundary grows to 1.6 times its half size when the screen is not
                            // locked. A half width of 8 then allows 12.8 units from the centre.
                            if (!MainGameController.m_isScreenLocked)
                                multiplyer = 1.6f;
                            
                            if (IsOutsideScreenLockBoundary(m_mainGameEnemyBulletList[i].nbBullet.transform.position, multiplyer))
                            {
                                UbhObjectPool.Instance.ReleaseGameObject(m_mainGameEnemyBulletList[i].nbBullet.gameObject);
                                m_bulletList.Remove(m_mainGameEnemyBulletList[i]);
                                m_mainGameEnemyBulletList.RemoveAt(i);
                                --i;
                                break;
                            }
                        }
                    }
                }
            }
            else if (m_mainGameEnemyBulletList[i].nbBullet.attachedEnemy.target == WeaponTarget.Player) //collide with player, bosses and environment
            {
                // A hit is passed to the bullet's own trigger handler. Whether the entry is
                // dropped depends only on whether that handler deactivated the bullet.
                if (IsCollidedWithPlayer(m_mainGameEnemyBulletList[i].nbBullet, PlayerShip.playerCollider))
                {
                    m_mainGameEnemyBulletList[i].nbBullet.OnTriggerEnter2D(PlayerShip.playerCollider);

                    if (!m_mainGameEnemyBulletList[i].nbBullet.gameObject.activeSelf) //if the bullet is destroyed
                    {
                        m_bulletList.Remove(m_mainGameEnemyBulletList[i]);
                        m_mainGameEnemyBulletList.RemoveAt(i);
                        --i;
                        break;
                    }
                }

                // Only environment-type entries or those targeting Enemies are tested, so a dummy
                // fallback that targets Player is skipped here.
                for (int itemp = 0; itemp < targetList.Count; itemp++)
                {
                    // Same hit and boundary handling as the loop above, applied to the second
                    // group.
                    if (targetList[itemp].type == EnemyAI.EnemyType.Environment || targetList[itemp].target == WeaponTarget.Enemies)
                    {
                        if (IsCollidedWithEnemy(m_mainGameEnemyBulletList[i].nbBullet, targetList[itemp]))
                        {
                            if (targetList[itemp].circleCollider != null)
                            {
                                m_mainGameEnemyBulletList[i].nbBullet.OnTriggerEnter2D(targetList[itemp].circleCollider);
                            }
                            else
                            {
                                m_mainGameEnemyBulletList[i].nbBullet.OnTriggerEnter2D(targetList[itemp].boxCollider);
                            }

                            if (!m_mainGameEnemyBulletList[i].nbBullet.gameObject.activeSelf) //if the bullet is destroyed
                            {
                                m_bulletList.Remove(m_mainGameEnemyBulletList[i]);
                                m_mainGameEnemyBulletList.RemoveAt(i);
                                --i;
                                break;
                            }
                        }
                        else
                        {
                            //still put these in for other team bullets stray.  ie. player bomb etc.
                            float multiplyer = 1f;
                            if (!MainGameController.m_isScreenLocked)
                                multiplyer = 1.6f;
                            
                            if (IsOutsideScreenLockBoundary(m_mainGameEnemyBulletList[i].nbBullet.transform.position, multiplyer))
                            {
                                UbhObjectPool.Instance.ReleaseGameObject(m_mainGameEnemyBulletList[i].nbBullet.gameObject);
                                m_bulletList.Remove(m_mainGameEnemyBulletList[i]);
                                m_mainGameEnemyBulletList.RemoveAt(i);
                                --i;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares pos with a rectangle centred on the stored boundary parent, with half extents
    /// scaled by multiplyer. Any axis beyond its edge returns true; points exactly on an edge are
    /// inside. This relies on FixedUpdate having set the boundary during GamePlay.
    /// </summary>
    bool IsOutsideScreenLockBoundary(Vector3 pos, float multiplyer)
    {
        if (pos.x > m_screenLockBoundary.transform.position.x + m_boundaryExtent.x * multiplyer
            || pos.x < m_screenLockBoundary.transform.position.x - m_boundaryExtent.x * multiplyer)
        {
            return true;
        }
        if (pos.y > m_screenLockBoundary.transform.position.y + m_boundaryExtent.y * multiplyer
            || pos.y < m_screenLockBoundary.transform.position.y - m_boundaryExtent.y * multiplyer)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The bullet's shape is chosen by whether its circle radius is non-zero, otherwise its box
    /// size is used. Bullet dimensions are scaled by the transform's lossy scale, while the
    /// player's radius is used as stored.
    /// </summary>
    bool IsCollidedWithPlayer(NBUbhBullet bullet, CircleCollider2D playerCollider)
    {
        // The circle is scaled by x only, so stretched bullets keep a round hit area.
        float cRadius = bullet.bulletCircleColliderRaiuds * bullet.transform.lossyScale.x;
        Vector2 bSize = new Vector2(bullet.bulletBoxColliderSize.x * bullet.transform.lossyScale.x, bullet.bulletBoxColliderSize.y * bullet.transform.lossyScale.y);

        if (bullet.bulletCircleColliderRaiuds != 0)
        {
            // 【プレイヤー：円】VS【弾：円】
            if (intersects_CircleCircle(bullet.transform.position, cRadius, playerCollider.transform.position, playerCollider.radius))
            {
                return true;
            }
        }
        else
        {
            // 【プレイヤー：円】VS【弾：四角】
            if (intersects_CircleBox(playerCollider.transform.position, playerCollider.radius, bullet.transform.position, bSize, bullet.transform.right, bullet.transform.up))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Coarse gate first: the enemy collider must contain the bullet's centre, so a bullet whose
    /// edge overlaps but whose centre is outside does not hit. The finer shape test then runs from
    /// the enemy transform's position with the collider size as stored.
    /// </summary>
    bool IsCollidedWithEnemy(NBUbhBullet bullet, EnemyAI enemyAi)
    {
        // ターゲットとなるGameObjectの範囲内に射撃され、プレイヤーの弾が命中する
        if (enemyAi.circleCollider != null // 円系コライダーが存在する
            && enemyAi.circleCollider.OverlapPoint(bullet.transform.position) // プレイヤーの弾の位置が含まれている
            )
        {
            // Circle enemy: circle bullets use circle-circle, and box bullets use circle-box with
            // the bullet's own axes.
            float cRadius = bullet.bulletCircleColliderRaiuds * bullet.transform.lossyScale.x;
            Vector2 bSize = new Vector2(bullet.bulletBoxColliderSize.x * bullet.transform.lossyScale.x, bullet.bulletBoxColliderSize.y * bullet.transform.lossyScale.y);

            if (bullet.bulletCircleColliderRaiuds != 0)
            {
                // 【敵ターゲット：円】VS【プレイヤーの弾：円】
                if (intersects_CircleCircle(bullet.transform.position, cRadius, enemyAi.transform.position, enemyAi.circleCollider.radius))
                {
                    return true;
                }
            }
            else
            {
                // 【敵ターゲット：円】VS【プレイヤーの弾：四角】
                if (intersects_CircleBox(enemyAi.transform.position, enemyAi.circleCollider.radius, bullet.transform.position, bSize, bullet.transform.right, bullet.transform.up))
                {
                    return true;
                }
            }
        }

        // Checked even when the circle branch ran and failed, so an enemy with both colliders gets
        // two chances.
        if (enemyAi.boxCollider != null
            && enemyAi.boxCollider.OverlapPoint(bullet.transform.position) // プレイヤーの弾の位置が含まれている
            )
        {
            // Box enemy: circle bullets use circle-box in the enemy's axes, and box bullets use
            // the polygon test with both boxes.
            float cRadius = bullet.bulletCircleColliderRaiuds * bullet.transform.lossyScale.x;
            Vector2 bSize = new Vector2(bullet.bulletBoxColliderSize.x * bullet.transform.lossyScale.x, bullet.bulletBoxColliderSize.y * bullet.transform.lossyScale.y);

            if (bullet.bulletCircleColliderRaiuds != 0)
            {
                if (intersects_CircleBox(bullet.transform.position, cRadius, enemyAi.transform.position, enemyAi.boxCollider.size, enemyAi.transform.right, enemyAi.transform.up))
                {
                    return true;
                }
            }
            else
            {
                if (intersects_BoxBox(bullet.transform.position, bSize, bullet.transform.right, bullet.transform.up, enemyAi.transform.position, enemyAi.boxCollider.size, enemyAi.transform.right, enemyAi.transform.up))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    ///  ２つの円が接触しているかどうか.
    /// </summary>
    /// <param name="c1Pos">円・ターゲットの位置.</param>
    /// <param name="c1Radius">円・ターゲットのRadius.</param>
    /// <param name="c2Pos">円・プレイヤーの弾の位置.</param>
    /// <param name="c2Radius">円・プレイヤーの弾のRadius.</param>
    /// <returns>接触しているかどうか</returns>
    public static bool intersects_CircleCircle(Vector3 c1Pos, float c1Radius, Vector3 c2Pos, float c2Radius)
    {
        // Strictly less than, so circles that only touch do not count. Radii 1 and 2 with centres
        // 3 apart give 9 < 9, which is false. Only x and y are compared when z matches; otherwise
        // z adds to the distance.
        if ((c1Pos - c2Pos).sqrMagnitude < ((c1Radius + c2Radius) * (c1Radius + c2Radius)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 円と四角が接触しているかどうか.
    /// </summary>
    /// <param name="c1Pos">円・ターゲットの位置.</param>
    /// <param name="c1Radius">円・ターゲットのRadius.</param>
    /// <param name="b2Pos">四角・プレイヤーの弾の位置.</param>
    /// <param name="b2Size">四角・プレイヤーの弾のサイズ.</param>
    /// <param name="b2RotationX">四角・プレイヤーの弾のX軸方向.</param>
    /// <param name="b2RotationY">四角・プレイヤーの弾のY軸方向.</param>
    /// <returns>接触しているかどうか</returns>
    public static bool intersects_CircleBox(
       Vector3 c1Pos, float c1Radius,
       Vector3 b2Pos, Vector2 b2Size, Vector3 b2RotationX, Vector3 b2RotationY)
    {
        // Works in the xy plane. b2RotationX and b2RotationY are the box's unit side directions,
        // and b2Size is its full width and height.
        Vector2 d;
        d.x = c1Pos.x - b2Pos.x;
        d.y = c1Pos.y - b2Pos.y;

        // 四角と円の距離が離れているため、接触していない
        if (d.sqrMagnitude > Mathf.Pow(c1Radius + Mathf.Max(b2Size.x, b2Size.y), 2))
        {
            return false;
        }

        // Holds the distance of the circle centre from the box centre along each box axis, as an
        // absolute value.
        Vector2 axis; // c1のb2に対する相対位置をb2のローカル空間で表したベクトル
        Vector3 tmpVec;
        Vector3 tmpVecY;
        tmpVec = Vector3.Project(d, b2RotationX);
        tmpVecY = Vector3.Project(d, b2RotationY);

        // Projecting onto a unit axis gives a vector along that axis. Dividing one of its
        // components by the axis's matching component recovers the signed length; the y component
        // is used when x is zero, to avoid dividing by zero.
        if (b2RotationX.x != 0)
            axis.x = Mathf.Abs(tmpVec.x / b2RotationX.x);
        else
            axis.x = Mathf.Abs(tmpVec.y / b2RotationX.y);

        if (b2RotationY.x != 0)
            axis.y = Mathf.Abs(tmpVecY.x / b2RotationY.x);
        else
            axis.y = Mathf.Abs(tmpVecY.y / b2RotationY.y);

        // Half sizes, to compare with the per-axis distances.
        Vector2 extent;
        extent.x = b2Size.x * 0.5f;
        extent.y = b2Size.y * 0.5f;

        // Beyond half size plus radius on either axis means the two shapes are apart.
        if (axis.x > extent.x + c1Radius || axis.y > extent.y + c1Radius)
        {
            return false;
        }

        // With both axes already within half size plus radius, being within the half size on
        // either axis means the circle reaches a side face.
        if (axis.x <= extent.x || axis.y <= extent.y)
        {
            return true;
        }

        // Otherwise only the nearest corner can touch. With extents (1, 0.5), radius 0.5 and axis
        // (1.3, 0.8), the squared corner distance is 0.09 + 0.09 = 0.18 ≤ 0.25, so they touch.
        var len = Mathf.Pow(axis.x - extent.x, 2) + Mathf.Pow(axis.y - extent.y, 2);
        if (len <= (c1Radius * c1Radius))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ２つの四角が接触しているかどうか
    /// </summary>
    /// <param name="b1Pos">四角・ターゲットの位置.</param>
    /// <param name="b1Size">四角・ターゲットのサイズ</param>
    /// <param name="b1RotationX">四角・ターゲットのX軸方向</param>
    /// <param name="b1RotationY">四角・ターゲットのY軸方向</param>
    /// <param name="b2Pos">四角・プレイヤーの弾の位置</param>
    /// <param name="b2Size">四角・プレイヤーの弾のサイズ</param>
    /// <param name="b2RotationX">四角・プレイヤーの弾のX軸方向</param>
    /// <param name="b2RotationY">四角・プレイヤーの弾のY軸方向</param>
    /// <returns>接触しているかどうか</returns>
    public static bool intersects_BoxBox(
        Vector3 b1Pos, Vector2 b1Size, Vector3 b1RotationX, Vector3 b1RotationY,
        Vector3 b2Pos, Vector2 b2Size, Vector3 b2RotationX, Vector3 b2RotationY)
    {
        Vector2 d;
        d.x = b1Pos.x - b2Pos.x;
        d.y = b1Pos.y - b2Pos.y;

        // 距離が離れているため、接触していない
        if (d.sqrMagnitude > Mathf.Pow(Mathf.Max(b1Size.x, b1Size.y) + Mathf.Max(b2Size.x, b2Size.y), 2))
        {
            return false;
        }

        // Corners are listed around each box in order, so consecutive pairs form its four edges,
        // as IsPolygonsIntersecting needs. The rotation vectors are treated as unit length.
        Vector3[] b1Points = new Vector3[4];
        b1Points[0] = b1Pos - b1RotationX * b1Size.x / 2 - b1RotationY * b1Size.y / 2;
        b1Points[1] = b1Pos + b1RotationX * b1Size.x / 2 - b1RotationY * b1Size.y / 2;
        b1Points[2] = b1Pos + b1RotationX * b1Size.x / 2 + b1RotationY * b1Size.y / 2;
        b1Points[3] = b1Pos - b1RotationX * b1Size.x / 2 + b1RotationY * b1Size.y / 2;

        Vector3[] b2Points = new Vector3[4];
        b2Points[0] = b2Pos - b2RotationX * b2Size.x / 2 - b2RotationY * b2Size.y / 2;
        b2Points[1] = b2Pos + b2RotationX * b2Size.x / 2 - b2RotationY * b2Size.y / 2;
        b2Points[2] = b2Pos + b2RotationX * b2Size.x / 2 + b2RotationY * b2Size.y / 2;
        b2Points[3] = b2Pos - b2RotationX * b2Size.x / 2 + b2RotationY * b2Size.y / 2;

        if (IsPolygonsIntersecting(b1Points, b2Points))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 多角形が交差しているか.
    /// </summary>
    public static bool IsPolygonsIntersecting(Vector3[] polygon1Points, Vector3[] polygon2Points)
    {
        // Separating axis test in the xy plane for convex polygons whose points are listed in
        // order around the edge. Each edge of either polygon gives a normal; both polygons are
        // projected onto it, and the first gap found proves they are apart. If no gap is found,
        // they intersect.
        Vector3[][] polygonPointsSet = { polygon1Points, polygon2Points };

        for (int i = 0; i < polygonPointsSet.Length; i++)
        {
            for (int p1 = 0; p1 < polygonPointsSet[i].Length; p1++)
            {
                // Wraps so the last point pairs with the first and closes the shape.
                int p2 = (p1 + 1) % polygonPointsSet[i].Length;
                Vector3 polygonPoint1 = polygonPointsSet[i][p1];
                Vector3 polygonPoint2 = polygonPointsSet[i][p2];
                // Perpendicular to the edge. It is not normalised, which is fine because only the
                // order of projections is compared.
                Vector3 normal = new Vector3(polygonPoint2.y - polygonPoint1.y, polygonPoint1.x - polygonPoint2.x);
                double minA = double.MaxValue;
                double maxA = double.MinValue;

                // Range of the first polygon on this normal.
                for (int p = 0; p < polygon1Points.Length; p++)
                {
                    float projected = normal.x * (polygon1Points[p]).x + normal.y * (polygon1Points[p]).y;
                    if (projected < minA)
                    {
                        minA = projected;
                    }
                    if (projected > maxA)
                    {
                        maxA = projected;
                    }
                }

                double minB = double.MaxValue;
                double maxB = double.MinValue;
                for (int p = 0; p < polygon2Points.Length; p++)
                {
                    float projected = normal.x * (polygon2Points[p]).x + normal.y * (polygon2Points[p]).y;
                    if (projected < minB)
                    {
                        minB = projected;
                    }
                    if (projected > maxB)
                    {
                        maxB = projected;
                    }
                }

                // Ranges that only touch at a point are not a gap, so touching shapes count as
                // intersecting.
                if (maxA < minB || maxB < minA)
                {
                    return false;
                }
            }
        }

        // Reached only when every edge normal of both polygons showed overlap.
        return true;
    }

    /// <summary>
    /// 弾発射
    /// </summary>
    /// <param name="bullet">弾</param>
    /// <param name="speed">弾速</param>
    /// <param name="angle">発射角度</param>
    /// <param name="accelSpeed">加速度</param>
    /// <param name="accelTurn">角加速度</param>
    /// <param name="homing">誘導弾にするかどうか</param>
    /// <param name="homingTarget">誘導弾のターゲット</param>
    /// <param name="homingAngleSpeed">誘導弾の角速度</param>
    /// <param name="wave">弾道ブレ状態にするかどうか</param>
    /// <param name="waveSpeed">弾道ブレ周期</param>
    /// <param name="waveRangeSize">弾道ブレ範囲</param>
    /// <param name="pauseAndResume">一時停止と再開をするかどうか</param>
    /// <param name="pauseTime">停止する時刻</param>
    /// <param name="resumeTime">再開する時刻</param>
    /// <param name="axisMove">移動軸タイプ</param>
    /// <param name="nbBullet">弾に付いているスクリプト</param>
    /// <param name="autoReleaseTime">自動で解放する時刻</param>
    public static void FireBullet(
        UbhBullet bullet,
        float speed, float angle,
        float accelSpeed, float accelTurn,
        bool homing, Transform homingTarget, float homingAngleSpeed,
        bool wave, float waveSpeed, float waveRangeSize,
        bool pauseAndResume, float pauseTime, float resumeTime, UbhUtil.AXIS axisMove,
        NBUbhBullet nbBullet, float autoReleaseTime
        )
    {
        // Copies the settings and zeroes both counters, so a reused pooled bullet starts with a
        // fresh clock and wave phase. nbBullet is dereferenced below and must be non-null.
        var bulletInto = new ubhBulletInfo();
        bulletInto.bullet = bullet;
        bulletInto.speed = speed;
        bulletInto.angle = angle;
        bulletInto.accelSpeed = accelSpeed;
        bulletInto.accelTurn = accelTurn;
        bulletInto.homing = homing;
        bulletInto.homingTarget = homingTarget;
        bulletInto.homingAngleSpeed = homingAngleSpeed;
        bulletInto.wave = wave;
        bulletInto.waveSpeed = waveSpeed;
        bulletInto.waveRangeSize = waveRangeSize;
        bulletInto.pauseAndResume = pauseAndResume;
        bulletInto.pauseTime = pauseTime;
        bulletInto.resumeTime = resumeTime;
        bulletInto.axisMove = axisMove;
        bulletInto.nbBullet = nbBullet;
        bulletInto.selfTimeCount = 0f;
        bulletInto.selfFramCount = 0;
        bulletInto.autoReleaseTime = autoReleaseTime;

        // Sets the starting heading with the same sign rule FixedUpdate uses. On X_AND_Z an angle
        // of 90 becomes a Y rotation of -90.
        if (axisMove == UbhUtil.AXIS.X_AND_Z)
        {
            bullet.transform.SetEulerAnglesY(-angle);
        }
        else
        {
            bullet.transform.SetEulerAnglesZ(angle);
        }
        
        // Every fired bullet moves, but only those added to a sub-list below get hit or off-screen
        // checks.
        m_instance.m_bulletList.Add(bulletInto);
        
        // A bullet fired in GamePlay with no attached enemy goes to the main-game list. One fired
        // in any other state with an attached enemy goes to neither list.
        if (nbBullet.attachedEnemy == null && MainGameController.State == MainGameController.EState.Pause) //enemy bullet is fired during the credit game
        {
            m_instance.m_creditGameEnemyBulletList.Add(bulletInto);
        }
        else if (MainGameController.State == MainGameController.EState.GamePlay)
        {
            m_instance.m_mainGameEnemyBulletList.Add(bulletInto);
        }
    }

    /// <summary>
    /// A static coroutine, so it relies on m_instance being set. It fills the gameplay pools by
    /// requesting initialSize instances of each prefab, then returns them all.
    /// </summary>
    public static IEnumerator InitializeGamePlayBullets()
    {
        List<GameObject> tempPool = new List<GameObject>();
        for (int i = 0; i < m_instance.m_gamePlayBulletPool.Length; ++i)
        {
            for (int i1 = 0; i1 < m_instance.m_gamePlayBulletPool[i].initialSize; ++i1)
            {
                // Spawned far off to the side at x = 10000 and kept in tempPool until the end, so
                // every instance is taken out at the same time.
                tempPool.Add(UbhObjectPool.Instance.GetGameObject(m_instance.m_gamePlayBulletPool[i].bulletPrefab, new Vector3(10000, 0, 0), Quaternion.identity, true));
            }

            // Yields after each prefab entry, spreading creation over several frames.
            yield return new WaitForEndOfFrame();
        }

        // Waits one physics step before returning the instances to the pool.
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < tempPool.Count; ++i)
        {
            UbhObjectPool.Instance.ReleaseGameObject(tempPool[i]);
        }
    }

    /// <summary>
    /// Starts the credit-game warm-up on the singleton, so callers need no MonoBehaviour of their
    /// own.
    /// </summary>
    public static void InitializeCreditGameBullets()
    {
        m_instance.StartCoroutine(m_instance.initCreditGameBulletCoroutine());
    }

    /// <summary>
    /// Same warm-up steps as InitializeGamePlayBullets, run over m_creditGameBulletPool.
    /// </summary>
    IEnumerator initCreditGameBulletCoroutine()
    {
        List<GameObject> tempPool = new List<GameObject>();
        for(int i = 0; i < m_creditGameBulletPool.Length; ++i)
        {
            for(int i1 = 0; i1 < m_creditGameBulletPool[i].initialSize; ++i1)
            {
                tempPool.Add(UbhObjectPool.Instance.GetGameObject(m_creditGameBulletPool[i].bulletPrefab, new Vector3(10000, 0, 0), Quaternion.identity, true));
            }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForFixedUpdate();

        for (int i = 0; i < tempPool.Count; ++i)
        {
            UbhObjectPool.Instance.ReleaseGameObject(tempPool[i]);
        }
    }
}
