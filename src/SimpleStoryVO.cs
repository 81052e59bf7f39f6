/// <summary>
/// 简单剧情系统的单元值对象格式
/// </summary>
public class SimpleStoryVO {

    public string target;

    public string action;

    public string value;

    /// <summary>
    /// Seconds, parsed with the invariant culture; 0 when the cell is empty.
    /// </summary>
    public float during;

    public string anim;

    public float wait;
}
