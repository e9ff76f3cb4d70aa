// Stand-in for the Unity engine (UnityEngine components and assets): Camera, renderers,
// Material, Texture2D, Sprite, AudioClip/AudioSource (the sound device prints the clip's name),
// ParticleSystem, the legacy Animation with named clips, and the Animator with parameters and
// StateMachineBehaviours on one plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera tagged MainCamera on an active scene object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				}
				return null;
			}
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_Materials = new Material[1];

		public Material material
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		/// <summary>Stand-in only: a blank material with that name.</summary>
		public Material(string name) { this.name = name; }
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
		/// <summary>Stand-in only: a blank sprite with that name.</summary>
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		/// <summary>Stand-in only: a silent clip with that name.</summary>
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>The sound device's stand-in: playing prints "sound: &lt;clip name&gt;".</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		/// <summary>Plays the clip each time its object becomes active.</summary>
		public bool playOnAwake = true;
		[NonSerialized] bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			if (!Playable())
				return;
			m_Playing = clip != null;
			if (clip != null)
				Host.Print("sound: " + clip.name);
		}

		public void Stop() { m_Playing = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null)
			{
				Debug.LogError("PlayOneShot was called with a null AudioClip.");
				return;
			}
			if (Playable())
				Host.Print("sound: " + clip.name);
		}

		bool Playable()
		{
			if (isActiveAndEnabled)
				return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}
	}

	/// <summary>A holder: Play does nothing.</summary>
	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
	}

	/// <summary>One clip's playback state inside an Animation.</summary>
	public class AnimationState
	{
		public AnimationClip clip;
		public float time;
	}

	/// <summary>
	/// Legacy animation: named clips (AddClip), Play, IsPlaying, GetClip, this[name]. Nothing is
	/// animated; the last clip played counts as playing until another Play.
	/// </summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		List<string> m_ClipNames = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> m_States;
		[NonSerialized] string m_Playing;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips.Add(clip);
			m_ClipNames.Add(newName);
			m_States = null;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public AnimationState this[string name]
		{
			get
			{
				if (m_States == null)
				{
					m_States = new Dictionary<string, AnimationState>();
					for (int i = 0; i < m_Clips.Count; i++)
						m_States[m_ClipNames[i]] = new AnimationState { clip = m_Clips[i] };
				}
				m_States.TryGetValue(name, out AnimationState s);
				return s;
			}
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			s.time = 0f;
			m_Playing = animation;
			return true;
		}

		public bool IsPlaying(string name) { return m_Playing == name; }
	}

	public enum AvatarIKGoal
	{
		LeftHand = 2,
		RightHand = 3
	}

	/// <summary>The state a layer is in; the stand-in has one plain state, "Base Layer.Default".</summary>
	public struct AnimatorStateInfo
	{
		int m_Name, m_Tag;

		internal AnimatorStateInfo(string name, string tag)
		{
			m_Name = Animator.StringToHash(name);
			m_Tag = Animator.StringToHash(tag);
		}

		public int shortNameHash { get { return m_Name; } }
		public int tagHash { get { return m_Tag; } }
	}

	/// <summary>Behaviours on the Animator's state; the host adds them with Animator.AddBehaviour.</summary>
	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>
	/// Parameters by name or hash (StringToHash), one plain state, and StateMachineBehaviours: while
	/// enabled on an active object, each frame after LateUpdate it calls OnStateEnter once, then
	/// OnStateUpdate and OnStateIK, with layer 0. IK and look-at targets are only kept.
	/// </summary>
	public class Animator : Behaviour
	{
		List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
		[NonSerialized] Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		[NonSerialized] Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		[NonSerialized] internal bool entered;
		[NonSerialized] Vector3[] m_IKPosition = new Vector3[4];
		[NonSerialized] Quaternion[] m_IKRotation = new Quaternion[4];
		[NonSerialized] float[] m_IKPositionWeight = new float[4], m_IKRotationWeight = new float[4];
		[NonSerialized] Vector3 m_LookAtPosition;
		[NonSerialized] float m_LookAtWeight;

		/// <summary>Stand-in only: puts a behaviour on this Animator's state (Instantiate copies it).</summary>
		public void AddBehaviour(StateMachineBehaviour behaviour) { m_Behaviours.Add(behaviour); }

		internal List<StateMachineBehaviour> behaviours { get { return m_Behaviours; } }

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			List<T> list = new List<T>();
			foreach (StateMachineBehaviour b in m_Behaviours)
				if (b is T)
					list.Add((T)b);
			return list.ToArray();
		}

		/// <summary>CRC-32 of the name, so a name and its hash address the same parameter.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { m_Bools.TryGetValue(id, out bool v); return v; }
		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { m_Floats.TryGetValue(id, out float v); return v; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo("Default", string.Empty);
		}

		/// <summary>No transitions, so the next state is empty (all hashes 0).</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPosition[(int)goal] = goalPosition; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_IKRotation[(int)goal] = goalRotation; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKPositionWeight[(int)goal] = value; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_IKRotationWeight[(int)goal] = value; }
		public void SetLookAtPosition(Vector3 lookAtPosition) { m_LookAtPosition = lookAtPosition; }
		public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { m_LookAtWeight = weight; }

		/// <summary>One frame of the state machine (called by the host loop).</summary>
		internal void Tick()
		{
			if (!isActiveAndEnabled)
			{
				entered = false;
				return;
			}
			if (!entered)
			{
				entered = true;
				foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
					Engine.Guard(() => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
			}
			foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
				Engine.Guard(() => b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0));
			foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
				Engine.Guard(() => b.OnStateIK(this, GetCurrentAnimatorStateInfo(0), 0));
		}
	}
}
