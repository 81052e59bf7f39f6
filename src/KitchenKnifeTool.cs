/*
 * Keeps a dragged knife on the straight line between the minY and maxY markers. When the knife
 * comes within 0.5 units of minY's height, it snaps there and raises OnComplete. Picking the knife
 * up hides the tip.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class KitchenKnifeTool : MonoBehaviour
{
	private SpriteDrag m_drager;
	public Transform minY;
	public Transform maxY;
	public GameObject tip;
	public Action OnComplete;

	void Start()
	{
		m_drager = GetComponent<SpriteDrag>();
		m_drager.OnBeginDragAction += OnBeginDragAction;
		m_drager.OnDragAction += OnDragAction;
		m_drager.OnEndDragAction += OnEndDragAction;
	}

	private void OnBeginDragAction(SpriteDrag obj)
	{
		AudioManager.Instance.PlaySoundEffect("Tools/comm_pick", 1);
		tip.SetActive(false);
		RestrictDrag();
	}

	private void OnDragAction(SpriteDrag obj)
	{
		RestrictDrag();
		if (Mathf.Abs(transform.position.y - minY.position.y) < 0.5f) {
			// Dragging is off during the 0.2 s snap, so further drag events cannot start a second
			// snap; OnComplete fires after dragging is re-enabled.
			m_drager.canDrag = false;
			transform.DOMoveY(minY.position.y, 0.2f).OnComplete(() =>{
				m_drager.canDrag = true;
				if (OnComplete != null) {
					OnComplete();
				}
			});
		}
	}

	private void OnEndDragAction(SpriteDrag obj)
	{
		RestrictDrag();
	}

	void RestrictDrag()
	{
		float y = Mathf.Clamp(transform.position.y, minY.position.y, maxY.position.y);
		Vector3 pos = transform.position;
		// Derives x from y along the line: with minY at (0,0), maxY at (2,4) and y=2,
		// x=(2-0)*(2-0)/(4-0)+0=1. minY and maxY need different heights.
		pos.x = (maxY.position.x - minY.position.x) * (y - minY.position.y) / (maxY.position.y - minY.position.y) + minY.transform.position.x;
		pos.y = y;
		transform.position = pos;
	}
}
