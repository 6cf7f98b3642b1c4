/*
 * At Start, each child moves to local Z maxZ over 1 s, with child i starting after i seconds. It
 * then ping-pongs toward minZ every 2 s.
 */
using System.Linq;
using UnityEngine;

public class SinePattern : MonoBehaviour
{
    [SerializeField] private float minZ;

    [SerializeField] private float maxZ;
    private Transform[] pattern;

    private void Start()
    {
        pattern = transform.Cast<Transform>().ToArray();
        // A shared counter: the first moves finish in start order, so the n-th callback loops
        // child n.
        var patternIndex = 0;
        for (var i = 0; i < pattern.Length; i++)
            LeanTween.moveLocalZ(pattern[i].gameObject, maxZ, 1f).setDelay(i).setOnComplete(() =>
            {
                LeanTween.moveLocalZ(pattern[patternIndex].gameObject, minZ, 2f).setLoopPingPong();
                patternIndex++;
            });
    }

    private float offSetX = 2.5f;
}
