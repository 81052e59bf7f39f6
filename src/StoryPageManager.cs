/*
 * Story page entry: Awake publishes the instance for static access, Init prepares the view
 * controller, and once loading is removed the first dialog plays and a screen event is sent.
 */
using UnityEngine;

public class StoryPageManager : GamePageManager 
{
    public static StoryPageManager Instance;

    [Space]
    public StoryViewController viewController;
    public StoryPageDialogController dialogController;

    private void Awake()
    {
        Instance = this;
    }
    protected override void Init()
    {
        viewController.Init();
    }
    protected override void OnLoadingRemoved()
    {
        dialogController.ShowDialog1();
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_loading");
    }
}
