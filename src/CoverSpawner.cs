/*
 * Places cover objects on each newly entered tile. OnEnable hooks FillTileWithCovers to the
 * TileMgr TileChanged event, and OnDisable unhooks it. On a Normal tile it picks one random player
 * hiding point and one random enemy hiding point on each side, or a single player cover in the
 * tutorial, and hands each point to SpawnCover. SpawnCover instantiates the prefab, sets its
 * layer, tag and health, parents it under the tile and drops it onto the ground layer. Layers come
 * from GetLayerMask, which reads the inspector-filled m_coverDataList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoverSpawner : MonoBehaviour
{
	private enum ActorType
	{
		Player,
		Enemy,
	}
	
	[System.Serializable]
	private class CoverData
	{
		public ActorType actorType;
		/// <summary>
		/// Maps an actor type to the layer index its covers use; the [Layer] attribute shows the
		/// int as a layer picker in the inspector.
		/// </summary>
		[Layer] public int coverLayer;
	}
	
	[SerializeField] private LayerMask groundLayer;
	[SerializeField] private GameObject m_coverPrefab;

	[SerializeField] private List<CoverData> m_coverDataList;

	private void OnEnable()
	{
		Singleton<TileMgr>.Instance.TileChanged += FillTileWithCovers;
	}

	private void OnDisable()
	{
		Singleton<TileMgr>.Instance.TileChanged -= FillTileWithCovers;
	}

	private void FillTileWithCovers()
	{
		// Other tile types get no covers at all.
		if (Singleton<TileMgr>.Instance.CurrentTile.TileType == Game.TileSetType.Normal)
		{
			// In the tutorial only a single player cover is spawned.
			if (GameConfig.IS_TUTORIAL)
			{
				// The tutorial always uses the first right-side player point, so that array must
				// hold at least one entry.
				Transform tutorialPoint = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerHidingRightPoints[0];
				// Invulnerable with base health 10, so SpawnCover raises it to 20; the tag is
				// built from the enum name, giving "PlayerCovers".
				SpawnCover(tutorialPoint, GetLayerMask(ActorType.Player), ActorType.Player + "Covers", 10, true);
				return;
			}

			// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
			// Length-1; an empty array yields 0 and the lookup throws.
			Transform playerLeftPoint = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerHidingLeftPoints[Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerHidingLeftPoints.Length)];
			// RandomHelper.Chance(0.3f) decides invulnerability separately for each player cover.
			SpawnCover(playerLeftPoint, GetLayerMask(ActorType.Player), ActorType.Player + "Covers", 10, RandomHelper.Chance(0.3f));
			
			Transform playerRightPoint = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerHidingRightPoints[Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerHidingRightPoints.Length)];
			SpawnCover(playerRightPoint, GetLayerMask(ActorType.Player), ActorType.Player + "Covers", 10, RandomHelper.Chance(0.3f));

			Transform enemyLeftPoint = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyHidingLeftPoints[Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyHidingLeftPoints.Length)];
			// Enemy covers get only 3 health and keep the default isInvulnerable of false, so
			// their health is never doubled.
			SpawnCover(enemyLeftPoint, GetLayerMask(ActorType.Enemy), ActorType.Enemy + "Covers", 3);
			
			Transform enemyRightPoint = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyHidingRightPoints[Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyHidingRightPoints.Length)];
			SpawnCover(enemyRightPoint, GetLayerMask(ActorType.Enemy), ActorType.Enemy + "Covers", 3);
		}
	}

	bool RollChance
	{
		get
		{
			bool result = false;

			float chance = 30.0f;

            if (Random.Range(0,100) > chance)
			{
				if (Singleton<LevelManager>.Instance.CurLevel <= 3)
				{
					result = true;
				}
			}

			return result;
		}
	}

	/// <summary>
	/// The LayerMask argument carries the layer index from GetLayerMask and is assigned directly to
	/// GameObject.layer.
	/// </summary>
	void SpawnCover(Transform coverTrans, LayerMask layer, string tag, int maxHealth, bool isInvulnerable = false)
	{
		GameObject spawnedCover = null;
		
		if (GameConfig.IS_TUTORIAL)
		{
			// In the tutorial, the TutorialMgr cover prefab replaces m_coverPrefab, and the
			// instance is recorded on TutorialMgr.
			spawnedCover = Instantiate(Singleton<Tutorial.TutorialMgr>.Instance.TutorialCover, coverTrans.position, Quaternion.identity);
			Singleton<Tutorial.TutorialMgr>.Instance.SpawnedCover = spawnedCover;
		}
		else
		{
			spawnedCover = Instantiate(m_coverPrefab, coverTrans.position, Quaternion.identity);
		}
		
		spawnedCover.layer = layer;
		spawnedCover.tag = tag;

		// If cover is invulnerable, set its HP to x2 so it doesn't break as easily.
		if (isInvulnerable)
		{
			maxHealth *= 2;
		}
		// Max is set before Current, and InitCover receives the flag only after health is in
		// place.
		spawnedCover.GetComponent<CoverTest>().Health.Max = maxHealth;
		spawnedCover.GetComponent<CoverTest>().Health.Current = maxHealth;
		spawnedCover.GetComponent<CoverTest>().Health.Durable = false;
		spawnedCover.GetComponent<CoverTest>().InitCover(isInvulnerable);
		
		// Parenting under the current tile's CoverParent ties the cover to that tile instead of
		// the scene root.
		spawnedCover.transform.SetParent(Singleton<TileMgr>.Instance.CurrentTile.GetPoints().CoverParent);
		
		// Move the object to rest on top of the terrain.
		SpawnHelper.MoveObjectToSurface(spawnedCover, 10.0f, groundLayer, false);
	}
	
	/// <summary>
	/// Returns the coverLayer of the last m_coverDataList entry whose actorType matches, converted
	/// implicitly from int; with no match it returns 0.
	/// </summary>
	LayerMask GetLayerMask(ActorType type)
	{
		LayerMask layerMask = 0;
		
		m_coverDataList.ForEach(item =>
		{
			if (item.actorType == type)
			{
				layerMask = item.coverLayer;
			}
		});

		return layerMask;
	}

	void SpawnCovers(Transform[] coverPoints, int count, LayerMask layer, string tag, LayerMask unitsFilter, bool isInvulnerable)
	{
    }
}
