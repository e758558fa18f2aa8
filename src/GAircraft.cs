/*
 * Sets up the aircraft's trail line renderers from its child objects, keeps the rigidbody inertia
 * tensor scaled by body extents and mass redistribution, and turns tilt, joystick and slider input
 * into smoothed throttle and control-surface outputs centred on 0.5. FindNodes2ndPass walks the
 * child hierarchy recursively and fills two fixed arrays of 100 entries that the calling object
 * shares across the recursion. StartKinetics seeds the tensor fields that ProcessKinetics later
 * reads, so it must run first, and ProcessKinetics also needs the body_min/body_max extents to be
 * set. ProcessInput counts its nitro timer down by Time.fixedDeltaTime on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public partial class GAircraft : MonoBehaviour
{
	// Start & Updates
	
	void FindNodes2ndPass(GameObject target,int repeat)
	{
		// Only the top-level call (repeat 0) resets the arrays and counters, so recursive calls
		// append to the same lists and the whole subtree ends up in one set.
		if(repeat==0)
		{
			surfacetrails = new GTrail[100];
			surfacetrails_count = 0;
			labeled_surfacetrails = new LabeledSurfaceTrailDesc[100];
			labeled_surfacetrails_count = 0;
		}
		GameObject go;
		GTrail gtrail;
		for(int i=0;i<target.transform.childCount;i++)
		{
			go=target.transform.GetChild(i).gameObject;
			// An inactive child is skipped together with its whole subtree, because the recursive
			// call sits inside this check.
			if(go.activeSelf)
			{
				gtrail = (GTrail)go.GetComponent("GTrail");
				if(gtrail!=null)
				{
					// When initializeLineRenderersHold is false, or 100 trails are already stored,
					// the object is still logged but not recorded.
					if(initializeLineRenderersHold && surfacetrails_count<100)
					{
						surfacetrails[surfacetrails_count] = gtrail;
						// The loop does not stop at a match, so if several surfaces share an id
						// the last index wins, and if none match surfaceId_int keeps its previous
						// value.
						for(int j=0;j<surfaces_count;j++)
						{
							if(surfacetrails[surfacetrails_count].surfaceId.CompareTo( surfaces[j].id )==0)
							{
								surfacetrails[surfacetrails_count].surfaceId_int = j;
							}
						}
						
						if(go.GetComponent("LineRenderer")==null) go.AddComponent("LineRenderer");
						surfacetrails[surfacetrails_count].lineRenderer = (LineRenderer)go.GetComponent("LineRenderer");
						// Each trail gets point buffers of surfacetrails_points entries, and every
						// point starts disabled.
						surfacetrails[surfacetrails_count].linePoints = new Vector3[surfacetrails_points];
						surfacetrails[surfacetrails_count].linePointsEnabled = new bool[surfacetrails_points];
						for(int j=0;j<surfacetrails_points;j++)
						{
							surfacetrails[surfacetrails_count].linePointsEnabled[j] = false;
						}
						if(go.GetComponent("LineRenderer")!=null)
						{
							Shader shader;
							Material material;
							// A shader of that name is tried first, then a Resources asset of that
							// name. If neither is found, the renderer keeps whatever material it
							// already had.
							if((shader = Shader.Find(surfacetrails[surfacetrails_count].materialName))!=null)
							{
								surfacetrails[surfacetrails_count].lineRenderer.material = material = new Material(shader);
							}
							else if((material = (Material)Resources.Load(surfacetrails[surfacetrails_count].materialName))!=null)
							{
								surfacetrails[surfacetrails_count].lineRenderer.material = material;
							}
							shader = null;
							material = null;
							// Repeats the texture once per point along the line; for example, 50
							// points give a scale of (50,1).
							surfacetrails[surfacetrails_count].lineRenderer.material.mainTextureScale = new Vector2(surfacetrails_points,1);
							surfacetrails[surfacetrails_count].lineRenderer.SetColors(surfacetrails[surfacetrails_count].startColor,surfacetrails[surfacetrails_count].endColor);
							// Widths are multiplied by globalSimulationScale; for example,
							// startWidth 0.2 at scale 10 gives a width of 2.
							surfacetrails[surfacetrails_count].lineRenderer.SetWidth(surfacetrails[surfacetrails_count].startWidth*globalSimulationScale,surfacetrails[surfacetrails_count].endWidth*globalSimulationScale);
						}
						surfacetrails_count++;
					}					
					log(go.name+" has GTrail");
				}
				else if(go.name.Contains("_trail_"))
				{
					// Objects without a GTrail but with "_trail_" in their name are configured
					// from key/value settings written into the name itself.
					log(go.name+" has <Labeled>Surface");
					if(initializeLineRenderersHold && labeled_surfacetrails_count<100)
					{
						labeled_surfacetrails[labeled_surfacetrails_count] = new LabeledSurfaceTrailDesc();
						labeled_surfacetrails[labeled_surfacetrails_count].gameObject = go;

						// Each lookup receives the current value, and the generic keys are read
						// before the specific ones, so startWidth/endWidth and materialName
						// override width and material when the name contains both.
						labeled_surfacetrails[labeled_surfacetrails_count].startWidth = ReplaceFloatIgnoreCase(go.name, "width", labeled_surfacetrails[labeled_surfacetrails_count].startWidth);
						labeled_surfacetrails[labeled_surfacetrails_count].endWidth = ReplaceFloatIgnoreCase(go.name, "width", labeled_surfacetrails[labeled_surfacetrails_count].endWidth);
						labeled_surfacetrails[labeled_surfacetrails_count].startWidth = ReplaceFloatIgnoreCase(go.name, "startWidth", labeled_surfacetrails[labeled_surfacetrails_count].startWidth);
						labeled_surfacetrails[labeled_surfacetrails_count].endWidth = ReplaceFloatIgnoreCase(go.name, "endWidth", labeled_surfacetrails[labeled_surfacetrails_count].endWidth);
						// The mode goes through a string using GTrail's converters, so it can be
						// parsed from the name like the other settings.
						labeled_surfacetrails[labeled_surfacetrails_count].mode = GTrail.toTTrailMode( ReplaceStringIgnoreCase(go.name, "mode", GTrail.fromTTrailMode(labeled_surfacetrails[labeled_surfacetrails_count].mode)));
						labeled_surfacetrails[labeled_surfacetrails_count].materialName = ReplaceStringIgnoreCase(go.name, "material", labeled_surfacetrails[labeled_surfacetrails_count].materialName);
						labeled_surfacetrails[labeled_surfacetrails_count].materialName = ReplaceStringIgnoreCase(go.name, "materialName", labeled_surfacetrails[labeled_surfacetrails_count].materialName);
						labeled_surfacetrails[labeled_surfacetrails_count].surfaceId = ReplaceStringIgnoreCase(go.name, "surfaceId", labeled_surfacetrails[labeled_surfacetrails_count].surfaceId);
						
						for(int k=0;k<surfaces_count;k++)
						{
							if(labeled_surfacetrails[labeled_surfacetrails_count].surfaceId.CompareTo( surfaces[k].id )==0)
							{
								labeled_surfacetrails[labeled_surfacetrails_count].surfaceId_int = k;
							}
						}
						// This search runs after the surfaces search, so a match among
						// labeled_surfaces overwrites any index found there, and the stored index
						// then counts into labeled_surfaces.
						for(int k=0;k<labeled_surfaces_count;k++)
						{
							if(labeled_surfacetrails[labeled_surfacetrails_count].surfaceId.CompareTo( labeled_surfaces[k].id )==0)
							{
								labeled_surfacetrails[labeled_surfacetrails_count].surfaceId_int = k;
							}
						}
						if(go.GetComponent("LineRenderer")==null) go.AddComponent("LineRenderer");
						labeled_surfacetrails[labeled_surfacetrails_count].lineRenderer = (LineRenderer)go.GetComponent("LineRenderer");
						labeled_surfacetrails[labeled_surfacetrails_count].linePoints = new Vector3[surfacetrails_points];
						labeled_surfacetrails[labeled_surfacetrails_count].linePointsEnabled = new bool[surfacetrails_points];
						for(int j=0;j<surfacetrails_points;j++)
						{
							labeled_surfacetrails[labeled_surfacetrails_count].linePointsEnabled[j] = false;
						}
						if(go.GetComponent("LineRenderer")!=null)
						{
							Shader shader;
							Material material;
							if((shader = Shader.Find(labeled_surfacetrails[labeled_surfacetrails_count].materialName))!=null)
							{
								labeled_surfacetrails[labeled_surfacetrails_count].lineRenderer.material = material = new Material(shader);
							}
							else if((material = (Material)Resources.Load(labeled_surfacetrails[labeled_surfacetrails_count].materialName))!=null)
							{
								labeled_surfacetrails[labeled_surfacetrails_count].lineRenderer.material = material;
							}
							shader = null;
							material = null;
							labeled_surfacetrails[labeled_surfacetrails_count].lineRenderer.material.mainTextureScale = new Vector2(surfacetrails_points,1);
							labeled_surfacetrails[labeled_surfacetrails_count].lineRenderer.SetColors(labeled_surfacetrails[labeled_surfacetrails_count].startColor,labeled_surfacetrails[labeled_surfacetrails_count].endColor);
							labeled_surfacetrails[labeled_surfacetrails_count].lineRenderer.SetWidth(labeled_surfacetrails[labeled_surfacetrails_count].startWidth*globalSimulationScale,labeled_surfacetrails[labeled_surfacetrails_count].endWidth*globalSimulationScale);
						}
						labeled_surfacetrails_count++;
					}
				}
				// Children are scanned at repeat 0 through 10, which covers eleven levels below
				// the starting object.
				if(repeat<10)
				{
					FindNodes2ndPass(go, repeat+1);
				}
			}
		}
	}
	
	
	
	void StartKinetics()
	{
		// A zero tensor counts as unset; the rigidbody's own tensor then becomes the current,
		// original and last-written value together.
		if(kineticsInertiaTensor.x==0 && kineticsInertiaTensor.y==0 && kineticsInertiaTensor.z==0)
		{
			kineticsInertiaTensor_lastValue = kineticsInertiaTensor = kineticsInertiaTensor_original = gameObject.rigidbody.inertiaTensor;
		}
	}

	
	
	void ProcessKinetics()
	{
		// Squared extents of the body along each axis, used as weights below.
		tmp_x2 = (body_max_x - body_min_x)*(body_max_x - body_min_x);
		tmp_y2 = (body_max_y - body_min_y)*(body_max_y - body_min_y);
		tmp_z2 = (body_max_z - body_min_z)*(body_max_z - body_min_z);
		
		// When kineticsInertiaTensor differs from the last value written here, the new value is
		// scaled and applied without updating lastValue. This branch therefore keeps being taken
		// while the two stay different.
		if(kineticsInertiaTensor.x!= kineticsInertiaTensor_lastValue.x
		|| kineticsInertiaTensor.y!= kineticsInertiaTensor_lastValue.y
		|| kineticsInertiaTensor.z!= kineticsInertiaTensor_lastValue.z )
		{
			// Each axis is scaled by the mean of the other two axes' squared redistribution
			// factors, weighted by their squared extents. For example, with extents y=2 and z=4
			// (weights 4 and 16) and factors y=1 and z=0.5, x gets (4·1+16·0.25)/20 = 0.4.
			kineticsInertiaTensor_tmp.Set
			(
				kineticsInertiaTensorScale.x * kineticsInertiaTensor.x   *  (tmp_y2*kineticsMassRedistribution.y*kineticsMassRedistribution.y + tmp_z2*kineticsMassRedistribution.z*kineticsMassRedistribution.z) / (tmp_y2+tmp_z2),
				kineticsInertiaTensorScale.y * kineticsInertiaTensor.y   *  (tmp_x2*kineticsMassRedistribution.x*kineticsMassRedistribution.x + tmp_z2*kineticsMassRedistribution.z*kineticsMassRedistribution.z) / (tmp_x2+tmp_z2),
				kineticsInertiaTensorScale.z * kineticsInertiaTensor.z   *  (tmp_x2*kineticsMassRedistribution.x*kineticsMassRedistribution.x + tmp_y2*kineticsMassRedistribution.y*kineticsMassRedistribution.y) / (tmp_x2+tmp_y2)
			);
			gameObject.rigidbody.inertiaTensor = kineticsInertiaTensor_tmp;
		}
		else
		{
			kineticsInertiaTensor_tmp.Set
			(
				kineticsInertiaTensorScale.x * kineticsInertiaTensor_original.x   *  (tmp_y2*kineticsMassRedistribution.y*kineticsMassRedistribution.y + tmp_z2*kineticsMassRedistribution.z*kineticsMassRedistribution.z) / (tmp_y2+tmp_z2),
				kineticsInertiaTensorScale.y * kineticsInertiaTensor_original.y   *  (tmp_x2*kineticsMassRedistribution.x*kineticsMassRedistribution.x + tmp_z2*kineticsMassRedistribution.z*kineticsMassRedistribution.z) / (tmp_x2+tmp_z2),
				kineticsInertiaTensorScale.z * kineticsInertiaTensor_original.z   *  (tmp_x2*kineticsMassRedistribution.x*kineticsMassRedistribution.x + tmp_y2*kineticsMassRedistribution.y*kineticsMassRedistribution.y) / (tmp_x2+tmp_y2)
			);
			// The result is always derived from the original tensor, so repeated calls do not
			// compound. Storing it as both current and last value keeps later calls in this
			// branch.
			gameObject.rigidbody.inertiaTensor = kineticsInertiaTensor_lastValue = kineticsInertiaTensor = kineticsInertiaTensor_tmp;
		}
	}
	
	
    // User Input
	
	float ProcessInputAxisPow(float input, float pow)
	{
		float input2;
		
		// Maps 0..1 around 0.5 onto -1..1, raises the magnitude to pow keeping its sign, and maps
		// it back. For example, 0.75 with pow 2 gives 0.5, then 0.25, then 0.625.
		input2 = (input - 0.5f)*2f;
		if(input2<0)
		{
			input2 = 0.5f - Mathf.Pow(-input2,pow)*0.5f;
		}
		else
		{
			input2 = 0.5f + Mathf.Pow(input2,pow)*0.5f;
		}
		return input2;
	}
	
	
	float ProcessInputSensivity(float input,TSensivityChannel channel)
	{
		float channelcoef;
		
		switch(channel)
		{
			case TSensivityChannel.elevator:
				// The coefficient is (global·channel)^(-speed²). With a base above 1 it shrinks as
				// speed grows; for example, base 1.01 at speed 10 gives about 0.37.
				channelcoef = Mathf.Pow(inputSensivityCoefficientSpeed*inputElevatorSensivityCoefficientSpeed,-speed*speed);
				break;
			case TSensivityChannel.ailerons:
				channelcoef = Mathf.Pow(inputSensivityCoefficientSpeed*inputAileronsSensivityCoefficientSpeed,-speed*speed);
				break;
			case TSensivityChannel.rudder:
				channelcoef = Mathf.Pow(inputSensivityCoefficientSpeed*inputRudderSensivityCoefficientSpeed,-speed*speed);
				break;
			default:
				channelcoef = Mathf.Pow(inputSensivityCoefficientSpeed,-speed*speed);
				break;
		}
		// Floors the coefficient so the controls never lose all sensitivity at high speed.
		if(channelcoef<inputSensivityCoefficientSpeedLimit) channelcoef = inputSensivityCoefficientSpeedLimit;
		// Only the deviation from the 0.5 centre is scaled, and the result is not clamped here;
		// the callers clamp after smoothing.
		return (input - 0.5f)*inputSensivity*channelcoef + 0.5f;
	}
	
	
	float ProcessInputAxisClamp(float input,float min,float max)
	{
		// Checks min first, so if min is greater than max every input returns min.
		if(input<min) return min;
		if(input>max) return max;
		return input;
	}
	
	
	
	void ProcessInput()
	{
        if (Singleton<GameManager>.Instance.Tilt)
        {
            // Tilt mode: accelerometer x drives the ailerons, and y is shifted by 0.5 and doubled
            // for the elevator, so y = -0.5 gives 0.
            hor_value = Input.acceleration.x;
            vert_value = (Input.acceleration.y + 0.5f) * 2;
            add_value = 0.5f;
        }
        else
        {
            vert_value = TouchControlsKit.InputManager.GetAxis("Joystick", inputElevatorSourceUnityAxis) * 0.5f;
            hor_value = TouchControlsKit.InputManager.GetAxis("Joystick", inputAileronsSourceUnityAxis);
            // The 0.5 offset centers the value on the elevator's middle, as in the tilt branch.
            add_value = 0.5f;
        }
        
        downup_value = TouchControlsKit.InputManager.GetAxis("JoystickRight", "Vertical");
		leftright_value = TouchControlsKit.InputManager.GetAxis("JoystickRight", "Horizontal");

		// Dead zone: rudder stick values within ±0.3 count as centred.
		if (leftright_value > -0.3f && leftright_value < 0.3f)
		{
			leftright_value = 0;
		}

        inputThrottle_internal2 = gazSlider.value;
        // Low-pass filter: each call moves inputThrottleGlobalSmoothFilter of the gap toward the
        // slider (0.1 closes 10%), then the result is clamped to 0..1.
        inputThrottle_internal				=									inputThrottle_internal * (1f - inputThrottleGlobalSmoothFilter) 					+  	inputThrottleGlobalSmoothFilter * inputThrottle_internal2;		inputThrottle_internal = ProcessInputAxisClamp(inputThrottle_internal, 0f,1f);
		// After a crash the throttle is zeroed, GameOver is raised and the method returns before
		// the control surfaces update, so they hold their last values.
		if(isCrashed)
		{
			kThrottle_rev = 0f;
			kThrottle_aft = 0f;
			inputThrottle_internal = 0f;
			inputThrottle_output = 0f;
			Singleton<GameManager>.Instance.GameOver = true;
			return;
		}
		// Pulling the right stick down gives a reverse amount from 0.5 to 1, and pushing it up
		// blends 0.5..1 into the internal throttle a second time.
		if(downup_value< 0) kThrottle_rev = -downup_value * 0.5f + 0.5f;
		if(downup_value==0)
		{
			kThrottle_rev = 0f;
			kThrottle_ntr = 0f;
		}
		if(downup_value> 0) inputThrottle_internal = inputThrottle_internal * (1f - inputThrottleGlobalSmoothFilter) 	+  	inputThrottleGlobalSmoothFilter * (downup_value * 0.5f + 0.5f);
		kThrottle_rev =					ProcessInputAxisClamp(		kThrottle_rev,		0f,1f);
		
		// Key smoothing runs only when neither throttle source is user. Reverse takes precedence
		// over afterburner, which takes precedence over the normal throttle.
		if(
			inputThrottleSource!=TAxisSource.user
			&& inputThrottleAfterburnerSource!=TAxisSource.user
		){
			if(kThrottle_rev>0) inputThrottle_output = inputThrottle_output * (1f - inputThrottleKeySmoothFilter) 	+  	kThrottle_rev * inputThrottleReverseMultiplier 			* 	inputThrottleKeySmoothFilter;
			else if(kThrottle_aft>0) inputThrottle_output = inputThrottle_output * (1f - inputThrottleKeySmoothFilter) 	+  	kThrottle_aft * inputThrottleAfterburnerMultiplier 		* 	inputThrottleKeySmoothFilter;
			else inputThrottle_output = inputThrottle_output * (1f - inputThrottleKeySmoothFilter) 	+  	inputThrottle_internal * 								inputThrottleKeySmoothFilter;
		}

		// Nitro cycle: while the timer runs, the multiplier eases toward
		// inputThrottleNitroMultiplier; afterwards it eases back and snaps to 1 once within 0.01.
		// Only then can kThrottle_ntr above 0.25 start a new burst, which uses up one count.
		if(kThrottle_ntr_time>0)
		{
			kThrottle_ntr_time -= Time.fixedDeltaTime;
			kThrottle_ntr_multiplier = kThrottle_ntr_multiplier * (1f - inputThrottleNitroFilter) 		+  	inputThrottleNitroMultiplier * 										inputThrottleNitroFilter;
		}
		else
		if(kThrottle_ntr_multiplier>1.01f)
		{
			kThrottle_ntr_multiplier = kThrottle_ntr_multiplier * (1f - inputThrottleNitroFilter) 		+  	1f * 																inputThrottleNitroFilter;
			if(kThrottle_ntr_multiplier<=1.01f) kThrottle_ntr_multiplier = 1f;
		}
		else
		if(kThrottle_ntr>0.25f && inputThrottleNitroCount>0)
		{
			kThrottle_ntr_time = inputThrottleNitroTime;
			inputThrottleNitroCount--;
		}

		// The elevator uses trim − vert + 0.5, so pushing up lowers the output; for example, trim
		// 0 and vert 0.3 give 0.2 before sensitivity, smoothing and the 0..1 clamp.
		inputElevator_output =	inputElevator_output * (1f - inputElevatorGlobalSmoothFilter) 	+  	inputElevatorGlobalSmoothFilter * 	ProcessInputSensivity(	inputElevatorTrim		- vert_value + add_value,	TSensivityChannel.elevator		);			inputElevator_output = ProcessInputAxisClamp(inputElevator_output, 0f,1f);
		// hor·0.5 + 0.5 maps the -1..1 axis onto 0..1 around the 0.5 centre, and the rudder below
		// works the same way.
		inputAilerons_output =	inputAilerons_output * (1f - inputAileronsGlobalSmoothFilter) 	+  	inputAileronsGlobalSmoothFilter * 	ProcessInputSensivity(	inputAileronsTrim		+hor_value*0.5f + 0.5f,		TSensivityChannel.ailerons		);			inputAilerons_output = ProcessInputAxisClamp(inputAilerons_output, 0f,1f);
		inputRudder_output =	inputRudder_output * (1f - inputRudderGlobalSmoothFilter) 		+  	inputRudderGlobalSmoothFilter * 	ProcessInputSensivity(	inputRudderTrim		+ leftright_value*0.5f + 0.5f,				TSensivityChannel.rudder		);			inputRudder_output = ProcessInputAxisClamp(inputRudder_output, 0f,1f);
	}
}
