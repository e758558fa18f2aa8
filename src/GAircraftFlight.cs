using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public enum TAxisSource { unity, user }
public enum TSensivityChannel { none, elevator, ailerons, rudder }

/// <summary>
/// The settings and state that GAircraft.cs reads, and the flight itself: the node passes at
/// start, then each physics step the input, the kinetics, the rotor's forces, the trails and the
/// values the flight display shows.
/// </summary>
public partial class GAircraft : MonoBehaviour
{
	// Settings
	
	public Slider gazSlider;
	public bool initializeLineRenderersHold = true;
	public int surfacetrails_points = 20;
	public float globalSimulationScale = 1f;
	public Vector3 kineticsInertiaTensor;
	public Vector3 kineticsInertiaTensorScale = new Vector3(1f,1f,1f);
	public Vector3 kineticsMassRedistribution = new Vector3(1f,1f,1f);
	public TAxisSource inputThrottleSource;
	public TAxisSource inputThrottleAfterburnerSource;
	public string inputElevatorSourceUnityAxis = "Vertical";
	public string inputAileronsSourceUnityAxis = "Horizontal";
	public float inputSensivity = 1f;
	public float inputSensivityCoefficientSpeed = 1f;
	public float inputElevatorSensivityCoefficientSpeed = 1f;
	public float inputAileronsSensivityCoefficientSpeed = 1f;
	public float inputRudderSensivityCoefficientSpeed = 1f;
	public float inputSensivityCoefficientSpeedLimit = 0.25f;
	public float inputThrottleGlobalSmoothFilter = 1f;
	public float inputThrottleKeySmoothFilter = 1f;
	public float inputElevatorGlobalSmoothFilter = 1f;
	public float inputAileronsGlobalSmoothFilter = 1f;
	public float inputRudderGlobalSmoothFilter = 1f;
	public float inputElevatorTrim;
	public float inputAileronsTrim;
	public float inputRudderTrim;
	public float inputThrottleReverseMultiplier = -1f;
	public float inputThrottleAfterburnerMultiplier = 2f;
	public float inputThrottleNitroMultiplier = 3f;
	public float inputThrottleNitroTime = 5f;
	public float inputThrottleNitroFilter = 0.1f;
	public int inputThrottleNitroCount = 5;
	// Rotor thrust at full throttle and torque at full deflection (N, N m), air drag per m/s,
	// wind (m/s) and the impact speed (m/s) above which the aircraft crashes.
	public float thrust = 10f;
	public float torque = 4f;
	public float drag = 2f;
	public Vector3 wind;
	public float crashSpeed = 5f;
	
	// State
	
	public bool isCrashed;
	public float speed;
	public float inputThrottle_output;
	public float inputElevator_output;
	public float inputAilerons_output;
	public float inputRudder_output;
	float inputThrottle_internal, inputThrottle_internal2;
	float kThrottle_rev, kThrottle_aft, kThrottle_ntr, kThrottle_ntr_time, kThrottle_ntr_multiplier = 1f;
	float hor_value, vert_value, add_value, downup_value, leftright_value;
	GSurface[] surfaces;
	int surfaces_count;
	LabeledSurfaceDesc[] labeled_surfaces;
	int labeled_surfaces_count;
	GTrail[] surfacetrails;
	int surfacetrails_count;
	LabeledSurfaceTrailDesc[] labeled_surfacetrails;
	int labeled_surfacetrails_count;
	float body_min_x, body_max_x, body_min_y, body_max_y, body_min_z, body_max_z;
	float tmp_x2, tmp_y2, tmp_z2;
	Vector3 kineticsInertiaTensor_original, kineticsInertiaTensor_lastValue, kineticsInertiaTensor_tmp;
	
	void Start()
	{
		surfaces = new GSurface[100];
		surfaces_count = 0;
		labeled_surfaces = new LabeledSurfaceDesc[100];
		labeled_surfaces_count = 0;
		body_min_x = body_max_x = body_min_y = body_max_y = body_min_z = body_max_z = 0f;
		FindNodes(gameObject, 0);
		FindNodes2ndPass(gameObject, 0);
		StartKinetics();
	}
	
	/// <summary>
	/// First pass: the surface tables, and the body box from the nodes' positions in the
	/// aircraft's frame.
	/// </summary>
	void FindNodes(GameObject target,int repeat)
	{
		GameObject go;
		GSurface gsurface;
		for(int i=0;i<target.transform.childCount;i++)
		{
			go=target.transform.GetChild(i).gameObject;
			if(go.activeSelf)
			{
				Vector3 p = Quaternion.Inverse(transform.rotation) * (go.transform.position - transform.position);
				body_min_x = Mathf.Min(body_min_x, p.x);
				body_max_x = Mathf.Max(body_max_x, p.x);
				body_min_y = Mathf.Min(body_min_y, p.y);
				body_max_y = Mathf.Max(body_max_y, p.y);
				body_min_z = Mathf.Min(body_min_z, p.z);
				body_max_z = Mathf.Max(body_max_z, p.z);
				gsurface = (GSurface)go.GetComponent("GSurface");
				if(gsurface!=null)
				{
					if(surfaces_count<100) surfaces[surfaces_count++] = gsurface;
				}
				else if(go.name.Contains("_surface_") && labeled_surfaces_count<100)
				{
					labeled_surfaces[labeled_surfaces_count] = new LabeledSurfaceDesc();
					labeled_surfaces[labeled_surfaces_count].gameObject = go;
					labeled_surfaces[labeled_surfaces_count].id = ReplaceStringIgnoreCase(go.name, "id", "");
					labeled_surfaces_count++;
				}
				if(repeat<10)
				{
					FindNodes(go, repeat+1);
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		ProcessInput();
		ProcessKinetics();
		Rigidbody body = gameObject.rigidbody;
		body.AddForce(transform.up * (inputThrottle_output * kThrottle_ntr_multiplier * thrust));
		// Pulling back (elevator over 0.5) raises the nose, right ailerons roll right, right
		// rudder turns right.
		body.AddRelativeTorque(new Vector3(0.5f - inputElevator_output, inputRudder_output - 0.5f, 0.5f - inputAilerons_output) * torque);
		body.AddForce((wind - body.velocity) * drag);
		speed = body.velocity.magnitude;
		
		for(int i=0;i<surfacetrails_count;i++)
		{
			RecordTrail(surfacetrails[i].transform, surfacetrails[i].mode, surfacetrails[i].linePoints, surfacetrails[i].linePointsEnabled, surfacetrails[i].lineRenderer);
		}
		for(int i=0;i<labeled_surfacetrails_count;i++)
		{
			RecordTrail(labeled_surfacetrails[i].gameObject.transform, labeled_surfacetrails[i].mode, labeled_surfacetrails[i].linePoints, labeled_surfacetrails[i].linePointsEnabled, labeled_surfacetrails[i].lineRenderer);
		}
		
		GameManager manager = Singleton<GameManager>.Instance;
		RaycastHit hit;
		manager.Speed = Mathf.RoundToInt(speed * 3.6f);
		manager.Height = Mathf.RoundToInt(transform.position.y);
		manager.Ground = Physics.Raycast(transform.position, -Vector3.up, out hit) ? Mathf.RoundToInt(hit.distance) : 99999;
		manager.Wind = Mathf.RoundToInt(wind.magnitude * 3.6f);
	}
	
	/// <summary>
	/// The node's position becomes the newest point; the line is drawn through the points filled
	/// so far.
	/// </summary>
	void RecordTrail(Transform node, GTrail.TTrailMode mode, Vector3[] points, bool[] enabled, LineRenderer line)
	{
		if(mode!=GTrail.TTrailMode.always) return;
		int count = 1;
		for(int j=points.Length-1;j>0;j--)
		{
			points[j] = points[j-1];
			enabled[j] = enabled[j-1];
			if(enabled[j]) count++;
		}
		points[0] = node.position;
		enabled[0] = true;
		line.SetVertexCount(count);
		for(int j=0;j<count;j++)
		{
			line.SetPosition(j, points[j]);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(collision.relativeVelocity.magnitude>crashSpeed) isCrashed = true;
	}
	
	/// <summary>
	/// Stops the motor after the win: slider and throttle back to zero, so the rotor gives no
	/// thrust.
	/// </summary>
	public void MotorFun()
	{
		gazSlider.value = 0f;
		inputThrottle_internal = inputThrottle_internal2 = inputThrottle_output = 0f;
		kThrottle_rev = kThrottle_aft = kThrottle_ntr = kThrottle_ntr_time = 0f;
	}
	
	/// <summary>
	/// The value of a "key=value" part of a node's name, parts split on '_' and the key compared
	/// whole, ignoring case; current when the key is absent.
	/// </summary>
	string ReplaceStringIgnoreCase(string name,string key,string current)
	{
		foreach(string part in name.Split('_'))
		{
			int equals = part.IndexOf('=');
			if(equals>0 && string.Compare(part.Substring(0,equals), key, System.StringComparison.OrdinalIgnoreCase)==0) return part.Substring(equals+1);
		}
		return current;
	}
	
	float ReplaceFloatIgnoreCase(string name,string key,float current)
	{
		float value;
		return float.TryParse(ReplaceStringIgnoreCase(name, key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : current;
	}
	
	void log(string message)
	{
		Debug.Log(message);
	}
}
