/*
 * The scenes by build index: the start (GlobalManager), the lobby and the six stages. A stage's
 * math tables lie under Resources/<its number>/.
 */
public enum SceneID
{
    START,
    LOBBY,
    Triple7,
    Thor,
    Monkey,
    Blazing7,
    TrebleDia,
    QuickBeat
}
