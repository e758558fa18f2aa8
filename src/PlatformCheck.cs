using UnityEngine;

public class PlatformCheck : MonoBehaviour {

    public string helicopterTag;

    // Use this for initialization
    void Start()
    {
        // An empty tag field from the Inspector is an empty string, not null, so both get the
        // default.
        if (string.IsNullOrEmpty(helicopterTag))
        {
            helicopterTag = "Helicopter";
        }
    }
    void OnTriggerEnter(Collider other) {
        if (other.tag == helicopterTag)
        {
            Singleton<GameManager>.Instance.GameFinish = true;
        }

    

    }
}
