using UnityEngine;

/// <summary>
/// Marks a node of the aircraft whose path GAircraft draws as a trail; the runtime fields are
/// filled by GAircraft's node pass.
/// </summary>
public class GTrail : MonoBehaviour
{
	public enum TTrailMode { off, always }

	public string surfaceId = "";
	public string materialName = "";
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public float startWidth = 0.1f;
	public float endWidth = 0.1f;
	public TTrailMode mode = TTrailMode.always;

	[System.NonSerialized] public int surfaceId_int;
	[System.NonSerialized] public LineRenderer lineRenderer;
	[System.NonSerialized] public Vector3[] linePoints;
	[System.NonSerialized] public bool[] linePointsEnabled;

	/// <summary>
	/// A mode name in any case; an unknown name turns the trail off.
	/// </summary>
	public static TTrailMode toTTrailMode(string mode)
	{
		TTrailMode result;
		return System.Enum.TryParse(mode, true, out result) ? result : TTrailMode.off;
	}

	public static string fromTTrailMode(TTrailMode mode)
	{
		return mode.ToString();
	}
}

/// <summary>
/// A trail given by a node's name ("..._trail_key=value_..."), with the same settings as GTrail.
/// </summary>
public class LabeledSurfaceTrailDesc
{
	public GameObject gameObject;
	public string surfaceId = "";
	public string materialName = "";
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public float startWidth = 0.1f;
	public float endWidth = 0.1f;
	public GTrail.TTrailMode mode = GTrail.TTrailMode.always;
	public int surfaceId_int;
	public LineRenderer lineRenderer;
	public Vector3[] linePoints;
	public bool[] linePointsEnabled;
}

/// <summary>
/// A surface of the aircraft that trails can name by its id.
/// </summary>
public class GSurface : MonoBehaviour
{
	public string id = "";
}

/// <summary>
/// A surface given by a node's name ("..._surface_id=value_...").
/// </summary>
public class LabeledSurfaceDesc
{
	public string id;
	public GameObject gameObject;
}
