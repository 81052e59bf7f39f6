/*
 * Handles a mop that cleans painted surfaces. Start builds m_checkers in parallel with painters,
 * so each painter needs a PaintCompleteChecker on the same object. On every drag frame the trigger
 * point's screen position is drawn into all painters and their checkers, and the average checker
 * progress goes to onProgress and the kitchen UI. When every checker reaches 0.9, the tool and
 * painters are destroyed and completion is signalled. Update swaps two sprites while dragging to
 * animate the mop.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UEngine;

public class KitchenMopTool : MonoBehaviour {
	public Sprite usedSprite1;
	public Sprite usedSprite2;

	public RenderTexturePainter[] painters;

	public Action onComplete;
	public Action<float > onProgress;

	public GameObject tip;
	public GameObject draggingTip;

	SpriteDrag m_drag;
	Collider2D m_colliderSelf;
	SpriteRenderer m_render;

	Sprite m_defaultSprite;
	PaintCompleteChecker[] m_checkers;
	public string startDragSoundTipPath;
	void Start () {
		m_colliderSelf = GetComponent<Collider2D>();
		m_drag = GetComponent<SpriteDrag>();
		m_drag.OnBeginDragAction +=OnBeginDragAction;
		m_drag.OnEndDragAction +=OnEndDragAction;
		m_drag.OnDragAction+=OnDragingAction;
		m_render = m_drag.GetComponent<SpriteRenderer>();
		m_defaultSprite = m_render.sprite;

		m_checkers = new PaintCompleteChecker[painters.Length];
		for(int i=0;i<painters.Length;i++)
		{
			m_checkers[i] =painters[i].GetComponent<PaintCompleteChecker>();
		}
	}

	/// <summary>
	/// Switches both the collider and the drag flag, so the mop can neither be hit nor moved when
	/// disabled.
	/// </summary>
	public void EnableDrag(bool value)
	{
		m_colliderSelf.enabled = value;
		m_drag.canDrag = value;
	}

	void OnBeginDragAction(SpriteDrag drag)
	{

        AudioManager.Instance.PlayMusic("Tools/swab", 1f, true, false);
        AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
        if(tip)
        {
            GameObject.Destroy(tip);
        }
        if(draggingTip){
            draggingTip.SetActive(true);
        }

        if(!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            // Played as non-looping music, so this spoken hint runs once per drag start.
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1f, false, false);
        }
	}

	void OnDragingAction(SpriteDrag drag)
	{
		// Uses the dedicated trigger point when one is assigned, otherwise the dragged object's
		// own position.
		Transform triggerPos =(drag.triggerPos)?drag.triggerPos:drag.dragTarget ;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(triggerPos.position);
		bool complete = true;
		float value =0;
		for(int i=0;i<painters.Length;i++)
		{
			painters[i].Drawing(screenPos);
			m_checkers[i].Drawing(screenPos);
			// Every painter must reach 0.9 on its own; a high average is not enough.
			if(m_checkers[i].Progress <0.9f)
			{
				complete = false;
			}

			// Sum for the average; for example, two painters at 0.6 and 1.0 report 0.8.
			value+=	m_checkers[i].Progress;
		}

		if(complete)
		{
            AudioManager.Instance.StopMusicByPath("Tools/swab");
            m_drag.canDrag = false;
			// Removing the collider and drag component ends further drag callbacks, and Update's
			// sprite cycle stops once m_drag is gone.
			Destroy(m_drag.GetComponent<Collider2D>());
			Destroy(m_drag);

			for(int i=0;i<painters.Length;i++)
			{
				Destroy(painters[i].gameObject);
			}

			if(draggingTip){
            draggingTip.SetActive(false);
        }

			if(onProgress!=null)
			{
				onProgress(1);
			}
			if(onComplete!=null)
			{
				onComplete();
			}

			// The UI bar is forced to exactly 1 and its particle plays, whatever the last averaged
			// value was.
			KitchenManager.instance.uiController.SetProgress(1);
			KitchenManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
		}else
		{
			if(onProgress!=null)
			{
				onProgress(value/painters.Length);
			}

			KitchenManager.instance.uiController.SetProgress(value/painters.Length);
		}


	}


	void OnEndDragAction(SpriteDrag drag)
	{

        AudioManager.Instance.StopMusicByPath("Tools/swab");
         m_render.sprite = m_defaultSprite;
        for(int i=0;i<painters.Length;i++)
		{
			// Each painter and checker is told the stroke ended so the next drag starts a new
			// stroke.
			painters[i].EndDraw();
			m_checkers[i].EndDraw();
		}


		if(draggingTip){
            draggingTip.SetActive(false);
        }
		
	}

	/// <summary>
	/// Frame counter for the dragging animation: usedSprite1 shows from frame 1, usedSprite2 from
	/// frame 10, and the count resets after frame 21, giving a 21-frame cycle. It runs only when
	/// usedSprite2 is set.
	/// </summary>
	int m_tick = 0;
	void Update () {
		if(m_drag && m_drag.isDragging&&usedSprite2)
		{
			m_tick++;
			if(m_tick == 1)
			{
				m_render.sprite = usedSprite1;
			}else if(m_tick == 10)
			{
				m_render.sprite = usedSprite2;
			}else if(m_tick> 20)
			{
				m_tick = 0;
			}
		}
	}
}
