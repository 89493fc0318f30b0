/// <summary>
/// Runs a scripted opening instead of the first audience.
/// </summary>
public static class ScenarioManager
{
    public static void StartScenario(Scenarios scenario)
    {
        switch (scenario)
        {
        case Scenarios.StartWithWar:
            // The war report leads on to the first audience through Help.ChooseNextEvent.
            Alpha.SceneController.Instance.DialogsPool.ShowDialog(Dialogs.StartWarDialog(() => Gameplay.Instance.StartWar()));
            break;
        }
    }
}
