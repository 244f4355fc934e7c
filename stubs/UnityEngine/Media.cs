// Stand-in for Unity's audio, movie, animation and legacy particle classes (Unity itself is not
// available here; nothing is heard or drawn): an AudioSource is playing for its clip's length
// (scaled by pitch) after Play, a MovieTexture for its duration, an Animation's states advance in
// game time and stop at their length unless looping, and a ParticleEmitter emits, ages and moves
// its particles. Volume, pitch and the rest are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100, channels = 2;
		public AudioClip() { }
		/// <summary>For the host, which builds the scenes: a silent placeholder clip of a given length.</summary>
		public AudioClip(string name, float length) { m_Name = name; this.length = length; }
		public int samples { get { return (int)(length * frequency); } }
		public bool isReadyToPlay { get { return true; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip(name, lengthSamples / (float)frequency) { channels = channels, frequency = frequency };
		}
		/// <summary>
		/// This stub zeroes the whole buffer and returns true whatever the clip holds, while Unity
		/// copies the clip's real samples, starting at offsetSamples.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) { Array.Clear(data, 0, data.Length); return true; }
		/// <summary>
		/// The data is dropped here, while Unity writes the samples into the clip.
		/// </summary>
		public bool SetData(float[] data, int offsetSamples) { return true; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
		/// <summary>
		/// This stub always gives silence, while Unity gives the samples the listener is actually
		/// outputting.
		/// </summary>
		public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}

	public static class AudioSettings
	{
		public static int outputSampleRate = 44100;
		/// <summary>
		/// This stub reuses the real-time clock, while Unity counts this time on the audio system's
		/// own clock, from the samples it has processed.
		/// </summary>
		public static double dspTime { get { return Time.realtimeSinceStartup; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f, panLevel = 1f, spread, pan;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public AudioVelocityUpdateMode velocityUpdateMode;
		[NonSerialized] float startedAt = float.NaN, pausedAt = float.NaN, oneShotUntil = float.MinValue;
		/// <summary>What was started (time, clip, volume, pitch): for tests and the host, which cannot hear it.</summary>
		public struct Played { public float time, volume, pitch; public AudioClip clip; }
		[NonSerialized] public List<Played> played = new List<Played>();

		internal override void EngineAwake() { if (playOnAwake && clip != null && enabled) Play(); }
		public void Play() { Play(0UL); }
		/// <summary>
		/// The delay is ignored here, while Unity holds the start back by that many samples.
		/// </summary>
		public void Play(ulong delay)
		{
			startedAt = Time.time; pausedAt = float.NaN;
			if (clip != null) played.Add(new Played { time = Time.time, clip = clip, volume = volume, pitch = pitch });
		}
		public void PlayDelayed(float delay) { Play(); startedAt += delay; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null) return;
			played.Add(new Played { time = Time.time, clip = c, volume = volume * volumeScale, pitch = pitch });
			oneShotUntil = Mathf.Max(oneShotUntil, Time.time + c.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
		}
		public void Stop() { startedAt = float.NaN; pausedAt = float.NaN; oneShotUntil = float.MinValue; }
		public void Pause() { if (isPlaying) pausedAt = Time.time; }
		public float time
		{
			get { return float.IsNaN(startedAt) ? 0f : ((float.IsNaN(pausedAt) ? Time.time : pausedAt) - startedAt) * Mathf.Abs(pitch); }
			set { startedAt = Time.time - value / Mathf.Max(0.01f, Mathf.Abs(pitch)); }
		}
		public bool isPlaying
		{
			get
			{
				if (Time.time < oneShotUntil) return true;
				if (float.IsNaN(startedAt) || !float.IsNaN(pausedAt) || clip == null) return false;
				return loop || time < clip.length;
			}
		}
	}

	public class MovieTexture : Texture
	{
		public float duration = 1f;
		public bool loop;
		public AudioClip audioClip;
		[NonSerialized] float startedAt = float.NaN;
		public MovieTexture() { width = 640; height = 480; }
		/// <summary>For the host: a blank placeholder movie of a given duration.</summary>
		public MovieTexture(string name, float duration) : this() { m_Name = name; this.duration = duration; }
		public void Play() { if (!isPlaying) startedAt = Time.time; }
		public void Stop() { startedAt = float.NaN; }
		/// <summary>
		/// Here Pause forgets the position, just as Stop does, while Unity keeps it so that Play
		/// resumes where the movie stopped.
		/// </summary>
		public void Pause() { startedAt = float.NaN; }
		public bool isPlaying { get { return !float.IsNaN(startedAt) && (loop || Time.time - startedAt < duration); } }
		public bool isReadyToPlay { get { return true; } }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public float frameRate = 30f;
		public AnimationClip() { }
		public AnimationClip(string name, float length) { m_Name = name; this.length = length; }
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float time, speed = 1f, weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0 ? speed / length : 0; } set { speed = value * length; } }
		/// <summary>
		/// This stub does nothing, while Unity limits the state to animating only that transform
		/// and, unless told otherwise, its children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		/// <summary>The clips, by name; the host fills it (the clips of the model, with their lengths).</summary>
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in clips.Concat(clip != null ? new[] { clip } : new AnimationClip[0]))
						if (c != null && !states.ContainsKey(c.name)) states[c.name] = new AnimationState { name = c.name, clip = c, wrapMode = c.wrapMode };
				}
				return states;
			}
		}
		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		public IEnumerator GetEnumerator() { return States.Values.ToList().GetEnumerator(); }
		public int GetClipCount() { return States.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public void AddClip(AnimationClip c, string newName)
		{
			clips.Add(c);
			States[newName] = new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode };
		}
		public void RemoveClip(string name) { States.Remove(name); }
		public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in States.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			if (!s.enabled) s.time = 0;
			s.enabled = true; s.weight = 1f;
			return true;
		}
		/// <summary>
		/// No fade happens here: the state switches at once, while Unity fades it in over
		/// fadeLength and fades the others out.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation) { Blend(animation, 1f); }
		public void Blend(string animation, float targetWeight) { AnimationState s = this[animation]; if (s != null) { s.enabled = true; s.weight = targetWeight; } }
		/// <summary>
		/// The weight is set at once and fadeLength is ignored, while Unity moves toward the target
		/// weight over that time.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation, targetWeight); }
		/// <summary>
		/// This stub plays the state at once and returns that same state, while Unity waits for the
		/// others to finish and returns a new copy of the state.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in States.Values) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		/// <summary>
		/// This stub poses nothing, while Unity applies the states' current times to the animated
		/// objects.
		/// </summary>
		public void Sample() { }
		internal override void EngineAwake() { if (playAutomatically && clip != null && enabled) Play(); }
		internal override void EngineUpdate()
		{
			if (!enabled) return;
			foreach (AnimationState s in States.Values)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) continue;
				if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) { s.enabled = false; s.time = 0; }
			}
		}
	}

	[Serializable]
	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, startEnergy, size, rotation, angularVelocity;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true, useWorldSpace = true, oneShot;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f, emitterVelocityScale = 0.05f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		[NonSerialized] List<Particle> live = new List<Particle>();
		[NonSerialized] float owed;
		public Particle[] particles { get { return live.ToArray(); } set { live = (value ?? new Particle[0]).ToList(); } }
		public int particleCount { get { return live.Count; } }
		public void ClearParticles() { live.Clear(); }
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				float e = Random.Range(minEnergy, maxEnergy);
				Vector3 v = worldVelocity + transform.TransformDirection(localVelocity) + Vector3.Scale(rndVelocity, Random.insideUnitSphere);
				live.Add(new Particle { position = useWorldSpace ? transform.position : Vector3.zero, velocity = v, energy = e, startEnergy = e, size = Random.Range(minSize, maxSize), color = Color.white });
			}
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			live.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
		}
		internal override void EngineUpdate()
		{
			if (!enabled) return;
			float dt = Time.deltaTime;
			for (int i = live.Count - 1; i >= 0; i--)
			{
				Particle p = live[i];
				p.energy -= dt;
				if (p.energy <= 0) { live.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				live[i] = p;
			}
			if (!emit) return;
			if (oneShot) { if (live.Count == 0) Emit(); return; }
			owed += Random.Range(minEmission, maxEmission) * dt;
			int n = (int)owed;
			owed -= n;
			Emit(n);
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, loop = true, playOnAwake = true;
		public float emissionRate = 10f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, duration = 5f, playbackSpeed = 1f;
		public Color startColor = Color.white;
		[NonSerialized] bool playing;
		[NonSerialized] int count;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get { return count; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { playing = false; }
		public void Clear() { count = 0; }
		/// <summary>
		/// The count only grows until Clear; unlike Unity, particles here never move and never die.
		/// </summary>
		public void Emit(int n) { count += n; }
		internal override void EngineAwake() { if (playOnAwake) playing = true; }
	}
}
