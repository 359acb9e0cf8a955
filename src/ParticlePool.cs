using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the particle prefabs and hands out pooled instances by prefab name, reusing one whose
/// particle is no longer alive.
/// </summary>
public class ParticlePool : MonoBehaviour {

	public List<PooledParticle> particles;

	private Dictionary<string, List<PooledParticle>> _pool = new Dictionary<string, List<PooledParticle>>();

	public GameObject GetParticle(string particleName)
	{
		List<PooledParticle> instances;
		if(!_pool.TryGetValue(particleName, out instances))
		{
			instances = new List<PooledParticle>();
			_pool.Add(particleName, instances);
		}

		PooledParticle particle = null;
		foreach(PooledParticle p in instances)
		{
			if(p != null && !p.IsAlive())
			{
				particle = p;
				break;
			}
		}

		if(particle == null)
		{
			foreach(PooledParticle prefab in particles)
			{
				if(prefab.name == particleName)
				{
					particle = (PooledParticle)Instantiate(prefab);
					instances.Add(particle);
					break;
				}
			}
		}

		particle.gameObject.SetActive(true);
		particle.SetAlive(true);
		return particle.gameObject;
	}
}
