/*
 * Runs a drag-to-buckle belt in this object's local space: a press within 0.08 of start begins a
 * drag, the line renderer follows the cursor, and reaching within 0.04 of end snaps it in place.
 * Straying more than 0.08 from the start–end line cancels the drag with a particle burst and fail
 * sound, and Fail undoes a snap the same way. Each unpaused frame also slides the arrow sprites
 * along the path, and all checks use cursor positions converted into local space.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Seatbelt : Pausable {

	/// <summary>
	/// Both endpoints are offsets from this transform; Update, Fail and the gizmos add or transform
	/// them before use.
	/// </summary>
	public Vector3 start = new Vector3(0.1f, 0.1f, 0);
	public Vector3 end = new Vector3(-0.1f, -0.1f, 0);
	public float speed = 1;

	public SpriteRenderer startHandle, endHandle;
	public ParticleSystem burst, handleBurst;

	public SpriteRenderer[] arrows;

	/// <summary>
	/// Phase of the arrow animation, growing by speed per second and only used modulo 1, so speed 1
	/// sends each arrow along the path once per second.
	/// </summary>
	float t;
	LineRenderer belt;
	bool dragging;
	bool snapped;

	public bool Snapped
	{
		get
		{
			return snapped;
		}
	}

	public AudioClip dragStart, dragEnd, dragFail, dragAlert, dragSuccess;

	bool hidden;

	public bool Hidden
	{
		get
		{
			return hidden;
		}
		set
		{
			// Only a real change walks the child sprites. Hidden also stops a new drag from
			// starting in Update.
			if(hidden != value)
			{
				hidden = value;
				if(hidden)
				{
					foreach(SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
					{
						sprite.enabled = false;
					}
				}
				else
				{
					foreach(SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
					{
						sprite.enabled = true;
					}
				}
			}
		}
	}

	void Start()
	{
		belt = GetComponent<LineRenderer>();
		belt.sortingLayerName = "Over";
		belt.enabled = false;
		startHandle.enabled = false;
		endHandle.enabled = false;
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position + start, 0.01f);
		Gizmos.DrawWireSphere(transform.position + end, 0.01f);
	}

	public void Fail()
	{
		// The burst sits at the belt's midpoint, faces along it and is scaled by its length, which
		// is about 0.283 with the default endpoints.
		ParticleSystem burstObj = Instantiate(burst, transform.TransformPoint((start+end)/2), Quaternion.LookRotation(start-end, Vector3.forward)) as ParticleSystem;
		float distance = Vector3.Distance(end, start);
		burstObj.transform.localScale = new Vector3(distance, distance, distance);
		burstObj.renderer.sortingLayerName = "Over";
		Instantiate(handleBurst, transform.TransformPoint(start), Quaternion.identity);
		Instantiate(handleBurst, transform.TransformPoint(end), Quaternion.identity);
		belt.enabled = false;
		// Clearing snapped lets Update take input again, so this belt must be dragged again.
		snapped = false;
		audio.PlayOneShot(dragFail);
		audio.PlayOneShot(dragAlert);
	}

	void Update() 
	{
		audio.mute = !Sound.instance.SoundEnabled;

		if(paused)
		{
			return;
		}
		
		t += speed * Time.deltaTime;

		for(int i = 0; i < arrows.Length; i++)
		{
			// Spreads the arrows evenly: with 4 arrows and t = 0.3 the phases are 0.3, 0.55, 0.8
			// and 0.05, each wrapping back to start after reaching end.
			float a = (t + (float)i / arrows.Length) % 1f;

			arrows[i].transform.localPosition = start + a * (end - start);
			// Alpha is 0 at both ends of the path and 10 at its middle, reaching 1 at about a =
			// 0.1, so arrows fade only near the endpoints.
			arrows[i].color = new Color(1, 1, 1, 5f - 5f * Mathf.Cos(a * Mathf.PI * 2f));
		}

		bool enabled = dragging || snapped;
		endHandle.enabled = enabled;
		startHandle.enabled = enabled;

		if(snapped) // Do nothing if already snapped
		{
			return;
		}

		// Releasing the button ends a drag without a failure; Stop cuts the looping drag sound
		// queued when the drag began.
		if(!Input.GetMouseButton(0)) // If mouseUp
		{
			if(dragging)
			{
				audio.Stop();
			}
			dragging = false;
			belt.enabled = false;
			return;
		}

		Vector3 position = Input.mousePosition;
		// z = 1 places the screen point one unit in front of the camera before it is converted
		// into local space, where the thresholds below apply.
		position.z = 1f;
		position = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(position));

		if(Input.GetMouseButtonDown(0))
		{
			if(!hidden && Vector3.Distance(start, position) < 0.08f)
			{
				if(!dragging)
				{
					audio.PlayOneShot(dragStart);
					// The source's own clip is queued to start right after the dragStart one-shot
					// ends.
					audio.PlayScheduled (AudioSettings.dspTime + dragStart.length);
				}
				dragging = true;
				startHandle.transform.localPosition = start;
			}
		}

		if(dragging)
		{
			// Perpendicular distance from the cursor to the line through start and end:
			// cross-product magnitude over base length. With default endpoints, a cursor at (0.1,
			// -0.1, 0) gives 0.04 / 0.283 ≈ 0.141, beyond the 0.08 limit.
			float distance = Vector3.Cross(position-start, position-end).magnitude / (start-end).magnitude;

			endHandle.transform.localPosition = position;

			// Both ends are pulled 0.02 inward so the line stops short of the handle sprites, and
			// it stays hidden while shorter than 0.06.
			belt.SetPosition(0, start + (position-start).normalized * 0.02f);
			belt.SetPosition(1, position + (start-position).normalized * 0.02f);
			belt.enabled = Vector3.Distance(start, position) > 0.06f;

			if(distance > 0.08f)
			{
				dragging = false;
				belt.enabled = false;
				audio.Stop();
				audio.PlayOneShot(dragEnd);
				ParticleSystem burstObj = Instantiate(burst, transform.TransformPoint((start+position)/2), Quaternion.LookRotation(start-position, Vector3.forward)) as ParticleSystem;
				float d = Vector3.Distance(position, start);
				burstObj.transform.localScale = new Vector3(d, d, d);
				burstObj.renderer.sortingLayerName = "Over";
				Instantiate(handleBurst, transform.TransformPoint(start), Quaternion.identity);
				Instantiate(handleBurst, transform.TransformPoint(position), Quaternion.identity);
				audio.PlayOneShot(dragFail);
			}

			distance = Vector3.Distance(end, position);

			// Snapping needs the cursor within 0.04 of end itself, not merely near the line.
			if(distance < 0.04f)
			{
				snapped = true;
				dragging = false;
				audio.Stop();
				audio.PlayOneShot(dragEnd);
				audio.PlayOneShot(dragSuccess);

				// Re-aims the far end at the exact end point, so a snapped belt rests in place
				// wherever the cursor stopped.
				belt.SetPosition(1, end + (start - end).normalized * 0.02f);

				endHandle.transform.localPosition = end;
			}
		}
	}
}
