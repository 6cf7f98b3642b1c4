/*
 * Sets the scene's directional light from a per-tile-type preset: ChangeEnvLight copies the
 * intensity, shadow strength and colour of the matching EnvLightData onto dirLight.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnvLightData
{
   public TileMapType type;
   public float intensity;
   public float strength;
   public Color color;
}

public class EnvMgr : Singleton<EnvMgr>
{

   [Header("Lightning")]
   [SerializeField] private Light dirLight;
   [SerializeField] private List<EnvLightData> envDataSetList = new List<EnvLightData>();
   public void ChangeEnvLight(TileMapType type)
   {
      // Takes the first entry of that type; with no entry, Find returns null.
      var res = envDataSetList.Find(x => x.type == type);
      dirLight.intensity = res.intensity;
      dirLight.shadowStrength = res.strength;
      dirLight.color = res.color;
   }
   private void UpdateEnv()
   {

   }
}
