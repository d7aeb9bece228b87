/*
 * Each frame, shifts every live particle by the negated CurrentDirection. A particle that falls
 * behind RotatingContainer's forward plane is respawned KillParticleDistance ahead, within about
 * 45 degrees either side around world up. Particles in the outer fifth of that distance blend
 * their color, and optionally their height, from the far values toward the near ones. Nearer
 * particles snap to the emitter's height and to EndColor.
 */
using UnityEngine;
[RequireComponent(typeof(ParticleSystem))]
public class DestroyFarAwayParticles : MonoBehaviour
{
	public Vector3 CurrentDirection;
	public Transform RotatingContainer;
	public bool changeHeight;

	[Header("Color")]
	public bool ChangeColor;
	public Color StartColor;
	public Color EndColor;

	ParticleSystem _particleSystem;
	ParticleSystem.Particle[] _particles;
	public float KillParticleDistance = 50000f;

	private void Start()
	{
		_particleSystem = GetComponent<ParticleSystem>();
		// The buffer is sized to maxParticles so that GetParticles can copy out every live
		// particle.
		_particles = new ParticleSystem.Particle[_particleSystem.maxParticles];
	}

	private void Update()
	{
		int numParticles = _particleSystem.GetParticles(_particles);

		for (int i = 0; i < numParticles; i++)
		{
			// The distance is measured before this frame's move and is used later for the fade
			// band.
			var dist = Vector3.Distance(_particles[i].position, RotatingContainer.position);
			_particles[i].position += -CurrentDirection;

			var planeForward = RotatingContainer.forward;
			var nextPos = _particles[i].position;

			var v = planeForward;
			var w = nextPos - RotatingContainer.transform.position;

			var dot = Vector3.Dot(v, w);

			// A negative dot product means the particle is behind the container relative to its
			// forward axis.
			if (dot < 0)
			{
				// The integer overload of Random.Range gives whole degrees from -45 to 44.
				_particles[i].position = RotatingContainer.position + Quaternion.AngleAxis(Random.Range(-45, 45), Vector3.up) * RotatingContainer.forward * KillParticleDistance;
				if (changeHeight)
				{
					_particles[i].position = new Vector3(_particles[i].position.x, -8000, _particles[i].position.z);
				}
				else
				{
					_particles[i].position = new Vector3(_particles[i].position.x, transform.position.y, _particles[i].position.z);
				}

				if (ChangeColor)
				{
					_particles[i].startColor = StartColor;
				}
				_particles[i].startLifetime = _particles[i].startLifetime;

			}
			else
			{
				var colorBreakDist = KillParticleDistance * 0.8f;
				if (dist >= colorBreakDist)
				{
					// With the default 50000, the band starts at 40000. A particle at 45000 gets h
					// = 1 - 5000/10000 = 0.5, so it sits halfway between the far and near color
					// and height.
					var h = 1 - ((dist - colorBreakDist) / (KillParticleDistance - colorBreakDist));
					if (changeHeight)
					{
						_particles[i].position = new Vector3(_particles[i].position.x, Mathf.SmoothStep(-8000, transform.position.y, h), _particles[i].position.z);
					}
					if (ChangeColor)
					{
						_particles[i].startColor = Color.Lerp(StartColor, EndColor, h);
					}
				}
				else
				{
					_particles[i].position = new Vector3(_particles[i].position.x, transform.position.y, _particles[i].position.z);
					if (ChangeColor)
					{
						_particles[i].startColor = EndColor;
					}
				}

			}
		}
		// Only the first numParticles entries are written back, so slots past that count are
		// ignored.
		_particleSystem.SetParticles(_particles, numParticles);
	}

}
