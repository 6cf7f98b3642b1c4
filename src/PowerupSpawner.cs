/*
 * On each TileChanged event from TileMgr, PopulateTile may place one treasure chest on a Normal
 * tile outside boss stages. With probability chance it picks a random enemy power-up point, stops
 * there in the tutorial, and otherwise instantiates a random chest from PowerUpMgr under
 * PowerUpMgr's parent, so PowerUpMgr.Reset clears it later.
 */
using Game;
using UnityEngine;

public class PowerupSpawner : MonoBehaviour
{
	[SerializeField] private PowerUp[] powerupPrefabs;
	[SerializeField] private Transform powerupParent;
	[SerializeField] private LayerMask surfaceFilter;
	[SerializeField] private int powerupCount = 1;
	[SerializeField] private float chance = 0.2f;
	
	private void OnEnable()
	{
		Singleton<TileMgr>.Instance.TileChanged += PopulateTile;
	}

	private void OnDisable()
	{
		Singleton<TileMgr>.Instance.TileChanged -= PopulateTile;
	}

	void PopulateTile()
	{
		TileSet curTile = Singleton<TileMgr>.Instance.CurrentTile;
		
		// Spawn Power Ups only in Normal path
		if (curTile.TileType == TileType.NORMAL)
		{
			// Random.Range with float bounds includes both ends, so with chance 0.2 about one tile
			// in five passes.
			bool isPowerActive = Random.Range(0f,1f) <= chance ? true : false;
			if (isPowerActive && Singleton<EnemySpawner>.Instance.IsBossStage == false)
			{
				    var enemySpawnPoints = curTile.GetPoints().EnemyPowerupPoints;
				    // An empty EnemyPowerupPoints array gives index 0 and the lookup throws.
				    Transform point = enemySpawnPoints[Random.Range(0, enemySpawnPoints.Length)];

				    // It's for chest spawn
				    if (GameConfig.IS_TUTORIAL)
				    {
					    return;
				    }
				    
				    // The chest is placed at the point's x and z, with y forced to 0.
				    GameObject chest = Instantiate(Singleton<PowerUpMgr>.Instance.GetRandomChest(), new Vector3(point.transform.position.x, 0,point.transform.position.z), Quaternion.identity);
				    chest.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);
				    
				    // The target takes the camera's x and z with this spawner's y, so the chest
				    // turns to face the camera across the ground.
				    Vector3 targetPosition = new Vector3(Camera.main.transform.position.x, this.transform.position.y, Camera.main.transform.position.z);
				    
				    chest.transform.LookAt(targetPosition);
				    
			}
		}
	}
}
