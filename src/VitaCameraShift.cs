/*
 * Holds references to a camera, its script, an orthographic-size tween and a screen size value,
 * and removes itself from its GameObject on its first Update.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine;
using SonyVitaSavedGames;

public class VitaCameraShift : MonoBehaviour
{
    public Camera m_PlayerCamera;
    public PlayerCamera m_PlayerCameraScript;
    public TweenOrthoSize m_TweenOrthoSize;
    public float m_VitaScreenSize = 10.5f;

    private float m_TimeTillDeath = 20;

    // Use this for initialization
    void Start()
    {
        m_TimeTillDeath += Time.time;
    }

    // Update is called once per frame
    void Update()
    {
		Destroy(this);
        if (Time.time > m_TimeTillDeath)
        {
            Destroy(this);
        }

    }




}
