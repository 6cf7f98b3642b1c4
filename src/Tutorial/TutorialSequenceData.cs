/*
 * Serializable record of one tutorial step: its name, its sequence type, and its init and
 * completed flags.
 */
using UnityEngine;

namespace Tutorial
{
    [System.Serializable]
    public class TutorialSequenceData
    {
        public string name;
        public SequenceType sequenceType;
        public bool isInit;
        public bool isCompleted;
    }
}
