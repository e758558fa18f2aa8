/*
 * Hides the next-level button once lastLevelCompleted reaches GameManager's TotalLevel.
 */
using UnityEngine;

public class NextLevelCtrl : MonoBehaviour {
    
    void OnEnable()
    {
	    if (PlayerPrefs.GetInt("lastLevelCompleted") >= Singleton<GameManager>.Instance.TotalLevel)
        {
            gameObject.SetActive(false);
        }
	}
}
