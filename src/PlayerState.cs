/*
 * Stores the player's current PState; setting the value it already holds changes nothing.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour
{
  [SerializeField]
  PState curState;
  public PState GetCurrentState()
  {
    return curState;
  }
  public void SetState(PState state)
  {
    if (curState != state)
      curState = state;
  }
}
