using UnityEngine;

/// <summary>
/// The camera rig: this object carries the cameras and moves between the marked positions. It
/// also holds the field of view per zoom step, lerps the field of view for boss fights, and keeps
/// the star and background scroll speeds that the background reads.
/// </summary>
public class DataCamera : PanelData<DataCamera>
{
	public enum Positions
	{
		GamePlay,
		Survival,
		SurvivalGamepad,
		Credits,
		Exit
	}

	public Camera mainCamera;
	public Camera bulletCamera;
	public Camera backgroundCamera;

	/// <summary>
	/// One marker a position, indexed by (int)Positions.
	/// </summary>
	public Transform[] PositionMarkers = new Transform[5];

	/// <summary>
	/// Seconds MoveTo takes to reach a position.
	/// </summary>
	public float MoveTime = 1.0f;

	/// <summary>
	/// Field of view per zoom step (the Zoom option, 0..4), for each orientation.
	/// </summary>
	public float[] FOVPortrait = new float[] { 50f, 55f, 60f, 65f, 70f };
	public float[] FOVLAndscape = new float[] { 35f, 40f, 45f, 50f, 55f };

	/// <summary>
	/// Wider views used while a boss is on screen.
	/// </summary>
	public float BossFOVPortrait = 75f;
	public float BossFOVLAndscape = 60f;

	/// <summary>
	/// Read by the background: star speed, star stretch and background scroll speed.
	/// </summary>
	public float StarsSpeed = 25.0f;
	public float StarsSpeedScale = 1.5f;
	public float ScrollSpeed = 0f;
	public bool StarsArePaused = false;

	FloatLerp fovLerp;
	FloatLerp starsSpeedLerp;
	FloatLerp starsScaleLerp;
	FloatLerp scrollLerp;

	/// <summary>
	/// A value going from one number to another over a set time on the frame clock.
	/// </summary>
	struct FloatLerp
	{
		public bool Running;
		float from, to, duration, elapsed;

		public void Start(float From, float To, float Duration)
		{
			from = From;
			to = To;
			duration = Duration;
			elapsed = 0f;
			Running = true;
		}

		public float Step(float deltaTime)
		{
			elapsed += deltaTime;
			if (duration <= 0f || elapsed >= duration)
			{
				Running = false;
				return to;
			}
			return from + (to - from) * (elapsed / duration);
		}
	}

	public void MoveTo(Positions position)
	{
		GoTo(position, MoveTime);
	}

	/// <summary>
	/// Moves the rig to the marker over the given seconds; zero or less jumps there.
	/// </summary>
	public void GoTo(Positions position, float time)
	{
		Transform marker = PositionMarkers[(int)position];
		Log(string.Format("Moving camera to {0} in {1}s", position, time));
		iTween.Stop(gameObject);
		if (time <= 0f)
		{
			transform.position = marker.position;
			return;
		}
		iTweenExtensions.MoveTo(gameObject, marker.position, time, 0f, EaseType.easeInOutQuad);
	}

	public void LerpCameraFovToBossMode(float time)
	{
		Log("Camera field of view to boss mode");
		lerpFov(DataGame.Landscape ? BossFOVLAndscape : BossFOVPortrait, time);
	}

	/// <summary>
	/// Back to the field of view of the player's zoom option.
	/// </summary>
	public void LerpCameraFovToUserMode(float time)
	{
		Log("Camera field of view to user mode");
		int zoom = PanelData<DataOptions>.i.Zoom;
		lerpFov(DataGame.Landscape ? FOVLAndscape[zoom] : FOVPortrait[zoom], time);
	}

	void lerpFov(float fov, float time)
	{
		fovLerp.Start(mainCamera.fieldOfView, fov, time);
		applyFov(0f);
	}

	void applyFov(float deltaTime)
	{
		float fov = fovLerp.Step(deltaTime);
		mainCamera.fieldOfView = fov;
		bulletCamera.fieldOfView = fov;
	}

	public void LerpStarsSpeed(float speed, float time)
	{
		starsSpeedLerp.Start(StarsSpeed, speed, time);
		StarsSpeed = starsSpeedLerp.Step(0f);
	}

	public void LerpStarsSpeedScale(float scale, float time)
	{
		starsScaleLerp.Start(StarsSpeedScale, scale, time);
		StarsSpeedScale = starsScaleLerp.Step(0f);
	}

	public void LerpScrollSpeed(float speed, float time)
	{
		scrollLerp.Start(ScrollSpeed, speed, time);
		ScrollSpeed = scrollLerp.Step(0f);
	}

	public void PauseStars()
	{
		Log("Stars paused");
		StarsArePaused = true;
	}

	public void UnpauseStars()
	{
		Log("Stars unpaused");
		StarsArePaused = false;
	}

	/// <summary>
	/// The background camera takes the main camera's field of view and draws the background
	/// scene again.
	/// </summary>
	public void refreshBackgroundCamera()
	{
		Log("Refreshing background camera");
		if (backgroundCamera != null)
		{
			backgroundCamera.fieldOfView = mainCamera.fieldOfView;
			backgroundCamera.Render();
		}
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		if (fovLerp.Running)
			applyFov(deltaTime);
		// Paused stars keep their speed and stretch where they are.
		if (!StarsArePaused)
		{
			if (starsSpeedLerp.Running)
				StarsSpeed = starsSpeedLerp.Step(deltaTime);
			if (starsScaleLerp.Running)
				StarsSpeedScale = starsScaleLerp.Step(deltaTime);
		}
		if (scrollLerp.Running)
			ScrollSpeed = scrollLerp.Step(deltaTime);
	}
}
