/// <summary>
/// Lists menu choices: five chapters, exit, restart and resume.
/// </summary>
[System.Serializable]
public enum MenuActions
{
    Chapter1,
    Chapter2,
    Chapter3,
    Chapter4,
    Chapter5,
    ExitGame,
    Restart,
    Resume,
}
