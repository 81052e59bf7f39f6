/// <summary>
/// Callbacks the more-games service sends, by name, to the object registered with
/// setGameObjectNameForMGM.
/// </summary>
public interface IMoreGameInterface
{
    void OnMoreGameDownloadImagesFinished(string message);

    void OnMoreGameDidAppear(string message);

    void OnMoreGameDidDisappear(string message);
}
