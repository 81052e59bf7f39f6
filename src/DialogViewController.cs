/*
 * Types a dialog line out character by character and keeps its background sized to the text.
 * SetText stores the plain line, draws all of it in a transparent rich-text colour, and schedules
 * Print to run repeatedly. Each Print call moves m_index on by one and recolours that prefix
 * opaque, and the final call restores the plain text. ShowAll jumps to that end state at once.
 * LateUpdate measures the text height every frame and makes the background 40 units taller than
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对话框视图视图类
/// </summary>
public class DialogViewController : MonoBehaviour {
    public Text dialogText;
    /// <summary>
    /// 背景图
    /// </summary>
    public RectTransform scale9Bg;

    public float delay = 0.2f;

    public float during = 0.5f;

    /// <summary>
    /// 对话颜色
    /// </summary>
    public Color32 fontColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// 上一句的内容
    /// </summary>
    string m_infoString;
    /// <summary>
    /// 把要打印出来的文字拆分成单个字符
    /// </summary>
    char[] m_info;
    /// <summary>
    /// 现在已经播到几了
    /// </summary>
    int m_index = 0;
    /// <summary>
    /// 不可见的颜色
    /// </summary>
    string m_colorHide;
    /// <summary>
    /// 可见的颜色
    /// </summary>
    string m_colorShow;
    void Awake() {
        //字体颜色不透明
        dialogText.color = fontColor;
        // For white, colorHex is "FFFFFF", which gives "#FFFFFF00" for hidden characters and
        // "#FFFFFFFF" for shown ones.
        string colorHex = fontColor.r.ToString("X2") + fontColor.g.ToString("X2") + fontColor.b.ToString("X2");
        m_colorHide = '#' + colorHex + "00";
        m_colorShow = '#' + colorHex + "FF";
    }

    void LateUpdate() {
        //动态计算背景图大小
        float textHeight = LayoutUtility.GetPreferredHeight(dialogText.rectTransform);
        Vector2 newSize = dialogText.rectTransform.sizeDelta;
        newSize.y = textHeight;
        dialogText.rectTransform.sizeDelta = newSize;

        Vector2 bgSize = scale9Bg.sizeDelta;
        bgSize.y = textHeight + 40;
        scale9Bg.sizeDelta = bgSize;
    }

    public virtual void SetText(string text) {
        LateUpdate();

        m_index = 0;
        dialogText.text = text;
        //拿到打印出来的文字
        m_infoString = dialogText.text;
        //把要打印出来的文字拆分成单个字符
        m_info = dialogText.text.ToCharArray();
        // Unrevealed characters stay in the string with zero alpha, so the line wraps and measures
        // at its full length from the start.
        dialogText.text = "<color='" + m_colorHide + "'>" + dialogText.text + "</color>";
        //延迟delay秒后开始，在during秒内逐字调用Print()
        // A line still typing stops first, so only the new one types.
        CancelInvoke("Print");
        // Print runs once per character, evenly spread: a 10-character line with during 0.5 is
        // called every 0.05 seconds, starting after 0.2 seconds.
        InvokeRepeating("Print", delay, during / m_info.Length);
    }
    /// <summary>
    /// 打印文字
    /// </summary>
    protected virtual void Print() {
        string shownText = string.Empty;
        string hiddenText = string.Empty;

        for (int i = 0; i < m_info.Length; i++) {
            if (i < m_index) {
                shownText += m_info[i];
            }
            else {
                hiddenText += m_info[i];
            }
        }
        dialogText.text = "<color='" + m_colorShow + "'>" + shownText + "</color><color='" + m_colorHide + "'>" + hiddenText + "</color>";
        m_index++;
        // The first call shows no characters, so after the last call only Length minus one are
        // coloured; swapping in the plain text completes the line.
        if (m_index == m_info.Length) {
            CancelInvoke("Print");
            dialogText.text = m_infoString;
        }
    }

    /// <summary>
    /// 直接显示全部文本
    /// </summary>
    public virtual void ShowAll() {
        if (m_index == m_info.Length) {
            return;
        }
        dialogText.text = m_infoString;
        m_index = m_info.Length;
        CancelInvoke("Print");
    }
}
