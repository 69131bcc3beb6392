/*
 * One selectable planet entry in the map row. Selecting it pushes its Index into the map manager's
 * CurrentPlanetIndex and shows its core object. UpdatePlanetInfo copies size, surface look and
 * atmosphere from the matching planet in the given system, or shows a placeholder when it is
 * unexplored, then refreshes the tracked icon. DrawOrbits traces a circle around the sun, and
 * Tracked shows the icon with a distance or generic label.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SolarSystemMap_PlanetItem : NB_UIButton {

    [SerializeField]
    private SolarSystemMapUIManager solarMapUI;

    [Header("Size of planet")]
    [SerializeField]
    private float planetMinScale = 0.5f;
    [SerializeField]
    private float planetMaxScale = 2f;

    [Header("Sun Or Planet")]
    [SerializeField]
    private bool m_isPlanet;
    [SerializeField]
    private LineRenderer m_lineRenderer;

    

    [Header("Unknown planet")]
    [SerializeField]
    private GameObject m_unknownPlanetRoot;

    [Header("Known planet")]
    [SerializeField]
    private GameObject m_knownPlanetRoot;
    [SerializeField]
    private Renderer m_planetRenderer;
    [SerializeField]
    private Renderer m_atmosphereRenderer;
    [SerializeField] private GameObject m_core;

    [Header("TrackedIcon")]
    [SerializeField]
    private GameObject m_trackedIcon;
    [SerializeField]
    private UILabel m_trackedDistLabel;

    /// <summary>
    /// -1 until UpdatePlanetInfo assigns the planet index.
    /// </summary>
    private int m_index = -1;
    public int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
        }
    }
    

    public override void OnSelect(bool selected)
    {
        base.OnSelect(selected);
        if (selected)
        {
            // The manager's setter ignores an unchanged index, so reselecting the same item does
            // not move anything.
            solarMapUI.CurrentPlanetIndex = Index;
        }
        m_core.SetActive(selected);
    }

    public void UpdatePlanetInfo(int solarsystemIndex, int planetIndex)
    {        
        Index = planetIndex;
        PlanetResource planetResource = SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllPlanetResources()[planetIndex];

        float planetSize = planetResource.transform.localScale.x;
        // Assumes source scales from 0 to 10. A scale of 5 gives 0.5 + 0.5 * 1.5 = 1.25.
        planetSize = planetMinScale + (planetSize / 10) * (planetMaxScale - planetMinScale);

        if (SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllPlanetResources()[planetIndex].PlanetExplored)
        {
            m_unknownPlanetRoot.SetActive(false);
            m_knownPlanetRoot.SetActive(true);
            m_knownPlanetRoot.transform.localScale = new Vector3(planetSize, planetSize, planetSize);
            // Values are read from the source's shared material and written to
            // m_planetRenderer.material, which Unity copies per renderer, so changes stay on this
            // item.
            Material planetMaterial = SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllPlanetResources()[planetIndex].GetComponent<Renderer>().sharedMaterial;
            m_planetRenderer.material.SetTexture("_SurfaceTex", planetMaterial.GetTexture("_SurfaceTex"));
            m_planetRenderer.material.SetColor("_SurfaceColor", planetMaterial.GetColor("_SurfaceColor"));
            m_planetRenderer.material.SetTexture("_ContinentTex", planetMaterial.GetTexture("_ContinentTex"));
            m_planetRenderer.material.SetColor("_ContinentColor", planetMaterial.GetColor("_ContinentColor"));
            m_planetRenderer.material.SetTexture("_CloudTex", planetMaterial.GetTexture("_CloudTex"));
            m_planetRenderer.material.SetColor("_CloudColor", planetMaterial.GetColor("_CloudColor"));
            m_planetRenderer.material.SetTextureScale("_ContinentTex", planetMaterial.GetTextureScale("_ContinentTex"));
            m_planetRenderer.material.SetTextureScale("_CloudTex", planetMaterial.GetTextureScale("_CloudTex"));
            // Atmosphere visibility and rotation are read from GetAllRandomizePlanets at the same
            // planet index.
            if (SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllRandomizePlanets()[planetIndex].GetAtmosphereRenderer().gameObject.activeSelf)
            {
                m_atmosphereRenderer.gameObject.SetActive(true);
                m_atmosphereRenderer.transform.rotation = SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllRandomizePlanets()[planetIndex].GetAtmosphereRenderer().transform.rotation;
                m_atmosphereRenderer.material.SetColor("_Color", planetMaterial.GetColor("_SurfaceColor"));
                m_atmosphereRenderer.material.SetColor("_TintColor", planetMaterial.GetColor("_SurfaceColor"));
            }
            else
            {
                m_atmosphereRenderer.gameObject.SetActive(false);
            }

        }
        else
        {
            m_unknownPlanetRoot.SetActive(true);
            m_knownPlanetRoot.SetActive(false);
            m_unknownPlanetRoot.transform.localScale = new Vector3(planetSize, planetSize, planetSize);
        }

        // The icon shows only for the radar's tracked index in the current system.
        Tracked(solarsystemIndex == SolarSystemManager.CurrentSolarSystemIndex && RadarManager.TrackedPlanetIndex == planetIndex);
    }

    /// <summary>
    /// Steps 0.05 rad around the circle: ceil(2π / 0.05) = 126 points from angles 0 to 6.25, plus
    /// one closing point back at angle 0 at index 126.
    /// </summary>
    public void DrawOrbits(Vector3 center, float radius)
    {
        float theta = 0.05f;
        int totalVertex = Mathf.CeilToInt((2 * Mathf.PI) / theta);
        m_lineRenderer.SetWidth(0.01f, 0.01f);
        m_lineRenderer.SetVertexCount(totalVertex + 1);
        int i = 0;
        for (float theta2 = 0; theta2 <= 2 * Mathf.PI; theta2 += theta)
        {
            float x = radius * Mathf.Cos(theta2);
            float y = radius * Mathf.Sin(theta2);

            Vector3 pos = new Vector3(x, y, 0.1f);
            m_lineRenderer.SetPosition(i, center + pos);
            i++;
        }
        
        m_lineRenderer.SetPosition(i, center + new Vector3(radius * Mathf.Cos(0), radius * Mathf.Sin(0), -1));
    }

    /// <summary>
    /// Reads the planet position from the current system, not the shown one, so it has to be called
    /// with true only for the current system. Both callers in this code keep to that.
    /// </summary>
    public void Tracked(bool tracked)
    {
        m_trackedIcon.SetActive(tracked);

        if(tracked)
        {
            Vector3 trackedPlanetPos = SolarSystemManager.CurrentSolarSystem.GetAllPlanetResources()[Index].transform.position;
            float distance = (trackedPlanetPos - PlayerShip.GetTransform().position).magnitude;

            // With the DistanceToPlanet upgrade the label shows the distance to one decimal, for example
            // "12.3". Otherwise it shows a generic tracked label.
            m_trackedDistLabel.text = RadarManager.RadarUpgrades[(int)RadarManager.RadarUpgradeType.DistanceToPlanet] > 0f ? distance.ToString("0.0") : Localization.Get("_SSUI_TRACKED");
        }
        
    }
}
