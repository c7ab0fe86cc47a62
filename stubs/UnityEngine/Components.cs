/*
 * Stand-in for Unity's built-in components. Nothing is drawn or heard here: what a person would
 * see or hear is printed as one line (a sound's name, a texture put on, particles played).
 * Camera, Renderer, Material, Shader, Texture: the data the scripts set. AudioSource plays for
 * its clip's length (read from the WAV file). ParticleSystem emits particles that live for
 * startLifetime and renews them while a looping system plays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60;

		public static Camera main {
			get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera" && Engine.Running(c)); }
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public Ray ScreenPointToRay(Vector3 point) {
			return new Ray { origin = ScreenToWorldPoint(point), direction = transform.forward };
		}

		// A plane ten units tall in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 point) {
			float unit = 10f / Screen.height;
			return transform.position + new Vector3((point.x - Screen.width / 2) * unit, (point.y - Screen.height / 2) * unit, point.z);
		}
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial; } }
	}

	public class Material : Object {
		Texture texture;

		public Shader shader;
		public int renderQueue { get; set; }

		public Material(Shader shader) {
			this.shader = shader;
		}

		public Texture mainTexture {
			get { return texture; }
			set {
				texture = value;
				Console.WriteLine("[texture] " + name + " shows " + value.name);
			}
		}
	}

	public class Shader : Object {
		public bool isSupported = true;
	}

	public class Texture : Object {
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		// The length is the data size over the byte rate of the file's header.
		internal static AudioClip FromWav(string file) {
			byte[] wav = File.ReadAllBytes(file);
			int byteRate = BitConverter.ToInt32(wav, 28);
			int at = 12;
			while (System.Text.Encoding.ASCII.GetString(wav, at, 4) != "data") {
				at += 8 + BitConverter.ToInt32(wav, at + 4);
			}
			return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = (float)BitConverter.ToInt32(wav, at + 4) / byteRate };
		}
	}

	public class AudioSource : Behaviour {
		bool playing;
		float startsAt;

		public bool playOnAwake = true;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public AudioClip clip;

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time < startsAt + clip.length / Math.Abs(pitch)); }
		}

		public void Play() {
			PlayDelayed(0);
		}

		public void PlayDelayed(float delay) {
			playing = true;
			startsAt = Time.time + delay;
			Console.WriteLine("[sound] " + clip.name + (loop ? " (loop)" : "") + (delay > 0 ? " in " + delay + " s" : ""));
		}

		public void Stop() {
			playing = false;
		}
	}

	public class ParticleSystem : Component {
		readonly List<Particle> particles = new List<Particle>();
		bool playing;

		public bool loop;
		public int maxParticles = 5;
		public float startLifetime = 1;
		public float startSize = 1;
		public Color startColor = Color.white;

		public struct Particle {
			internal float remaining;
			public Color color;
			public float size;
		}

		public void Play() {
			playing = true;
			Emit();
			Console.WriteLine("[particles] " + name);
		}

		public void Stop() {
			playing = false;
		}

		public void Clear() {
			particles.Clear();
		}

		public int GetParticles(Particle[] into) {
			int n = Math.Min(into.Length, particles.Count);
			particles.CopyTo(0, into, 0, n);
			return n;
		}

		public void SetParticles(Particle[] from, int count) {
			for (int i = 0; i < count && i < particles.Count; i++) {
				particles[i] = new Particle { remaining = particles[i].remaining, color = from[i].color, size = from[i].size };
			}
		}

		void Emit() {
			while (particles.Count < maxParticles) {
				particles.Add(new Particle { remaining = startLifetime, color = startColor, size = startSize });
			}
		}

		internal override void Tick() {
			for (int i = 0; i < particles.Count; i++) {
				particles[i] = new Particle { remaining = particles[i].remaining - Time.deltaTime, color = particles[i].color, size = particles[i].size };
			}
			particles.RemoveAll(p => p.remaining <= 0);
			if (playing && loop) {
				Emit();
			}
		}
	}
}
