/*
 * Spawns ground markers for incoming projectiles. Each overload instantiates the marker prefab
 * above the landing point, facing straight down. It then starts the marker's countdown coroutine
 * for timeToTarget. The longer overloads also set the projector's size from radius and the
 * marker's colour.
 */
using UnityEngine;

public class MarkersManager : Singleton<MarkersManager>
{
  [SerializeField]
  private GameObject projectileMarkerPrefab = null;
  [SerializeField]
  float projectorHeight = 0;

  public void SpawnMarker(Vector3 landingPos, Projectile projectile, float timeToTarget)
  {
    // The marker sits projectorHeight above the landing point, so a height of 5 puts it at
    // landingPos.y + 5 and its projector casts down onto the ground.
    ProjectileMarker marker = Instantiate(projectileMarkerPrefab, landingPos + Vector3.up * projectorHeight, Quaternion.LookRotation(Vector3.down)).GetComponent<ProjectileMarker>();
    // The coroutine is started on this manager rather than on the marker, so it runs only while
    // the manager stays active.
    StartCoroutine(marker.StartMarker(timeToTarget));
  }

  public void SpawnMarker(Vector3 landingPos, Projectile projectile, float timeToTarget, float radius)
  {
    ProjectileMarker marker = Instantiate(projectileMarkerPrefab, landingPos + Vector3.up * projectorHeight, Quaternion.LookRotation(Vector3.down)).GetComponent<ProjectileMarker>();
    // An orthographic projector's size is its half-height, so radius sets the marked circle's
    // radius in world units.
    marker.GetComponent<Projector>().orthographicSize = radius;
    StartCoroutine(marker.StartMarker(timeToTarget));
  }

  public void SpawnMarker(Vector3 landingPos, Projectile projectile, float timeToTarget, float radius, ColorType type)
  {
    ProjectileMarker marker = Instantiate(projectileMarkerPrefab, landingPos + Vector3.up * projectorHeight, Quaternion.LookRotation(Vector3.down)).GetComponent<ProjectileMarker>();
    marker.GetComponent<Projector>().orthographicSize = radius;
    marker.GetComponent<ProjectileMarker>().ChangeColor(type);
    StartCoroutine(marker.StartMarker(timeToTarget));
  }
}
