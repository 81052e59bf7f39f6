using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drag tool that lays foam over a surface: foam is spawned in foamAddContainer on the check points
/// that the tool's trigger point passes over. Once more than addFoamCompleteRate of the points hold
/// foam, the tool is finished, tweens home, and onComplete runs when it is back. The foam stays for
/// a SpriteFoamCleanTool to rinse away through RemoveFoam, which reports through onProgress too.
/// </summary>
public class SpriteFoamTool : MonoBehaviour {

    // The surface's check points, in foamAddContainer's local units; without it, a grid of eight
    // cells along the longer side of the container's area (its BoxCollider2D's box, else its sprite).
    public ScribbleCheckData checkData;

    public float addFoamCompleteRate = 0.9f;

    public Sprite used;

    public Transform foamPrefab;
    public Transform foamAddContainer;

    public float randomOffset = 0.25f;
    public float randomScale = 0.5f;

    public Action onComplete;
    public Action<float> onProgress;

    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string addFoamSoundPath;
    public string removeFoamSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    private List<Vector2> m_foamPoints;
    private float m_reach;
    private Dictionary<string, Transform> m_foams;
    private int m_comCount;
    // The most foam laid, the base of the rinse progress.
    private int m_laidCount;

    private SpriteDrag m_drag;
    private SpriteRenderer m_render;
    private Sprite m_default;
    private bool m_isOver;

    void Start() {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnTweenBackAction += OnTweenBackAction;

        m_render = m_drag.dragTarget ? m_drag.dragTarget.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
        if (m_render) {
            m_default = m_render.sprite;
        }
    }

    /// <summary>
    /// The check points are read on first use, when the container is sure to be in place.
    /// </summary>
    bool BuildPoints() {
        if (m_foamPoints != null) {
            return true;
        }
        if (foamAddContainer == null) {
            return false;
        }

        ScribbleCheckData data = checkData;
        if (data == null || data.checkPoints == null || data.checkPoints.Count == 0) {
            Bounds area;
            BoxCollider2D box = foamAddContainer.GetComponent<BoxCollider2D>();
            SpriteRenderer surface = foamAddContainer.GetComponent<SpriteRenderer>();
            if (box) {
                area = new Bounds(box.offset, box.size);
            } else if (surface && surface.sprite) {
                area = surface.sprite.bounds;
            } else {
                return false;
            }
            // gridSize is in pixels at 100 a unit.
            float cell = Mathf.Max(area.size.x, area.size.y) / 8f * 100f;
            data = ScribbleCheckData.CreateGrid(area, new Vector2(cell, cell));
        }

        m_foamPoints = new List<Vector2>(data.checkPoints);
        // As DogShampooTool: a point takes foam within gridSize.x hundredths of a unit of the tool.
        m_reach = data.gridSize.x * 0.01f;
        m_foams = new Dictionary<string, Transform>();
        // Thresholds use floor and the count must pass it, as DogShampooTool does; a rate of 1 needs
        // every point.
        m_comCount = Mathf.Min(Mathf.FloorToInt(m_foamPoints.Count * addFoamCompleteRate), Mathf.Max(m_foamPoints.Count - 1, 0));
        return true;
    }

    void OnBeginDragAction(SpriteDrag obj) {
        if (!string.IsNullOrEmpty(startDragSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
        if (used && m_render) {
            m_render.sprite = used;
        }
        if (tip) {
            tip.SetActive(false);
        }
        if (draggingTip) {
            draggingTip.SetActive(true);
        }
    }

    void OnDragAction(SpriteDrag obj) {
        if (!m_isOver) {
            AddFoam((obj.triggerPos ? obj.triggerPos : obj.dragTarget).position);
        }
    }

    void OnEndDragAction(SpriteDrag obj) {
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (m_render) {
            m_render.sprite = m_default;
        }
        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }

    void OnTweenBackAction(SpriteDrag obj) {
        if (m_render) {
            m_render.sprite = m_default;
        }
        if (m_isOver && onComplete != null) {
            onComplete();
        }
    }

    void AddFoam(Vector3 worldPos) {
        if (!BuildPoints()) {
            return;
        }

        Vector2 p = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < m_foamPoints.Count; i++) {
            Vector2 point = m_foamPoints[i];
            string key = point.x + "-" + point.y;
            if (m_foams.ContainsKey(key) || Vector2.Distance(p, point) >= m_reach) {
                continue;
            }

            Transform foam = NewFoam();
            foam.parent = foamAddContainer;
            foam.localScale = Vector3.zero;
            // Newer foam sits nearer the camera, so it draws in front.
            foam.localPosition = new Vector3(point.x + UnityEngine.Random.Range(-randomOffset, randomOffset), point.y + UnityEngine.Random.Range(-randomOffset, randomOffset), -foamAddContainer.childCount * 0.01f);
            float size = (foamPrefab ? foamPrefab.localScale.x : 1f) + UnityEngine.Random.Range(-randomScale, randomScale);
            foam.DOScale(size, 0.3f);
            m_foams[key] = foam;
            m_laidCount = Mathf.Max(m_laidCount, m_foams.Count);

            if (!string.IsNullOrEmpty(addFoamSoundPath)) {
                AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
            }

            if (m_foams.Count > m_comCount) {
                Over();
                return;
            }
        }

        if (onProgress != null) {
            // As DogShampooTool, the bar stays a little short of full until the tool is finished.
            float val = m_comCount > 0 ? Mathf.Min(1f, m_foams.Count / (float)m_comCount) : 0f;
            onProgress(Mathf.Max(0f, val - 0.03f));
        }
    }

    Transform NewFoam() {
        if (foamPrefab) {
            return Instantiate(foamPrefab);
        }
        GameObject foam = new GameObject("Foam");
        foam.AddComponent<SpriteRenderer>();
        return foam.transform;
    }

    /// <summary>
    /// Ends foaming: dragging stops and the tool tweens home; onComplete runs once it is back. The
    /// collider stays (the scenes switch it off themselves).
    /// </summary>
    protected void Over() {
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        m_isOver = true;
        m_drag.canDrag = false;
        m_drag.BackPosition();

        if (tip) {
            tip.SetActive(false);
        }
        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }

    /// <summary>
    /// Rinses away the foam within radius (in the container's local units) of the point; progress is
    /// the share of the laid foam that is gone.
    /// </summary>
    public void RemoveFoam(Vector3 worldPos, float radius) {
        if (m_foams == null || foamAddContainer == null) {
            return;
        }

        Vector2 p = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < m_foamPoints.Count; i++) {
            Vector2 point = m_foamPoints[i];
            string key = point.x + "-" + point.y;
            Transform foam;
            if (m_foams.TryGetValue(key, out foam) && Vector2.Distance(p, point) < radius) {
                RemoveFoamAnim(foam);
                m_foams.Remove(key);
            }
        }

        if (onProgress != null && m_laidCount > 0) {
            onProgress(1 - m_foams.Count / (float)m_laidCount);
        }
    }

    void RemoveFoamAnim(Transform foam) {
        if (!string.IsNullOrEmpty(removeFoamSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }
        if (foam == null) {
            return;
        }
        foam.DOScale(0, 0.25f).OnComplete(() => {
            if (foam) {
                Destroy(foam.gameObject);
            }
        });
    }

    /// <summary>
    /// True when no foam is left (also before any was laid).
    /// </summary>
    public bool IsCleanOver() {
        return m_foams == null || m_foams.Count == 0;
    }
}
