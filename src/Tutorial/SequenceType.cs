namespace Tutorial
{
    /// <summary>
    /// Which setup of TutorialMgr a tutorial step runs.
    /// </summary>
    public enum SequenceType { Tutorial1, Tutorial2, Tutorial3, Tutorial4, Tutorial5 }
}
