/*
 * Tracks an index and the active object over an ordered array of step objects. Start adopts the
 * first step already active, and NextStep, PrevStep and SetStep each activate the target step
 * before hiding the previously active one.
 */
using UnityEngine;

//由于游戏需要一步一步进入下一步，此脚本用于存储一步一步的物体，需要显示一个步骤后，自动隐藏其他步骤
public class StepCollect : MonoBehaviour 
{
    public GameObject[] steps;

    //显示下一步后，当前步骤就不显示。（Warn：如果此项选False，最后一步时，需要关闭节点）
    public bool isRecycle;

    //保存已经激活的对象
    private GameObject m_active;
    //保存步骤序号
    private int m_stepIndex;

    public GameObject active
    {
        get { return m_active; }
    }

    public int stepIndex
    {
        get { return m_stepIndex; }
    }

	// Use this for initialization
	void Start () 
    {
        // If no step is active, m_active stays null and the index stays 0.
        for ( int i = 0; i < steps.Length; i++ )
        {
            if ( steps[i].activeSelf )
            {
                m_active = steps[i];
                m_stepIndex = i;
                break;
            }
        }
	}

    public void NextStep()
    {
        m_stepIndex++;
        if (isRecycle)
        {
            // With three steps, NextStep from index 2 wraps to 0.
            if (m_stepIndex >= steps.Length)
            {
                m_stepIndex = 0;
            }
        }
        else
        {
            if (m_stepIndex >= steps.Length)
            {
                m_stepIndex = steps.Length - 1; //如果不循环播放，就把指针指向最后一步
                return;
            }
        }
        
        GameObject go = steps[m_stepIndex];
        go.SetActive(true);

        if (m_active && m_active != go)
        {
            m_active.SetActive(false);
        }

        m_active = go;
        
    }

    public void PrevStep()
    {
        m_stepIndex--;

        // With recycling on, PrevStep at the first step clamps to 0 and reactivates it; without
        // recycling it returns without changing anything visible.
        if (isRecycle)
        {
            if (m_stepIndex < 0)
            {
                m_stepIndex = 0;
            }
        }
        else
        {
            if (m_stepIndex < 0)
            {
                m_stepIndex = 0; 
                return;
            }
        }


        GameObject go = steps[m_stepIndex];
        go.SetActive(true);

        if (m_active && m_active != go)
        {
            m_active.SetActive(false);
        }

        m_active = go;
    }

    /// <summary>
    /// The index must lie within steps; unlike the other methods it hides the old step whenever one
    /// is active.
    /// </summary>
    public void SetStep(int index)
    {
        if (m_stepIndex == index)
        {
            return;
        }

        m_stepIndex = index;

        GameObject go = steps[m_stepIndex];
        go.SetActive(true);

        if (m_active)
        {
            m_active.SetActive(false);
        }

        m_active = go;
    }

    public bool IsOver()
    {
        // True at the last step; with three steps, index 2 gives 3 >= 3.
        return m_stepIndex + 1 >= steps.Length || m_stepIndex < 0;
    }
}
