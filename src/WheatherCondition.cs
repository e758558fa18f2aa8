/*
 * Sets up the scene's weather at start from GameManager's level flags. Rain, snow and night each
 * enable their object, set this object's Skybox material and dim the sun. Later checks overwrite
 * earlier ones, so rain together with night gives intensity 0.1 and the night sky.
 */
using UnityEngine;

public class WheatherCondition : MonoBehaviour
{
    public Material skyrain;
    public Material skysnow;
    public Material skynight;

    public GameObject rainGO;
    public GameObject lightningGO;
    public GameObject snowGO;
    public GameObject farGO;
    public Light sunLight;
    // Use this for initialization


    void Start()
    {
        if (Singleton<GameManager>.Instance.RainStatus)
        {
            rainGO.SetActive(true);
            GetComponent<Skybox>().material = skyrain;
            sunLight.intensity = 0.3f;
        }
        if (Singleton<GameManager>.Instance.SnowStatus)
        {
            snowGO.SetActive(true);
            GetComponent<Skybox>().material = skysnow;
            sunLight.intensity = 0.5f;
        }
        if (Singleton<GameManager>.Instance.NightStatus)
        {
            farGO.SetActive(true);
            sunLight.intensity = 0.1f;
            GetComponent<Skybox>().material = skynight;
        }
        // Lightning only enables its object, so it combines with any other condition.
        if (Singleton<GameManager>.Instance.LightningStatus)
        {
            lightningGO.SetActive(true);
        }
        
    }

}
