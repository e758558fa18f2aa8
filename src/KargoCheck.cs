/*
 * Sets GameOver when this object drops more than 3 units below the object tagged TasimaTablasi.
 * The check runs only while the run is started, and never if no tagged object existed at Start.
 */
using UnityEngine;

public class KargoCheck : MonoBehaviour
{



    private GameObject myHeliTabla;

    void Start()
    {

        if (GameObject.FindWithTag("TasimaTablasi"))
        {
            myHeliTabla = GameObject.FindWithTag("TasimaTablasi");
        }
    }

    void LateUpdate()
    {

        if (myHeliTabla)
        {
            if (Singleton<GameManager>.Instance.GameStart)
            {
                if (transform.position.y < myHeliTabla.transform.position.y - 3)
                {
                    Singleton<GameManager>.Instance.GameOver = true;
                }
            }
        }
    }

}
