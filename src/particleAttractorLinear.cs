/*
 * Pulls every live particle of the attached system toward a target each frame and bounces the
 * target's parent when a particle trigger fires.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorLinear : MonoBehaviour {
	ParticleSystem ps;
	ParticleSystem.Particle[] m_Particles;
	public Transform target;
	public float speed = 5f;
	int numParticlesAlive;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem> ();
		if (!GetComponent<Transform> ())
			GetComponent<Transform> ();
	}

	// Update is called once per frame
	void Update () {
		m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];
		numParticlesAlive = ps.GetParticles (m_Particles);
		// Fraction of the remaining gap covered this frame: speed 5 at 60 fps gives about 0.083;
		// being unclamped, a step above 1 overshoots.
		float step = speed * Time.deltaTime;
		for (int i = 0; i < numParticlesAlive; i++) { 
			m_Particles[i].position = Vector3.LerpUnclamped (m_Particles[i].position, target.position, step);
		}
		ps.SetParticles (m_Particles, numParticlesAlive);
	}

    void OnParticleTrigger()
    {
        if (target.parent.gameObject != null)
        {
            BounceObj.Bounce(target.parent.gameObject, 1.1f, 0.05f);
        }
    }
}
