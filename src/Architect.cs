/*
 * Places a random building prefab at this object's position on start, then places another after a
 * delay each time a building reports it has finished sinking. Build lowers each new building by
 * half its height-scaled DestructionAmount and passes itself to Building.Init. The building calls
 * BuildingDemolished when its collapse starts and BuildingDestroyed when it is done, which
 * schedules the next Build.
 */
using System.Collections.Generic;
using UnityEngine;

public class Architect : MonoBehaviour
{
	[System.Serializable]
	public struct ParticlePositionPair
	{
		[SerializeField]
		ParticleSystem particle;
		[SerializeField]
		Transform transPosition;

		public void PlayParticle(Vector3 position)
		{
			if(particle == null)
			{
				return;
			}

			// The fixed transform wins if set; otherwise the caller's position is used.
			Vector3 pos = transPosition == null ? position : transPosition.position;
			ParticleSystem particleInstance = Instantiate(particle) as ParticleSystem;
			particleInstance.transform.position = pos;
		}
	}

	[SerializeField]
	List<Building> possibleBuildings;

	[SerializeField]
	bool randomTime;

	[SerializeField]
	float time1;
	[SerializeField]
	float time2;

	[SerializeField]
	ParticlePositionPair constructionParticle;
	[SerializeField]
	ParticlePositionPair demolitionParticle;

	void Start ()
	{
		Build ();
	}
	
	public void BuildingDemolished()
	{
		demolitionParticle.PlayParticle(transform.position);
	}

	public void BuildingDestroyed()
	{
		float buildTime = randomTime ? Random.Range(time1, time2) : time1;
		Invoke("Build", buildTime);
	}

	void Build ()
	{
		if(audio != null)
		{
			audio.Play();
		}

		constructionParticle.PlayParticle(transform.position);
		Building building = Instantiate(possibleBuildings.GetRandomElement()) as Building;
		Vector3 position = transform.position;

		// With a Y scale of 1.45 the factor is 2, so a DestructionAmount of 3 becomes 6; a Y scale
		// of 0.45 leaves it unchanged.
		building.DestructionAmount *= 1 + building.transform.localScale.y - 0.45f;
		position.y -= building.DestructionAmount / 2;
		building.transform.position = position;
		building.Init(this);
	}
}
