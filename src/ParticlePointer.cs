using System;
using UnityEngine;

/// <summary>
/// Replicate the ParticlePointer GUIKit element
/// </summary>
public class ParticlePointer : MenuElement
{
	/*
	 * Public attributes
	 */
	public GameObject ParticlePrefab;
	// Should the particle be detached if touch is moved
	public bool CanBeDragged;
	// Distance from camera to show particles
	public float DistanceFromCam;
	public float ParticleDetachTime = 1;	// Time from detachment until destruction
	public float ParticleDetachSpeedup = 1;	// Speedup during particle death
	public Camera ParticleCamera;
	public bool UseTimeBetweenEffects = true;	// Should the time between effects be used
	public float MinTimeBetweenEffects = 0.25f;	// Minimum time between effects
	public CanParticleBeShownDelegate checkParticlePositionDelegate = null;
	public float AttachParticleSfxVolume = 1;
	public float DetachParticeSfxVolume = 1;

	/*
	 * Protected attributes
	 */
	protected GameObject particleInstance = null;
	/// <summary>
	/// Defaults to DateTime.MinValue, so the first press is never held back by the time gate.
	/// </summary>
	protected DateTime lastEffectPlayTime = default(DateTime);
	protected string attachParticleSfxName = null;
	protected bool loopAttachSound = false;
	protected string detachParticleSfxName = null;
	protected AudioSource attachParticleAudioSource = null;

	/*
	 * Delegate definition
	 */
	public delegate bool CanParticleBeShownDelegate(float viewportX, float viewportY);

	/*
	 * MenuElement overrides
	 */
	#region MenuElement implementation

	void Start()
	{
	}
	
	void Update()
	{
	}
	
	void OnDestroy()
	{
		// In some cases an AudioSource may be left playing after object destruction
		if (attachParticleAudioSource != null) {
			attachParticleAudioSource.Stop();
		}
	}

	#endregion

	/*
	 * Methods
	 */
	#region Methods

	/// <summary>
	/// Defines particle sound effects
	/// </summary>
	public void SetSounds(string attachSfx, float attachSfxVolume, bool loopAttachSfx, 
	                      string detachSfx = null, float detachSfxVolume = 1)
	{
		attachParticleSfxName = attachSfx;
		detachParticleSfxName = detachSfx;
		loopAttachSound = loopAttachSfx;
		AttachParticleSfxVolume = attachSfxVolume;
		DetachParticeSfxVolume = detachSfxVolume;
	}

	/// <summary>
	/// Instantiate some particles at a random position inside the touch box
	/// </summary>
	/// <param name='playSound'>Should the attach sound be played</param>
	public void CreateRandomParticles(bool playSound = true)
	{
		ParticleGroup particles = AttachParticles(gameObject, ParticlePrefab).GetComponent<ParticleGroup>();
		
		// Only the attach sound plays here; these particles are not tracked, so no detach sound
		// follows.
		AudioSource loopingAudioSource = null;
		if (attachParticleSfxName != null && playSound) {
			AudioSource source = SoundManager.Instance.PlaySound(attachParticleSfxName, 
			                                AttachParticleSfxVolume, 0, 0, 
			                                loopAttachSound);
			if (loopAttachSound) {
				loopingAudioSource = source;
			}
		}

		// Each axis is drawn in 0..1 and passed to PositionHelper with the touch box size and
		// centre.
		Vector3 randomPt = new Vector3(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f),0);
		Vector3 pos = PositionHelper.GetPosition(gameObject, 
		                                         PositionHelper.GetSizeFromTouchbox, 
		                                         PositionHelper.GetCenterFromTouchbox,
		                                         randomPt);
		// The point is converted from menu-camera world space to screen space, then placed
		// DistanceFromCam in front of ParticleCamera.
		Vector3 screenPos = MenuCamera.WorldToScreenPoint(pos);
		screenPos.z = DistanceFromCam;
		Vector3 particlePos = ParticleCamera.ScreenToWorldPoint(screenPos);

		particles.transform.position = particlePos;

		ResetParticleShader(particles.gameObject);
		StartParticleEmission(particles.gameObject);

		// After ParticleDetachTime the group is destroyed over another ParticleDetachTime. With
		// the default of 1 it lives about 2 seconds. A destroyed object compares equal to null, so
		// that case is skipped.
		Scheduler.Instance.AddTask(ParticleDetachTime, delegate {
			if (loopingAudioSource != null) {
				loopingAudioSource.Stop();
			}
			if (particles != null) {
				particles.Destroy(ParticleDetachTime, ParticleDetachSpeedup);
			}
		});
	}
	#endregion

	#region MenuElement.CheckEvent
	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
			{
				return true;
			}
		}

		// Move and Release are claimed anywhere, so a drag or release outside the touch box still
		// reaches this element. Only PointerDown must land inside.
		if (e.Type == MenuEventType.Move ||
    	    e.Type == MenuEventType.Release)
    	{
        	return true;
    	}
    	return false;
	}
	#endregion

	#region MenuElement.ProcessEvent
	public override void ProcessEvent(MenuEvent e)
	{
		// Check time since last particle effect
		TimeSpan dt = DateTime.Now - lastEffectPlayTime;
		// With the defaults, 300 ms gives 0.3 s, which is over 0.25 and passes.
		float secondsSinceLastEffect = (float)dt.TotalMilliseconds / 1000;
		bool checkTime = UseTimeBetweenEffects ? 
			secondsSinceLastEffect > MinTimeBetweenEffects : true;

		if (checkParticlePositionDelegate != null) {
			// The delegate gets the pointer position divided by screen width and height. It is
			// only asked when the time gate already passed.
			checkTime = checkTime && checkParticlePositionDelegate(e.X / Screen.width, e.Y / Screen.height);
		}

		
		// The time gate and delegate only block new effects. Release and Move below are handled
		// regardless.
		if(e.Type == MenuEventType.Press && checkTime)
        {
			particleInstance = AttachParticles(gameObject, ParticlePrefab);
			UpdateParticlePosition(e);
			ResetParticleShader(particleInstance);
			StartParticleEmission(particleInstance);

			if (attachParticleSfxName != null) {
				attachParticleAudioSource = SoundManager.Instance.PlaySound(attachParticleSfxName, 
				                                                            AttachParticleSfxVolume, 0, 0, 
				                                                            loopAttachSound);
			}

			lastEffectPlayTime = System.DateTime.Now;
        }

		if (e.Type == MenuEventType.Release)
        {
			DetachParticle();
        }

		if (e.Type == MenuEventType.Move &&
				CanBeDragged &&
				particleInstance != null)
        {
			// Leaving an allowed area detaches the particle. Because particleInstance is then
			// null, further moves are ignored.
			bool canStillBeShown = checkParticlePositionDelegate == null ||
				checkParticlePositionDelegate(e.X / Screen.width, e.Y / Screen.height);

			if (canStillBeShown) {
				UpdateParticlePosition(e);
			} else {
				DetachParticle();
			}
        }
	}
	#endregion

	#region Internal helper methods

	/// <summary>
	/// Detaches the particle from the pointer
	/// </summary>
	protected void DetachParticle()
	{
		ParticleManager.Instance.DetachParticles(gameObject, ParticleDetachTime, ParticleDetachSpeedup);
		// The detach sound needs an active particle, so a release after a blocked press stays
		// silent.
		if (detachParticleSfxName != null && particleInstance != null) {
			SoundManager.Instance.PlaySfx(detachParticleSfxName, DetachParticeSfxVolume);
		}

		// Only looping attach sounds need stopping; they are stopped both by name and through the
		// kept source.
		if (loopAttachSound && attachParticleSfxName != null) {
			SoundManager.Instance.StopSound(attachParticleSfxName);
			if (attachParticleAudioSource != null) {
				attachParticleAudioSource.Stop();
			}
		}

		particleInstance = null;
	}

	/// <summary>
	/// Start emission of particles
	/// </summary>
	/// <param name="particlesObject">Particle particles</param>
	protected void StartParticleEmission(GameObject particlesObject)
	{
		ParticleGroup particles = particlesObject.GetComponent<ParticleGroup>();
		if (particles != null)
		{
			particles.EnableEmission = true;
		}
	}
	
	/// <summary>
	/// Instantiates particles from prefab and attach to target object
	/// </summary>
	/// <returns>
	/// The instantiated particle object
	/// </returns>
	/// <param name='go'>
	/// Target object
	/// </param>
	/// <param name='particlePrefab'>
	/// Particle prefab
	/// </param>
	protected GameObject AttachParticles(GameObject go, GameObject particlePrefab)
	{
		GameObject instance = GameObject.Instantiate(particlePrefab) as GameObject;
		ParticleGroup particles = instance.GetComponent<ParticleGroup>();
		if (particles != null)
		{
			// Without a ParticleGroup the instance is neither parented nor repositioned.
			particles.transform.parent = go.transform;
			particles.transform.localPosition = Vector3.zero;
			particles.transform.localRotation = Quaternion.identity;
		}
		return instance;
	}

	/// <summary>
	/// Resets the particle shader.
	/// </summary>
	/// <param name='particleObject'>
	/// Particle object.
	/// </param>
	protected void ResetParticleShader(GameObject particleObject)
	{
		// Every direct child must have a Renderer, or GetComponent returns null and the access
		// throws. Grandchildren are not touched.
		if(particleObject != null && particleObject.transform.GetChildCount() > 0)
		{
			for(int i = 0; i < particleObject.transform.GetChildCount(); i++)
			{
				Shader currentShader = particleObject.transform.GetChild(i).GetComponent<Renderer>().material.shader;
				// Reading material gives each renderer its own material instance, whose shader is
				// then looked up again by name.
				particleObject.transform.GetChild(i).GetComponent<Renderer>().material.shader = Shader.Find(currentShader.name);
			}
		}
	}

	/// <summary>
	/// Update the pointer particle position based on event coordinates
	/// </summary>
	/// <param name="e">Event</param>
	protected void UpdateParticlePosition(MenuEvent e)
	{
		particleInstance.transform.position = ParticleCamera.ScreenToWorldPoint( 
			new Vector3(e.X, e.Y, DistanceFromCam) );
	}
	#endregion
}
