// Stands in for the GUI animation package: moving an element in shows it, moving it out hides it.
using UnityEngine;

public enum eGUIMove { Self, SelfAndChildren }

public class GEAnimSystem : MonoBehaviour
{
    public bool m_AutoAnimation;

    /// <summary>The scene's animation system, created when there is none.</summary>
    public static GEAnimSystem Instance =>
        FindObjectOfType<GEAnimSystem>() ?? new GameObject("GEAnimSystem").AddComponent<GEAnimSystem>();
}

public class GEAnim : MonoBehaviour
{
    void Start()
    {
        if (GEAnimSystem.Instance.m_AutoAnimation) MoveIn(eGUIMove.SelfAndChildren);
    }

    public void MoveIn(eGUIMove move) => Move(move, true);
    public void MoveOut(eGUIMove move) => Move(move, false);

    void Move(eGUIMove move, bool show)
    {
        if (move == eGUIMove.SelfAndChildren)
            foreach (Transform child in transform) child.gameObject.SetActive(show);
        gameObject.SetActive(show);
    }
}
