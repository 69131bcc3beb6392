/*
 * Builds a 2D solar system around a sun and then runs it during play. In random mode Start rolls
 * the orbit list, colour and music track, then spawns asteroid belts, pools edge clouds, gathers
 * planet resources and calls Generate. Generate places planets, motherbase, wormhole and boss
 * spawner on circles scaled by the edge radius, and draws the orbit lines and the boundary
 * collider. During gameplay FixedUpdate moves planets along their orbits about the world origin,
 * and Update projects labels into UI space, ticks the two spawner pause timers and moves edge
 * clouds ahead of the player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SolarSystemGenerator : MonoBehaviour
{
    /// <summary>
    /// Start loads this into the surrounding-spawner pause timer, so that spawner stays paused for
    /// the first 80 seconds of gameplay.
    /// </summary>
    public const float PlayerSurrounding_SpawnerPauseFromStart = 80.0f;
    /// <summary>
    /// While the game is in the UI state, Update raises the surrounding-spawner pause timer to at
    /// least this value, so spawning resumes no sooner than 5 seconds after gameplay returns.
    /// </summary>
    public const float PlayerSurrounding_SpawnerPauseAfterLanding = 5.0f;
    public const float Boss_SpawnerCoolDown = 180.0f;

    /// <summary>
    /// Z used for every orbit-ring vertex except the closing one.
    /// </summary>
    private const float depth_Orbits = 5.0f;
    /// <summary>
    /// Z offset added to planet positions in Generate and FixedUpdate; DrawOrbits uses its negative
    /// for the last ring vertex.
    /// </summary>
    private const float depth_planet = 1.0f;

    // Cloud related.
    private const int numOfCloud = 30;
    /// <summary>
    /// Clouds get a uniform scale picked between minScale and maxScale; minRange and maxRange are a
    /// radial offset around the edge radius.
    /// </summary>
    private const float minScale = 10.0f;
    private const float maxScale = 15.0f;
    private const float minRange = -5.0f;
    private const float maxRange = 5.0f;
    /// <summary>
    /// Half-width in degrees of the arc around the player's bearing in which a cloud counts as in
    /// place; outside it the cloud is respawned.
    /// </summary>
    private const float angleRange = 10.0f;
    private const float zValue = -5.0f;
    
    /// <summary>
    /// Extra radius beyond GetEdgeRadius at which the boundary EdgeCollider2D is drawn.
    /// </summary>
    private const float edgeColliderRange = 5.0f; // NOTE: This is very important.
    /// <summary>
    /// Subtracted from the edge radius to get the visible edge radius; clouds only update once the
    /// player is past it.
    /// </summary>
    private const float playerDetectRange = 50.0f;

    // ----- Motherbase ------

    [SerializeField]
    private float motherBasePositionPercentage = 0.5f;
    /// <summary>
    /// Degrees by which the wormhole direction is rotated from the motherbase direction; at 180 it
    /// sits on the opposite side at the same radius.
    /// </summary>
    [SerializeField]
    private float wormholePositionDegree = 180.0f;

    /// <summary>
    /// The sun's position is the centre used to place planets, belts, motherbase, wormhole, boss
    /// spawner and clouds.
    /// </summary>
    [SerializeField]
    private GameObject sun;
    [SerializeField]
    private GameObject motherbase;
    /// <summary>
    /// Fixed bearing for the motherbase, used only when IsRandom is false; otherwise Generate picks
    /// a random direction.
    /// </summary>
    [SerializeField]
    private float motherBasePositionAngle = 0.0f;
    [SerializeField]
    private Transform motherBaseNameTagTransform;
    [SerializeField]
    private GameObject m_motherbaseLabelPrefab;

    [SerializeField]
    private Wormhole wormhole;

    [SerializeField]
    private BossSpawner bossSpawner;
    /// <summary>
    /// Fraction of the edge radius at which the boss spawner is placed, along the fixed
    /// bossSpawnerPositionAngle; unlike the motherbase it is never randomized.
    /// </summary>
    [SerializeField]
    private float bossSpawnerPositionPercentage = 0.5f;
    [SerializeField]
    private float bossSpawnerPositionAngle = 0.0f;

    /// <summary>
    /// Margin added to the last orbit's distance to give the edge radius.
    /// </summary>
    [SerializeField]
    private float edgeToTheFarestPlanet = 30.0f;
    [SerializeField]
    private GameObject edgeCloudPrefab;

    // ------------------------

    [SerializeField]
    private GameObject[] m_asteroidPrefab;
    /// <summary>
    /// Weights paired index by index with m_asteroidPrefab. Start picks a prefab by comparing a
    /// random value in 0..1 against the running sum of these weights.
    /// </summary>
    [SerializeField]
    private float[] m_asteroidPrefabPercentage;
    /// <summary>
    /// When true, Start replaces the serialized m_elements, colour and music track with random
    /// ones, and Generate randomizes the motherbase direction.
    /// </summary>
    [SerializeField]
    private bool IsRandom = true;
    /// <summary>
    /// Orbit count is UnityEngine.Random.Range(int, int), so the max is exclusive: with 3 and 10
    /// the system gets 3 to 9 orbits.
    /// </summary>
    [SerializeField]
    private int m_orbitalElementMin = 3;
    [SerializeField]
    private int m_orbitalElementMax = 10;
    [SerializeField]
    private float m_distanceBetweenOrbitMin = 10.0f;
    [SerializeField]
    private float m_distanceBetweenOrbitMax = 30.0f;
    [SerializeField]
    private float m_rotateSpeedMin = 0.001f;
    [SerializeField]
    private float m_rotateSpeedMax = 0.3f;
    /// <summary>
    /// Chance that a rolled orbit becomes an asteroid belt instead of a planet: a uniform roll
    /// above this value makes a planet.
    /// </summary>
    [SerializeField]
    private float m_asteroidBeltPossibility = 0.2f;
    [SerializeField]
    private float m_enemyOnPlanetPossibility = 0.3f;
    /// <summary>
    /// Random radial offset added to a belt's distance for each asteroid, spreading the belt into a
    /// band.
    /// </summary>
    [SerializeField]
    private float m_asteroidThicknessMin;
    [SerializeField]
    private float m_asteroidThicknessMax;
    /// <summary>
    /// Asteroids per belt use the integer Random.Range, so the max count is exclusive.
    /// </summary>
    [SerializeField]
    private int m_asteroidBeltAmountMin;
    [SerializeField]
    private int m_asteroidBeltAmountMax;
    [SerializeField]
    private EventSpawner playerSurroundingSpawner;

    [SerializeField]
    private GameObject labelPrefab;
    [SerializeField]
    private Material OrbitsMat;
    [SerializeField]
    private GameObject m_planetPrefab;
    [SerializeField]
    private Color[] m_solarSystemColors;

	/// <summary>
	/// One orbit slot. Planet slots carry RandomizePlanet and PlanetResource components; belt slots
	/// leave them null. The NonSerialized fields are filled at runtime: the rigidbody is cached
	/// lazily by FixedUpdate, and the label and name are set in Generate.
	/// </summary>
	[System.Serializable]
	public struct OrbitalElements
	{
		public OrbitalType type;
		public float distanceToSun;
		public float rotateSpeed;
		public RandomizePlanet planet;
        [System.NonSerialized]
        public Rigidbody2D planetRigidBody;
		public PlanetResource planetResource;
        [System.NonSerialized]
        public UILabel label;
        [System.NonSerialized]
        public string name;
    }
	/// <summary>
	/// Start sets this when it rolls orbits, but the runtime loops tell slots apart only by whether
	/// planet is null.
	/// </summary>
	public enum OrbitalType
	{
		Planet,
		AsteroidBelt,
	}
	/// <summary>
	/// Orbits are expected in increasing distance, because GetEdgeRadius reads only the last entry;
	/// random mode guarantees this by accumulating distances.
	/// </summary>
	[SerializeField]
    private OrbitalElements[] m_elements;

    /// <summary>
    /// Pool of edge clouds created inactive in Start and only repositioned afterwards by
    /// UpdateCloud.
    /// </summary>
    private List<GameObject> m_cloudList = new List<GameObject>();
    /// <summary>
    /// Only slots with a planet feed these two lists, so both have one entry per planet and the
    /// same order.
    /// </summary>
    private List<PlanetResource> m_planetResourceList = new List<PlanetResource>();
    private List<RandomizePlanet> m_randomizePlanetList = new List<RandomizePlanet>();

    // --------- From solar system color. ---------
    // Difference between two planets.
    [SerializeField]
    private Color m_solarSystemColor;
    // -------------------------------------------

    [SerializeField]
    private BusinessmanManager.EBusinessmanType[] m_executiveSets;

    /// <summary>
    /// Random mode sets this to a value in 0 up to, but not including, MusicManager.TrackTotalNum.
    /// </summary>
    [SerializeField]
    private int m_musicTrackID; // NOTE: This is an index.
    public int MusicTrackID 
    { 
        get 
        { 
            return m_musicTrackID; 
        } 
    }

    /// <summary>
    /// Instantiated by Generate, then repositioned and activated every Update and hidden in
    /// OnDisable.
    /// </summary>
    private GameObject m_motherbaseLabel;

    private BossSpawner m_bossSpawner = null;

    private bool m_unlocked = false;
    public bool Unlocked
    {
        get
        {
            return m_unlocked;
        }
        set
        {
            m_unlocked = value;
        }
    }

    /// <summary>
    /// Set-up order matters: the orbit list and distances must exist before belts are spawned, and
    /// Generate needs the sun, planets and final distances to work out the edge radius.
    /// </summary>
    private void Start()
    {
        if (IsRandom)
        {
            // Each pass adds a random gap to a running total, so distances only grow. With gaps 12
            // and 20, the first orbit sits at 12 and the second at 32.
            m_elements = new OrbitalElements[UnityEngine.Random.Range(m_orbitalElementMin, m_orbitalElementMax)];
            float totalDistance = 0.0f;
            for (int i = 0; i < m_elements.Length; i++)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) > m_asteroidBeltPossibility)
                {
                    // A planet instance is parented under this object and its components are
                    // stored in the slot, so later loops only need to check planet for null.
                    GameObject instance = Instantiate<GameObject>(m_planetPrefab);
                    instance.transform.parent = transform;
                    m_elements[i].type = OrbitalType.Planet;
                    m_elements[i].rotateSpeed = UnityEngine.Random.Range(m_rotateSpeedMin, m_rotateSpeedMax);
                    m_elements[i].planet = instance.GetComponent<RandomizePlanet>();
                    m_elements[i].planetResource = instance.GetComponent<PlanetResource>();
                }
                else
                {
                    m_elements[i].type = OrbitalType.AsteroidBelt;
                    m_elements[i].rotateSpeed = 0.0f;
                }
                totalDistance += UnityEngine.Random.Range(m_distanceBetweenOrbitMin, m_distanceBetweenOrbitMax);
                m_elements[i].distanceToSun = totalDistance;
            }
            			
			m_solarSystemColor = m_solarSystemColors[UnityEngine.Random.Range(0, m_solarSystemColors.Length)];
            m_musicTrackID = UnityEngine.Random.Range(0, MusicManager.TrackTotalNum);
		}
        
        // Any slot without a planet, whether rolled or serialized, is filled with asteroids here.
        for (int i = 0; i < m_elements.Length; i++)
        {
            if (m_elements[i].planet != null)
            {
                m_elements[i].planet.SetSun(sun);
            }
            else
            {
                int numOfAsteroid = UnityEngine.Random.Range(m_asteroidBeltAmountMin, m_asteroidBeltAmountMax);
                for(int j = 0; j < numOfAsteroid; j++)
                {
                    // Each asteroid gets its own random unit direction, so the belt scatters
                    // around the full circle.
                    Vector3 spawnDir = UnityEngine.Random.insideUnitCircle.normalized;

                    GameObject chosenPrefab = null;
                    float percentage = UnityEngine.Random.value;
                    float percentageCounter = 0.0f;
                    // Cumulative pick: with weights 0.5, 0.3 and 0.2 and a roll of 0.65, the sum
                    // reaches 0.5 (too low) and then 0.8, so index 1 is chosen.
                    for (int k = 0; k < m_asteroidPrefabPercentage.Length; k++)
                    {
                        percentageCounter += m_asteroidPrefabPercentage[k];
                        if (percentage <= percentageCounter) // If is in range.
                        {
                            chosenPrefab = m_asteroidPrefab[k];
                            break;
                        }
                    }

                    // Chosen the asteroid.
                    GameObject instance = Instantiate<GameObject>(chosenPrefab);
                    instance.transform.parent = transform;
                    // Radius is the belt distance plus a thickness offset; for example, distance
                    // 40 and offset 2 put the asteroid 42 units from the sun.
                    instance.transform.position = sun.transform.position + spawnDir * (m_elements[i].distanceToSun + UnityEngine.Random.Range(m_asteroidThicknessMin, m_asteroidThicknessMax));
                }
            }
        }

        // Every cloud is made up front and kept inactive until UpdateCloud first moves it into
        // view.
        for (int i = 0; i < numOfCloud; i++)
        {
            GameObject g = Instantiate<GameObject>(edgeCloudPrefab);
            g.transform.parent = this.transform;
            g.SetActive(false);
            m_cloudList.Add(g);
        }

        for (int i = 0; i < m_elements.Length; i++)
        {
            if (m_elements[i].planet != null)
            {
                m_planetResourceList.Add(m_elements[i].planetResource);
                m_randomizePlanetList.Add(m_elements[i].planet);
            }
        }

        Generate();

        // Overrides any earlier value, so the surrounding spawner starts paused for the full start
        // delay.
        m_playerSurroundingSpawnerPauseTimer = PlayerSurrounding_SpawnerPauseFromStart;
    }
    
    /// <summary>
    /// Places every planet at a random bearing on its orbit, draws its ring and randomizes it, then
    /// places the motherbase, wormhole and boss spawner, and builds the boundary collider. Each
    /// call instantiates new label objects.
    /// </summary>
    public void Generate()
    {
        for (int i = 0; i < m_elements.Length; i++)
        {
            if (m_elements[i].planet != null)
            {
                // Randomize distance between planets.
                Vector3 spawnDir = UnityEngine.Random.insideUnitCircle.normalized;
                // The planet keeps its orbit radius from the sun; only the bearing changes.
                m_elements[i].planet.transform.position = sun.transform.position + spawnDir * m_elements[i].distanceToSun + new Vector3(0.0f, 0.0f, depth_planet);
                DrawOrbits(m_elements[i].planet.gameObject, m_elements[i].distanceToSun);
				m_elements[i].planet.Randomize();
                // Init labels.
                if (GenericUIManager.Exists && Application.isPlaying)
                {
                    GameObject instance = Instantiate<GameObject>(labelPrefab);
                    m_elements[i].label = instance.GetComponentInChildren<UILabel>();
                    // The label is parented under the gameplay root, and its local scale is reset to 1
                    // so the parent's scale does not distort it.
                    instance.transform.parent = GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root.transform;
                    instance.transform.localScale = new Vector3(1, 1, 1);
                    // World-to-UI conversion: the planet is projected through the player camera to
                    // screen space, then back through the UI camera, with z flattened to 0.
                    Vector3 screenpos = PlayerCamera.GetCamera().WorldToScreenPoint(m_elements[i].planet.transform.position);
                    Vector3 worldPos = GenericUIManager.UICamera.ScreenToWorldPoint(screenpos);
                    worldPos.z = 0.0f;
                    instance.transform.position = worldPos;
                    // The label starts with the resource object's name, and the planet object's
                    // name is cached for the arrow text that Update builds later.
                    m_elements[i].label.text = m_elements[i].planetResource.name;
                    m_elements[i].name = m_elements[i].planet.name;
                }
            }
        }

        // Random direction.
        Vector3 motherbaseSpawnDirection = Quaternion.Euler(new Vector3(0, 0, motherBasePositionAngle)) * Vector3.right;
        if (IsRandom)
        {
            motherbaseSpawnDirection = UnityEngine.Random.insideUnitCircle.normalized;
        }

        // Example: edge radius 130 and percentage 0.5 put the motherbase 65 units from the sun.
        motherbase.transform.position = sun.transform.position + motherbaseSpawnDirection * GetEdgeRadius() * motherBasePositionPercentage;
        // The label is always created, but it is only parented and positioned here when the UI
        // manager exists; Update repositions it every frame regardless.
        m_motherbaseLabel = GameObject.Instantiate<GameObject>(m_motherbaseLabelPrefab);
        if (GenericUIManager.Exists)
        {
            m_motherbaseLabel.transform.parent = GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root.transform;
            m_motherbaseLabel.transform.localScale = new Vector3(1, 1, 1);
            Vector3 screenpos = PlayerCamera.GetCamera().WorldToScreenPoint(motherBaseNameTagTransform.position);
            Vector3 worldPos = GenericUIManager.UICamera.ScreenToWorldPoint(screenpos);
            worldPos.z = 0.0f;
            m_motherbaseLabel.transform.position = worldPos;
        }

        // Random direction.
        Vector3 wormholeSpawnDirection = Quaternion.Euler(0, 0, wormholePositionDegree) * motherbaseSpawnDirection;
        wormhole.transform.position = sun.transform.position + wormholeSpawnDirection * GetEdgeRadius() * motherBasePositionPercentage;

		Vector3 bossSpawnerSpawnDirection = Quaternion.Euler(new Vector3(0, 0, bossSpawnerPositionAngle)) * Vector3.right;
        bossSpawner.transform.position = sun.transform.position + bossSpawnerSpawnDirection * GetEdgeRadius() * bossSpawnerPositionPercentage;
        
        DrawEdgeCollider();
    }
    
    /// <summary>
    /// Orbits are frozen outside gameplay. Planets circle the world origin, not the sun's
    /// transform, by advancing their current polar angle.
    /// </summary>
    private void FixedUpdate()
    {
        if (MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
        {
            return;
        }

        for (int i = 0; i < m_elements.Length; i++)
        {
            if (m_elements[i].planet != null)
            {
                // rotate around the origin
                if (m_elements[i].planetRigidBody == null)
                {
                    // The rigidbody is looked up only once and cached in the struct; planets
                    // without one are never moved.
                    m_elements[i].planetRigidBody = m_elements[i].planet.GetComponent<Rigidbody2D>();
                    if (m_elements[i].planetRigidBody == null)
                    {
                        continue;
                    }
                }
                Vector2 pos = m_elements[i].planetRigidBody.position;
                // Scaling does not change the Atan2 result, so this only feeds the angle read on
                // the next line.
                pos *= 1.0f / m_elements[i].distanceToSun;
                float angle = Mathf.Atan2(pos.y, pos.x);
                // Convert degree to radians.
                angle += m_elements[i].rotateSpeed * Time.deltaTime * Mathf.Deg2Rad;
                // The position is rebuilt from the angle and the stored distance, so the radius
                // cannot drift even if the body was pushed.
                m_elements[i].planet.transform.position = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * m_elements[i].distanceToSun + new Vector3(0.0f, 0.0f, depth_planet);
            }
        }
    }

    /// <summary>
    /// Runs every frame, even outside gameplay, so the motherbase label keeps tracking its name
    /// tag. The timers, orbit labels and clouds only update during gameplay.
    /// </summary>
    private void Update()
    {
        Vector3 screenpos = PlayerCamera.GetCamera().WorldToScreenPoint(motherBaseNameTagTransform.position);
        Vector3 worldPos = GenericUIManager.UICamera.ScreenToWorldPoint(screenpos);
        worldPos.z = 0.0f;
        m_motherbaseLabel.transform.position = worldPos;
        if (!m_motherbaseLabel.gameObject.activeSelf)
        {
            m_motherbaseLabel.SetActive(true);
        }

        if (MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
        {
            if (MainGameController.State == MainGameController.EState.UI)
            {
                // Only raises the timer, never lowers it, so a longer pause already set by a reset
                // survives.
                if (m_playerSurroundingSpawnerPauseTimer < PlayerSurrounding_SpawnerPauseAfterLanding)
                {
                    m_playerSurroundingSpawnerPauseTimer = PlayerSurrounding_SpawnerPauseAfterLanding;
                }
            }
            return;
        }

        m_playerSurroundingSpawnerPauseTimer -= Time.deltaTime;
        // The surrounding spawner stays paused while time remains. The boss spawner is enabled as
        // soon as its timer reaches zero, which is immediately unless a reset gave it a positive
        // start time.
        playerSurroundingSpawner.Paused = m_playerSurroundingSpawnerPauseTimer > 0.0f;
        m_bossSpawnerPauseTimer -= Time.deltaTime;
        bossSpawner.enabled = m_bossSpawnerPauseTimer <= 0.0f;

        // Bearing of the player as seen from this object; both the label placement and the clouds
        // use it.
        Vector3 playerDir = (PlayerShip.GetTransform().position - this.transform.position).normalized;
        float angle = Mathf.Atan2(playerDir.y, playerDir.x);

        // Tangent rotation for labels (bearing minus 90 degrees), flipped by 180 when it passes 90
        // either way so the text is never upside down. Player below the centre: -90 minus 90 gives
        // -180, which flips to 0.
        float diffAngle = angle - (Mathf.PI * 0.5f);
        bool diffLarge = Mathf.Abs(diffAngle) > (Mathf.PI * 0.5f);
        if (diffLarge)
        {
            diffAngle += Mathf.PI;
        }

        for (int i = 0; i < m_elements.Length; i++)
        {
            if (m_elements[i].planet == null)
            {
                continue;
            }
            if (m_elements[i].label == null)
            {
                continue;
            }

            // Labels are hidden while the screen is locked; hidden labels are skipped.
            m_elements[i].label.gameObject.SetActive(!MainGameController.IsScreenLocked);
            if (!m_elements[i].label.gameObject.activeSelf)
            {
                continue;
            }

            // The label goes on this orbit's ring where the line from the centre to the player
            // crosses it, not at the planet itself.
            Vector3 diff = playerDir * m_elements[i].distanceToSun;
            screenpos = PlayerCamera.GetCamera().WorldToScreenPoint(diff);
            worldPos = GenericUIManager.UICamera.ScreenToWorldPoint(screenpos);
            worldPos.z = 0.0f;
            m_elements[i].label.transform.position = worldPos;

            m_elements[i].label.transform.rotation = Quaternion.Euler(0, 0, diffAngle * Mathf.Rad2Deg);

            // Beyond 30 units from that ring point, the label is moved but keeps its previous
            // text.
            if ((PlayerShip.GetTransform().position - diff).sqrMagnitude > 30 * 30) 
            {
                continue;
            }

            float dis = (diff - m_elements[i].planet.transform.position).sqrMagnitude;

            // If the planet is within 8 units of the label point, the label is hidden, since the
            // planet itself is close by.
            m_elements[i].label.gameObject.SetActive(dis > 8 * 8);
            if (!m_elements[i].label.gameObject.activeSelf)
            {
                continue;
            }

            // The divisor is the label-to-planet distance, not this vector's length, but Atan2
            // ignores scale, so the bearing is still correct.
            Vector3 diffDir = (m_elements[i].planet.transform.position - transform.position) / Mathf.Sqrt(dis);
            float diffShipToPlanetAngle = Mathf.Atan2(diffDir.y, diffDir.x);

            // Right when the planet's bearing is counter-clockwise of the player's. It is inverted
            // on the upper half, where the label is not flipped. Player at 0 degrees and planet at
            // 30: DeltaAngle is 30, so right becomes true and is then inverted, giving "<<<"
            // before the name.
            bool right = Mathf.DeltaAngle(angle * Mathf.Rad2Deg, diffShipToPlanetAngle * Mathf.Rad2Deg) > 0;
            if (!diffLarge)
            {
                right = !right;
            }

            string result = m_elements[i].name;
            if (right)
            {
                result = result + ">>>";
            }
            else
            {
                result = "<<<" + result;
            }

            m_elements[i].label.text = result;
            m_elements[i].label.gameObject.SetActive(true);
        }

        UpdateCloud(playerDir);
    }

    /// <summary>
    /// Draws the orbit as a closed LineRenderer ring around the world origin. The step is 0.025
    /// radians, so ceil(2π / 0.025) = 252 points plus one closing vertex, 253 in all.
    /// </summary>
    private void DrawOrbits(GameObject planet, float radius)
    {
        const float distance = 0.025f;
        int size = Mathf.CeilToInt(360 * Mathf.Deg2Rad / distance);
        LineRenderer lr = planet.GetComponent<LineRenderer>();
        if (lr == null)
        {
            lr = planet.AddComponent<LineRenderer>();
        }
        if (OrbitsMat != null)
        {
            lr.material = OrbitsMat;
        }
        lr.SetWidth(0.1f, 0.1f);
        lr.SetVertexCount(size + 1);

        int counter = 0;
        for (float i = 0; i <= 360 * Mathf.Deg2Rad; i += distance)
        {
            float x = radius * Mathf.Cos(i);
            float y = radius * Mathf.Sin(i);
            var position = new Vector3(x, y, depth_Orbits);
            lr.SetPosition(counter, position);
            counter++;
        }
        // The closing vertex goes back to angle 0 so the ring closes, using the planet depth
        // instead of the ring depth.
        lr.SetPosition(counter, new Vector3(radius * Mathf.Cos(0), radius * Mathf.Sin(0), -depth_planet));
    }

    /// <summary>
    /// Builds the boundary from the same 252 angle steps as the orbit ring, at the edge radius plus
    /// edgeColliderRange. The points are in this object's local space; for example, edge 130 gives
    /// radius 135.
    /// </summary>
    private void DrawEdgeCollider()
    {
        EdgeCollider2D ed = GetComponent<EdgeCollider2D>();
        if (ed == null)
        {
            ed = gameObject.AddComponent<EdgeCollider2D>();
        }
        const float distance = 0.025f;
        int count = 0;
        // The array size must equal the number of loop passes, so the step here must stay the same
        // as the step used in the loop.
        Vector2[] points = new Vector2[Mathf.CeilToInt(360 * Mathf.Deg2Rad / distance)];
        for (float i = 0; i <= 360 * Mathf.Deg2Rad; i += distance)
        {
            float x = (GetEdgeRadius() + edgeColliderRange) * Mathf.Cos(i);
            float y = (GetEdgeRadius() + edgeColliderRange) * Mathf.Sin(i);
            points[count] = new Vector2(x, y);
            count++;
        }
        ed.points = points;
    }

    private Vector3 prevPlayerEuler = new Vector3();
    private const bool rotate = true;
    /// <summary>
    /// Clouds only move once the player is past the visible edge radius. Clouds outside the
    /// ±angleRange arc around the player's bearing are moved into the band the player is turning
    /// toward, using the previous bearing to find the direction of turning.
    /// </summary>
    private void UpdateCloud(Vector3 playerDir)
    {
        float edgeRadius = GetEdgeRadius();
        if (PlayerShip.GetTransform().position.sqrMagnitude >= GetVisibleEdgeRadius() * GetVisibleEdgeRadius())
        {
            // The euler that player is looking at.
            Vector3 eulerAngle = Quaternion.FromToRotation(Vector3.right, playerDir).eulerAngles;
            // FromToRotation for a direction exactly opposite to right can come out as a
            // 180-degree turn about Y; it is rewritten as a Z turn so the z angle stays
            // meaningful.
            if (eulerAngle == new Vector3(0, 180, 0))
            {
                eulerAngle = new Vector3(0, 0, 180);
            }
            // Handle 360 degree conversion.
            if (eulerAngle.z < 90 && prevPlayerEuler.z > 270)
            {
                prevPlayerEuler.z -= 360;
            }
            else if (eulerAngle.z > 270 && prevPlayerEuler.z < 90)
            {
                prevPlayerEuler.z += 360;
            }

            for (int i = 0; i < m_cloudList.Count; i++)
            {
                // Calculate angle between spawn direction's normalized and right.
                float spawnAngle = AngleSigned(Vector3.right, m_cloudList[i].transform.position.normalized, Vector3.forward);
                if (spawnAngle < 0)
                {
                    // Clamp to 0 ~ 360.
                    spawnAngle += 360;
                }

                // Handle 360 degree conversion.
                if (eulerAngle.z < 90 && spawnAngle > 270)
                {
                    spawnAngle -= 360;
                }
                else if (eulerAngle.z > 270 && spawnAngle < 90)
                {
                    spawnAngle += 360;
                }

                // If not in range, then spawn a new cloud.
                if (spawnAngle < eulerAngle.z - angleRange || spawnAngle > eulerAngle.z + angleRange)
                {
                    Quaternion randomRot;
                    // A zero previous bearing is treated as the first update: the cloud goes
                    // within ±10 degrees of the player's bearing.
                    if (prevPlayerEuler == Vector3.zero)
                    {
                        randomRot = Quaternion.Euler(eulerAngle + new Vector3(0, 0, UnityEngine.Random.Range(-10.0f, 10.0f)));
                    }
                    else
                    {
                        if (prevPlayerEuler.z < eulerAngle.z)
                        {
                            randomRot = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(prevPlayerEuler.z + angleRange, eulerAngle.z + angleRange)));
                        }
                        else if (prevPlayerEuler.z > eulerAngle.z)
                        {
                            randomRot = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(eulerAngle.z - angleRange, prevPlayerEuler.z - angleRange)));
                        }
                        else
                        {
                            // With no change in bearing, the whole update ends early, leaving the
                            // rest of the clouds and prevPlayerEuler unchanged.
                            return;
                        }
                    }
                    float scale = UnityEngine.Random.Range(minScale, maxScale);
                    m_cloudList[i].transform.localScale = new Vector3(scale, scale, scale);
                    // The cloud is placed at the edge radius ±5 around the sun, at the chosen
                    // bearing, pushed to z -5.
                    m_cloudList[i].transform.position = sun.transform.position + randomRot * Vector3.right * (edgeRadius + UnityEngine.Random.Range(minRange, maxRange)) + new Vector3(0, 0, zValue);
                    m_cloudList[i].SetActive(true);
                }
            }

            // Saved after the cloud loop so the next frame can tell which way the player turned.
            prevPlayerEuler = eulerAngle;
        }
    }
    
    /// <summary>
    /// Hides every label so none stays on the UI root while this system is disabled; Update
    /// activates the motherbase label again when it next runs.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < m_elements.Length; i++)
        {
            if (m_elements[i].label != null)
            {
                m_elements[i].label.gameObject.SetActive(false);
            }
        }
        if (m_motherbaseLabel != null)
        {
            m_motherbaseLabel.SetActive(false);
        }
    }

    /// <summary>
    /// Blue marks the edge radius and cyan the visible edge where cloud updates begin, both drawn
    /// at the world origin.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(Vector3.zero, GetEdgeRadius());

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(Vector3.zero, GetVisibleEdgeRadius());
    }

    
    public GameObject GetSun()
    {
        return sun;
    }

    public GameObject GetMotherBase()
    {
        return motherbase;
    }

    public Wormhole GetWormhole()
    {
        return wormhole;
    }

    public BossSpawner GetBossSpawner()
    {
        return bossSpawner;
    }

    /// <summary>
    /// Reads the last orbit only, so m_elements must not be empty and must be sorted by distance.
    /// Example: margin 30 and last orbit 100 give 130.
    /// </summary>
    public float GetEdgeRadius()
    {
        return edgeToTheFarestPlanet + m_elements[m_elements.Length - 1].distanceToSun;
    }
    
    /// <summary>
    /// With the default 50-unit detect range, an edge of 130 gives 80.
    /// </summary>
    public float GetVisibleEdgeRadius()
    {
        return GetEdgeRadius() - playerDetectRange;
    }

    public List<PlanetResource> GetAllPlanetResources()
    {
        return m_planetResourceList;
    }

    public List<RandomizePlanet> GetAllRandomizePlanets()
    {
        return m_randomizePlanetList;
    }

    public Color GetSolarSystemColor()
    {
        return m_solarSystemColor;
    }

    public BusinessmanManager.EBusinessmanType[] GetExecutiveSets()
    { 
        return m_executiveSets; 
    }

    /// <summary>
    /// Sums each planet's production over the shared resource list; with no planets it returns 0.
    /// </summary>
    public float GetSolarSystemProduction()
    {
        float production = 0.0f;
        for (int i = 0; i < m_planetResourceList.Count; i++)
        {
            production += m_planetResourceList[i].GetProduction();
        }
        return production;
    }

    public int GetSolarSystemExtractorAmount()
    {
        int extractorAmount = 0;
        for (int i = 0; i < m_planetResourceList.Count; i++)
        {
            extractorAmount += m_planetResourceList[i].GetTotalExtractorCount();
        }
        return extractorAmount;
    }

    /// <summary>
    /// Signed angle in degrees from one vector to another about the given axis, in the range -180
    /// to 180. Right to up about forward: the cross product is forward, so dot 1 against dot 0
    /// gives Atan2(1, 0) = 90.
    /// </summary>
    public static float AngleSigned(Vector3 from, Vector3 to, Vector3 roatationAxis)
    {
        float result = Mathf.Atan2(Vector3.Dot(roatationAxis, Vector3.Cross(from, to)), Vector3.Dot(from, to)) * Mathf.Rad2Deg;
        return result;
    }

    /// <summary>
    /// Counted down in Update while in gameplay; the surrounding spawner is paused while it stays
    /// above zero.
    /// </summary>
    private float m_playerSurroundingSpawnerPauseTimer; // NOTE: Used for resetting.

    // NOTE: This is called when -Driving- all the way to another destination(planet/ship).
    public void ResetPlayerSurroundingSpawner(float startPauseTime)
    {
        // The timer is set before the spawner is enabled or reset, so the spawner starts out
        // paused for startPauseTime.
        m_playerSurroundingSpawnerPauseTimer = startPauseTime;

        if (!playerSurroundingSpawner.enabled)
        {
            playerSurroundingSpawner.enabled = true;
        }
        else
        {
            playerSurroundingSpawner.Reset();
        }
    }

    public void ClearSurroundingSpawners()
    {
        playerSurroundingSpawner.ClearSpawnList();
    }

    /// <summary>
    /// Counted down in Update; the boss spawner is enabled once it reaches zero or below.
    /// </summary>
    private float m_bossSpawnerPauseTimer; // NOTE: Used for resetting.

    // NOTE: This is called when -Driving- all the way to another destination(planet/ship).
    public void ResetBossSpawner(float startPauseTime)
    {
        // Only a disabled boss spawner gets the start pause. An enabled one gets a zero timer and
        // stays enabled, and both cases reset the spawner.
        if (!bossSpawner.enabled)
        {
            m_bossSpawnerPauseTimer = startPauseTime;
            bossSpawner.Reset();
        }
        else
        {
            m_bossSpawnerPauseTimer = 0.0f;
            bossSpawner.Reset();
        }
        
    }
}
