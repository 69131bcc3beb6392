/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayAchivementManager : MonoBehaviour
{
}
