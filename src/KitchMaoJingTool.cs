/*
 * Counts hovered colliders from the inherited cols list, hiding and shrinking each one on first
 * contact and reporting count/total as progress. When the count reaches the total set by Init,
 * dragging stops, BackPosition is called, the look is reset and onComplete fires.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class KitchMaoJingTool : SpriteCollisionTriggerTool 
{
	public int m_total;
	int m_count;

	public Action onComplete;

	public void Init(int total)
	{
		m_total = total;
		m_count = 0;
		m_drag.canDrag = true;
	}

	protected override void OnToolHover(Collider2D[] hoverObjs)
	{
		var collider = hoverObjs[0];

		foreach (var col in cols) 
		{
			if(col.gameObject == collider.gameObject)
			{
				col.transform.DOScale(0, 0.4f);
				// Disabling the collider keeps the same object from being counted twice.
				col.enabled = false;
				m_count++;

				KitchenManager.instance.uiController.SetProgress(m_count * 1.0F / m_total);

				if(m_count == m_total)
				{
					m_drag.canDrag = false;
					m_drag.BackPosition();

					m_drag.transform.localScale = Vector3.one;
					m_render.sprite = m_default;

					if(draggingTips)
						draggingTips.gameObject.SetActive(false);

					if(!string.IsNullOrEmpty(draggingSoundPath))
					{
						AudioManager.Instance.StopMusicByPath(draggingSoundPath);
					}

					if(onComplete != null)
						onComplete();
				}

				break;
			}
		}
	}
}
