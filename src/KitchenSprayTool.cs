/*
 * Sprays cleaner onto target surfaces; it extends SpriteCollisionTriggerTool, whose hover callback
 * drives progress. While the tool hovers one of its registered colliders, that collider's painter
 * canvas gains 0.02 alpha per call. After each hover, the alpha of every registered painter is
 * clamped to 1 and averaged for progress. When all painters reach full alpha, sounds stop,
 * dragging ends and completion is reported. Update cycles the spray sprites and fires the particle
 * during drags.
 */
using System;
using UnityEngine;
using UEngine;

public class KitchenSprayTool : SpriteCollisionTriggerTool
{
    public Sprite usedSprite1;
    public Sprite usedSprite2;

    public ParticleSystem sprayParticle;

    public Action onComplete;
    public Action<float> onProgress;

    int m_tick = 0;
    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        // Only the first hovered collider is considered, and it counts only if it is one of this
        // tool's registered cols.
        Collider2D hoverObj = hoverObjs[0];
        foreach (Collider2D col in cols)
        {
            if (col.gameObject == hoverObj.gameObject)
            {
                 if(!string.IsNullOrEmpty(this.hoverSoundPath))
            {
                AudioManager.Instance.PlayMusic(hoverSoundPath, 1f, true, false);
            }

                RenderTexturePainter render = hoverObj.GetComponent<RenderTexturePainter>();
                if (render)
                {
                    // Starting from zero, a surface needs 50 hover calls to reach full alpha.
                    render.SetCanvasAlpha(render.GetCanvasAlpha() + 0.02f);
                }
                break;
            }
        }

        float value = 0;
        bool complete = true;

        foreach (Collider2D col in cols)
        {

            RenderTexturePainter render = col.GetComponent<RenderTexturePainter>();
            if (render)
            {
                float alpha = render.GetCanvasAlpha();
                // Clamping keeps overshoot above 1 from inflating the average.
                if (alpha > 1f)
                {
                    alpha = 1f;
                }
                value += alpha;
                // Colliders without a painter are skipped here but still count in the divisor
                // below.
                if (render.GetCanvasAlpha() < 1f)
                {
                    complete = false;
                }
            }
        }


        if (complete)
        {

                    if(!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }

         if(!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(draggingSoundPath);
        }
            m_drag.canDrag = false;
            // Removing the collider stops further hover callbacks.
            Destroy(GetComponent<Collider2D>());

            KitchenManager.instance.uiController.SetProgress(1);
            KitchenManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
            if(draggingTips)
            {
                draggingTips.gameObject.SetActive(false);
            }

            if (onProgress != null)
            {
                onProgress(1);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            if (onProgress != null)
            {
                // Average coverage; for example, two painters at 0.4 and 1.0 give 0.7.
                onProgress(value / cols.Length);
            }
            KitchenManager.instance.uiController.SetProgress(value / cols.Length);
        }


    }

    void Update()
    {
        if (m_drag && m_drag.isDragging&&usedSprite2)
        {
            // Same 21-frame cycle as the other tools: usedSprite1 at frame 1, usedSprite2 plus a
            // spray particle burst at frame 10, and a reset after frame 21.
            m_tick++;
            if (m_tick == 1)
            {
                m_render.sprite = usedSprite1;
            }
            else if (m_tick == 10)
            {
                m_render.sprite = usedSprite2;
                if (sprayParticle)
                {
                    sprayParticle.Play();
                }
            }
            else if (m_tick > 20)
            {
                m_tick = 0;
            }
        }
    }
}
