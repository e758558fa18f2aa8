using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The object's name must be its level number; level n unlocks once level n-1 has been completed.
/// </summary>
public class LockLevel : MonoBehaviour {


       public GameObject kilit;
    private int highScore;

    void OnEnable()
    {
        if (PlayerPrefs.GetInt("lastLevelCompleted") >= int.Parse(name) - 1)
        {
            
            gameObject.GetComponent<Button>().interactable = true;
            
            if (kilit)
            {
                kilit.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The level button's click: saves this level as the one to play and opens the game.
    /// </summary>
    public void LevelClicked()
    {
        PlayerPrefs.SetInt("CurrentLevel", int.Parse(name));
        Application.LoadLevel("game");
    }
}
