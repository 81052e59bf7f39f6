/*
 * Keeps a filled Image in step with a 0–1 progress value, also in edit mode; the setter updates
 * fillAmount only when the value actually changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour {
	[SerializeField,Range(0,1)] float m_progress = 0.0f; 
	public Image bar;

	public float progress { 
		get{
			return m_progress;
		}
		set{
			if (m_progress != value)
            {
				m_progress = value;

                UpdateProgress();

            }


        }
    }

    void Start()
    {
		if (bar) {
			bar.type = Image.Type.Filled;
		}
    }

    void UpdateProgress()
    {
        if (bar)
        {
			bar.fillAmount = progress;
        }
    }
}
