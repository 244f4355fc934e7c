/*
 * Draws a jittering particle lightning bolt from the coil to a bike and toggles that bike's engine
 * with each shot. Each instance runs a state machine. State 0 charges for chargeTime. State 1
 * fires once a bike is within maxDistance, draws the bolt for shotTime, then flips the static
 * target flag. State 3 waits shotTime and, unless once is set, goes back to charging. Update
 * resets the machine while play has not started or when a replay begins, then dispatches by
 * GUISettingss.gameMode to single-player, co-op or per-bike logic. In mode 2, Start clones the
 * coil as "Spark2" so each bike has its own coil.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TeslaCoil : MonoBehaviour
{

	/// <summary>
	/// Engine state that the next zap applies to bike one. It is static, so all coils share it, and
	/// it is inverted at the end of each shot.
	/// </summary>
	[NonSerialized]
	public static bool nextMotoState;
	
	[NonSerialized]
	public static bool nextMotoState2;
	
	/// <summary>
	/// Number of bolt particles and steps along the bolt; defaults to 100.
	/// </summary>
	public int zigs;
	
	public float speed;
	
	public float scale;
	
	public float chargeTime;
	
	public float maxDistance;
	
	public float shotTime;
	
	public Light endLight;
	public bool once;
	
	public AudioClip zapSound;
	
	private Transform moto;
	
	private Transform moto2;
	
	private AudioSource myAudio;
	
	private Transform myTransform;
	
	/// <summary>
	/// Fraction of the coil-to-bike distance per particle, 1 / zigs.
	/// </summary>
	private float invZigs;
	
	private Perlin noise;
	
	private Particle[] particles;
	
	private ParticleEmitter myEmiter;
	
	private float offsetTime;
	
	private int myID;
	
	/// <summary>
	/// 0 = charging, 1 = firing, 3 = cooling down; no code here sets 2.
	/// </summary>
	private int state;

	private float timex;
	
	private float timey;
	
	private float timez;
	
	/// <summary>
	/// Set after a shot when once is true, which blocks firing until Update resets it.
	/// </summary>
	private bool wasDone;
	
	private bool wasDone2;
	
	/// <summary>
	/// Keeps a shot on bike one going even after the bike leaves maxDistance mid-shot; hasStarted2
	/// does the same for bike two.
	/// </summary>
	private bool hasStarted;
	
	private bool hasStarted2;
	
	/// <summary>
	/// Makes the replay reset run on the first replay frame.
	/// </summary>
	private bool replayStarted;

	private bool isInGame;

	public TeslaCoil()
	{
		zigs = 100;
		speed = 1f;
		scale = 1.5f;
		once = true;
	}
	
	public virtual IEnumerator Start()
	{
		myTransform = transform;
		myAudio = audio;
		myEmiter = particleEmitter;
		// Example: zigs 100 gives 0.01.
		invZigs = 1f / UnityBuiltins.parseFloat(zigs);
		myEmiter.emit = false;
		isInGame = Application.loadedLevelName == "Game";
		// Particles are emitted once here and the array is kept; later frames only rewrite
		// positions, colours and energy.
		myEmiter.Emit(zigs);
		particles = myEmiter.particles;
		noise = new Perlin();
		state = 0;
		offsetTime = Time.time;
		nextMotoState = false;
		nextMotoState2 = false;
		// The clone check runs one frame after setup. Because the clone is named "Spark2", its own
		// Start skips cloning and takes ID 2.
		yield return null;
		if (GUISettingss.gameMode == 2 && gameObject.name != "Spark2")
		{
			GameObject go = (GameObject) UnityEngine.Object.Instantiate(gameObject, myTransform.position, myTransform.rotation);
			go.name = "Spark2";
			go.transform.parent = myTransform.parent;
		}
		myID = gameObject.name == "Spark2" ? 2 : 1;
	}
	
	public virtual void Update()
	{
		// Volume follows the settings every frame, including before play starts.
		myAudio.volume = GUISettingss.volumeFX;
		// Mode 0: until play starts, the coil stays charged-idle with the light on, the hum
		// playing and the bolt hidden, and both shared flags are cleared.
		if (GUISettingss.gameMode == 0)
		{
			if (GUISettingss.isPlayStarted == false)
			{
				state = 0;
				wasDone = false;
				TeslaCoil.nextMotoState = false;
				TeslaCoil.nextMotoState2 = false;
				replayStarted = false;
				offsetTime = Time.time;
				endLight.light.enabled = true;
				if (!myAudio.isPlaying)
				{
					myAudio.Play();
				}
				ZeroParticles();
				return;
			}
		}
		else
		{
			if (GUISettingss.gameMode == 2)
			{
				// In mode 2 each instance waits on its own player's start flag and clears only its
				// own shared flag.
				if (myID == 1 && GUISettingss.isPlayStarted == false)
				{
					state = 0;
					wasDone = false;
					TeslaCoil.nextMotoState = false;
					offsetTime = Time.time;
					endLight.light.enabled = true;
					if (!myAudio.isPlaying)
					{
						myAudio.Play();
					}
					ZeroParticles();
					return;
				}
				if (myID == 2 && GUISettingss.isPlayStarted2 == false)
				{
					state = 0;
					wasDone = false;
					TeslaCoil.nextMotoState2 = false;
					offsetTime = Time.time;
					endLight.light.enabled = true;
					if (!myAudio.isPlaying)
					{
						myAudio.Play();
					}
					ZeroParticles();
					return;
				}
			}
		}
		// No firing logic runs until the camera is ready.
		if (!GUISettingss.isCameraReady)
		{
			return;
		}
		if (!isInGame)
		{
			PerformSinglePlayer();
		}
		else
		{
			if (GUISettingss.gameMode == 0)
			{
				PerformSinglePlayer();
			}
			else
			{
				if (GUISettingss.gameMode == 1)
				{
					PerformCoop();
				}
				else
				{
					PerformDouble();
				}
			}
		}
		// A replay resets the coil on its first frame and again whenever the Recorder reports
		// stopping. Bike one's engine is forced on so the replay starts from a running engine.
		if (GUISettingss.isOnReplay && (Recorder.Instance.IsStopping || !replayStarted))
		{
			replayStarted = true;
			state = 0;
			wasDone = false;
			TeslaCoil.nextMotoState = false;
			Moto2.engineOn = true;
			TeslaCoil.nextMotoState2 = false;
			offsetTime = Time.time;
			endLight.light.enabled = true;
			if (!myAudio.isPlaying)
			{
				myAudio.Play();
			}
			ZeroParticles();
		}
	}
	
	public virtual void PerformSinglePlayer()
	{
		// The bike is looked up each frame until it exists; nothing else happens on those frames.
		if (moto == null)
		{
			GameObject com = GameObject.Find("Moto(Clone)/COM");
			if (com != null)
			{
				moto = com.transform;
			}
		}
		else
		{
			if (state == 0)
			{
				if (Time.time - offsetTime > chargeTime)
				{
					state = 1;
					offsetTime = Time.time;
				}
			}
			else
			{
				if (state == 1 && !wasDone)
				{
					Vector3 point = Vector3.zero;
					Vector3 offset = Vector3.zero;
					int i = 0;
					// Range is checked only to begin a shot; afterwards hasStarted keeps it going.
					if (hasStarted || Vector3.Distance(myTransform.position, moto.position) <= maxDistance)
					{
						hasStarted = true;
						// On the first firing frame the engine is switched to nextMotoState, the
						// zap plays, and offsetTime restarts so shotTime counts from the zap.
						// Example: nextMotoState starts false, so the first shot turns the engine
						// off, and the flip at shot end makes the next shot turn it on.
						if (TeslaCoil.nextMotoState != Moto2.engineOn)
						{
							Moto2.engineOn = TeslaCoil.nextMotoState;
							offsetTime = Time.time;
							myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
						}
						// A different multiplier per axis makes each axis sample different noise,
						// so the jitter is not the same in x, y and z.
						timex = Time.time * speed * 10.136515f;
						timey = Time.time * speed * 11.21688f;
						timez = Time.time * speed * 12.5564f;
						for (; i < particles.Length; i++)
						{
							// Particle i sits i/zigs of the way from coil to bike, and its noise
							// offset is scaled by the same fraction. The bolt is therefore pinned
							// at the coil and widest near the bike. With zigs 100, particle 50 is
							// halfway, with half the jitter; the last particle is at 0.99.
							point = Vector3.Lerp(transform.position, moto.position, invZigs * UnityBuiltins.parseFloat(i));
							offset = new Vector3(noise.Noise(timex + point.x, timex + point.y, timex + point.z), noise.Noise(timey + point.x, timey + point.y, timey + point.z), noise.Noise(timez + point.x, timez + point.y, timez + point.z));
							point += offset * scale * (UnityBuiltins.parseFloat(i) * invZigs);
							particles[i].position = point;
							particles[i].color = Color.white;
							particles[i].energy = 1f;
						}
						myEmiter.particles = particles;
						if (myEmiter.particleCount >= 2 && endLight != null)
						{
							// The end light rides on the last particle, near the bike.
							endLight.transform.position = particles[particles.Length - 1].position;
						}
						if (Time.time - offsetTime > shotTime)
						{
							state = 3;
							offsetTime = Time.time;
							hasStarted = false;
							if (once)
							{
								wasDone = true;
							}
							ZeroParticles();
							TeslaCoil.nextMotoState = !TeslaCoil.nextMotoState;
							endLight.light.enabled = false;
							myAudio.Stop();
						}
					}
				}
				else
				{
					// When once is true, the coil stays in state 3 until an Update reset returns
					// it to state 0.
					if (state == 3 && !once && Time.time - offsetTime > shotTime)
					{
						state = 0;
						offsetTime = Time.time;
						endLight.light.enabled = true;
						myAudio.Play();
					}
				}
			}
		}
	}
	
	public virtual void PerformCoop()
	{
		if (moto == null)
		{
			GameObject com = GameObject.Find("Moto(Clone)/COM");
			if (com != null)
			{
				moto = com.transform;
			}
		}
		else
		{
			// Firing waits until both bikes have been found.
			if (moto2 == null)
			{
				GameObject com2 = GameObject.Find("Moto2/COM");
				if (com2 != null)
				{
					moto2 = com2.transform;
				}
			}
			else
			{
				if (state == 0)
				{
					if (Time.time - offsetTime > chargeTime)
					{
						state = 1;
						offsetTime = Time.time;
					}
				}
				else
				{
					if (state == 1 && !wasDone)
					{
						Vector3 point = Vector3.zero;
						Vector3 offset = Vector3.zero;
						int i = 0;
						// Bike one is the default target. Bike two is considered only when it is
						// strictly closer and no shot at bike one is in progress; a shot at either
						// bike runs to its end.
						if (!hasStarted2 && (hasStarted || Vector3.Distance(myTransform.position, moto.position) <= maxDistance))
						{
							hasStarted = true;
							if (TeslaCoil.nextMotoState != Moto2.engineOn)
							{
								Moto2.engineOn = TeslaCoil.nextMotoState;
								offsetTime = Time.time;
								myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
							}
							timex = Time.time * speed * 10.136515f;
							timey = Time.time * speed * 11.21688f;
							timez = Time.time * speed * 12.5564f;
							for (; i < particles.Length; i++)
							{
								point = Vector3.Lerp(transform.position, moto.position, invZigs * UnityBuiltins.parseFloat(i));
								offset = new Vector3(noise.Noise(timex + point.x, timex + point.y, timex + point.z), noise.Noise(timey + point.x, timey + point.y, timey + point.z), noise.Noise(timez + point.x, timez + point.y, timez + point.z));
								point += offset * scale * (UnityBuiltins.parseFloat(i) * invZigs);
								particles[i].position = point;
								particles[i].color = Color.white;
								particles[i].energy = 1f;
							}
							myEmiter.particles = particles;
							if (myEmiter.particleCount >= 2 && endLight != null)
							{
								endLight.transform.position = particles[particles.Length - 1].position;
							}
							if (Time.time - offsetTime > shotTime)
							{
								state = 3;
								offsetTime = Time.time;
								hasStarted = false;
								if (once)
								{
									wasDone = true;
								}
								ZeroParticles();
								TeslaCoil.nextMotoState = !TeslaCoil.nextMotoState;
								endLight.light.enabled = false;
								myAudio.Stop();
							}
						}
						else
						{
							if (!hasStarted && (hasStarted2 || Vector3.Distance(myTransform.position, moto.position) > Vector3.Distance(myTransform.position, moto2.position)))
							{
								// Bike two is still fired at only within maxDistance, unless a
								// shot at it is already running.
								if (hasStarted2 || Vector3.Distance(myTransform.position, moto2.position) <= maxDistance)
								{
									hasStarted2 = true;
									// Bike two uses its own shared flag and engine state, so its
									// toggling is independent of bike one.
									if (TeslaCoil.nextMotoState2 != Moto2.engineOn2)
									{
										Moto2.engineOn2 = TeslaCoil.nextMotoState2;
										offsetTime = Time.time;
										myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
									}
									timex = Time.time * speed * 10.136515f;
									timey = Time.time * speed * 11.21688f;
									timez = Time.time * speed * 12.5564f;
									for (; i < particles.Length; i++)
									{
										point = Vector3.Lerp(transform.position, moto2.position, invZigs * UnityBuiltins.parseFloat(i));
										offset = new Vector3(noise.Noise(timex + point.x, timex + point.y, timex + point.z), noise.Noise(timey + point.x, timey + point.y, timey + point.z), noise.Noise(timez + point.x, timez + point.y, timez + point.z));
										point += offset * scale * (UnityBuiltins.parseFloat(i) * invZigs);
										particles[i].position = point;
										particles[i].color = Color.white;
										particles[i].energy = 1f;
									}
									myEmiter.particles = particles;
									if (myEmiter.particleCount >= 2 && endLight != null)
									{
										endLight.transform.position = particles[particles.Length - 1].position;
									}
									if (Time.time - offsetTime > shotTime)
									{
										state = 3;
										offsetTime = Time.time;
										hasStarted2 = false;
										if (once)
										{
											// wasDone is shared by both targets, so a coil with
											// once set fires one shot in total, at whichever bike
											// it reached first.
											wasDone = true;
										}
										ZeroParticles();
										TeslaCoil.nextMotoState2 = !TeslaCoil.nextMotoState2;
										endLight.light.enabled = false;
										myAudio.Stop();
									}
								}
							}
						}
					}
					else
					{
						if (state == 3 && !once && Time.time - offsetTime > shotTime)
						{
							state = 0;
							offsetTime = Time.time;
							endLight.light.enabled = true;
							myAudio.Play();
						}
					}
				}
			}
		}
	}
	
	public virtual void PerformDouble()
	{
		if (moto == null)
		{
			// Each instance targets its own bike: ID 1 takes "Moto(Clone)/COM" and ID 2 takes
			// "Moto2/COM".
			GameObject com = GameObject.Find((myID != 1) ? "Moto2/COM" : "Moto(Clone)/COM");
			if (com != null)
			{
				moto = com.transform;
			}
		}
		else
		{
			if (state == 0)
			{
				if (Time.time - offsetTime > chargeTime)
				{
					state = 1;
					offsetTime = Time.time;
				}
			}
			else
			{
				if (state == 1 && !wasDone)
				{
					Vector3 point = Vector3.zero;
					Vector3 offset = Vector3.zero;
					int i = 0;
					// && binds tighter than ||, so a shot continues when this instance's own
					// started flag is set, or begins when its bike is in range.
					if (myID == 1 && hasStarted || myID == 2 && hasStarted2 || Vector3.Distance(myTransform.position, moto.position) <= maxDistance)
					{
						if (myID == 1)
						{
							hasStarted = true;
							if (TeslaCoil.nextMotoState != Moto2.engineOn)
							{
								Moto2.engineOn = TeslaCoil.nextMotoState;
								offsetTime = Time.time;
								myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
							}
						}
						else
						{
							hasStarted2 = true;
							if (TeslaCoil.nextMotoState2 != Moto2.engineOn2)
							{
								Moto2.engineOn2 = TeslaCoil.nextMotoState2;
								offsetTime = Time.time;
								myAudio.PlayOneShot(zapSound, GUISettingss.volumeFX);
							}
						}
						timex = Time.time * speed * 10.136515f;
						timey = Time.time * speed * 11.21688f;
						timez = Time.time * speed * 12.5564f;
						for (; i < particles.Length; i++)
						{
							point = Vector3.Lerp(transform.position, moto.position, invZigs * UnityBuiltins.parseFloat(i));
							offset = new Vector3(noise.Noise(timex + point.x, timex + point.y, timex + point.z), noise.Noise(timey + point.x, timey + point.y, timey + point.z), noise.Noise(timez + point.x, timez + point.y, timez + point.z));
							point += offset * scale * (UnityBuiltins.parseFloat(i) * invZigs);
							particles[i].position = point;
							particles[i].color = Color.white;
							particles[i].energy = 1f;
						}
						myEmiter.particles = particles;
						if (myEmiter.particleCount >= 2 && endLight != null)
						{
							endLight.transform.position = particles[particles.Length - 1].position;
						}
						if (Time.time - offsetTime > shotTime)
						{
							state = 3;
							offsetTime = Time.time;
							// Only this instance's bike flag is inverted, so the two coils toggle
							// their engines independently.
							if (myID == 1)
							{
								hasStarted = false;
								TeslaCoil.nextMotoState = !TeslaCoil.nextMotoState;
							}
							else
							{
								hasStarted2 = false;
								TeslaCoil.nextMotoState2 = !TeslaCoil.nextMotoState2;
							}
							if (once)
							{
								wasDone = true;
							}
							ZeroParticles();
							endLight.light.enabled = false;
							myAudio.Stop();
						}
					}
				}
				else
				{
					if (state == 3 && !once && Time.time - offsetTime > shotTime)
					{
						state = 0;
						offsetTime = Time.time;
						endLight.light.enabled = true;
						myAudio.Play();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the bolt without re-emitting: every particle is parked at the coil with zero energy,
	/// and the end light returns to the coil's origin.
	/// </summary>
	public virtual void ZeroParticles()
	{
		if (myEmiter.particleCount >= 2 && endLight != null)
		{
			endLight.transform.localPosition = Vector3.zero;
		}
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].position = myTransform.position;
			particles[i].color = Color.white;
			particles[i].energy = 0;
		}
		myEmiter.particles = particles;
	}
}
