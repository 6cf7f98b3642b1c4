/*
 * Returns the point transforms of one of three pattern parents, chosen by BossPatterType. The
 * points are the parent's direct children in hierarchy order. Random is replaced by the enum value
 * numbered 0, 1 or 2, picked uniformly. The overloads can shuffle the result or turn it into world
 * positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HitPattern : MonoBehaviour
{
    [SerializeField] private Transform m_circularPattern;
    [SerializeField] private Transform m_sinePattern;
    [SerializeField] private Transform m_squarePattern;

    public List<Transform> GetPoints(BossPatterType patterType)
    {
        List<Transform> selectedPattern = null;

        if (patterType == BossPatterType.Random)
            patterType = (BossPatterType)Random.Range(0, 3);


        // A type with no case below leaves the result null.
        switch (patterType)
        {
            case BossPatterType.Circular:
                // Each call builds a new list, so shuffling it does not reorder the children in
                // the scene.
                selectedPattern = m_circularPattern.Cast<Transform>().ToList();
                break;
            case BossPatterType.Sine:
                selectedPattern = m_sinePattern.Cast<Transform>().ToList();
                break;
            case BossPatterType.Square:
                selectedPattern = m_squarePattern.Cast<Transform>().ToList();
                break;
        }

        return selectedPattern;
    }

    private List<Transform> GetRandomPoints(List<Transform> patternPoints)
    {
        // The list passed in is shuffled in place and returned; no copy is made.
        List<Transform> tempPoints = patternPoints;
        tempPoints.Shuffle();

        return tempPoints;
    }

    public List<Transform> GetPoints(BossPatterType patterType, bool isShuffle)
    {
        List<Transform> tempPoints = GetPoints(patterType);

        if (isShuffle)
            tempPoints.Shuffle();

        return tempPoints;
    }

    public List<Vector3> GetVector3Points(BossPatterType patterType, bool isShuffle = false)
    {
        var tempPoints = new List<Vector3>();

        // World positions are read at call time, so moving points give where they are at this
        // moment.
        foreach (var n in GetPoints(patterType))
            tempPoints.Add(n.transform.position);

        // Positions are shuffled after they are read, so no transform order is affected.
        if (isShuffle)
            tempPoints.Shuffle();

        return tempPoints;
    }
}
