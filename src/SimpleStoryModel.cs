/*
 * Turns CSV text into an ordered list of story steps and hands them out one at a time. InitData
 * treats the first row as column headers and builds one SimpleStoryVO for each following row.
 * GetNextStep then moves a cursor through that list.
 */
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// 以CSV为模型格式的简单剧情系统
/// </summary>
public class SimpleStoryModel {
    /// <summary>
    /// 剧情列表
    /// </summary>
    public List<SimpleStoryVO> storyList;

    /// <summary>
    /// Starts at -1 so that the first GetNextStep call returns entry 0.
    /// </summary>
    private int m_currentStep = -1;
    public int currentStep { get { return m_currentStep; } }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitData(string csvData) {
        storyList = new List<SimpleStoryVO>();
        List<List<string>> table = CSV.Decode(csvData);

        List<string> headList = table[0];
        int rowLength = table.Count;
        int columnLength = table[0].Count;
        // Row 0 is the header, so data starts at row 1; every data row is added, even one whose
        // cells are all empty.
        for (int i = 1; i < rowLength; i++) {
            List<string> rowList = table[i];
            SimpleStoryVO currentSingle = new SimpleStoryVO();
            storyList.Add(currentSingle);
            for (int j = 0; j < columnLength; j++) {
                string value = rowList[j];
                // Empty cells are skipped and leave the field at null or 0; columns with
                // unrecognised headers are ignored.
                if (string.IsNullOrEmpty(value)) continue;
                string head = headList[j];
                switch (head) {
                    case "target":
                        currentSingle.target = value;
                        break;
                    case "action":
                        currentSingle.action = value;
                        break;
                    case "value":
                        currentSingle.value = value;
                        break;
                    case "during":
                        // The sheet's numbers use a dot as decimal separator, whatever the device's culture.
                        currentSingle.during = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "anim":
                        currentSingle.anim = value;
                        break;
                    case "wait":
                        currentSingle.wait = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 去到下一个分镜
    /// </summary>
    public SimpleStoryVO GetNextStep() {
        // At the end of the list it returns null and leaves the cursor where it is, so repeated
        // calls keep returning null.
        if (m_currentStep + 1 >= storyList.Count) return null;
        m_currentStep++;
        return storyList[m_currentStep];
    }
}
