/*
 * Lathers two foam zones defined by `ScribbleCheckData` points. Foam is added either by dragging
 * this object through `SpriteDrag` callbacks or, when `hand` is set, by pressing and moving the
 * pointer in `Update`. Each check point holds at most one foam, tracked per zone by a coordinate
 * key. When both zones pass their thresholds, `Over` stops dragging and sends the tool back.
 * `RemoveFoam`, called by the cleaning tool, clears foam and reports progress, and `IsCleanOver`
 * turns true once both zones are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DogShampooTool : MonoBehaviour {

	public Transform hand;

	public ScribbleCheckData checkData1;
	public ScribbleCheckData checkData2;

	/// <summary>
	/// `Start` turns this into per-zone thresholds. With 40 points and 0.9, `FloorToInt(36)` gives
	/// 36, and the zone completes when its count passes 36, that is at 37 foams.
	/// </summary>
	public float completeRate = 0.9f;

	public Sprite used;

	public Transform foamPrefab;
	public Transform foamAddContainer1;
	public Transform foamAddContainer2;

	/// <summary>
	/// Foam positions are jittered by up to ±`randomOffset` local units. The final scale is the
	/// prefab's x scale ±`randomScale`.
	/// </summary>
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

	/// <summary>
	/// Keys are "x-y" strings built from the point coordinates, so a point can't get a second foam
	/// until its entry is removed.
	/// </summary>
	private List<Vector2> foamZonePoints1;
	private List<Vector2> foamZonePoints2;
	private Dictionary<string, Transform> foamsDictionary1;
	private Dictionary<string, Transform> foamsDictionary2;

	public Sprite defaultSprite {
		get {
			return this.m_default;
		}
	}

	public SpriteRenderer spriteRender {
		get {
			return this.m_render;
		}
	}

	/// <summary>
	/// Set only by `Update`'s `PlayMusic` call and used to stop that loop by guid.
	/// </summary>
	private string m_dragingToolSoundId;
	private bool m_zone1IsOver;
	private bool m_zone2IsOver;
	private SpriteDrag m_Drager;
	private Sprite m_default;
	private SpriteRenderer m_render;

	private bool m_isOver;

	private int m_comCount1;
	private int m_comCount2;

	/// <summary>
	/// Press and move state, used only by the `hand` path in `Update`.
	/// </summary>
	private bool m_isMouseMoved;
	private bool m_isMouseDown;
	private Vector3 m_mousePressPos;

	// Use this for initialization
	void Start () {

		// Needs a `SpriteDrag` on the same object. The renderer comes from the drag target when
		// one is set, otherwise from this object.
		m_Drager = GetComponent<SpriteDrag>();

		m_Drager.OnBeginDragAction += OnBeginDragAction;
		m_Drager.OnDragAction += OnDragAction;
		m_Drager.OnEndDragAction += OnEndDragAction;
		m_Drager.OnTweenBackAction += OnTweenBackAction;

		if (m_Drager.dragTarget) {
			m_render = m_Drager.dragTarget.GetComponent<SpriteRenderer> ();
		} else {
			m_render = transform.GetComponent<SpriteRenderer> ();
		}

		// Kept so that ending a drag or tweening back restores the idle sprite.
		m_default = m_render.sprite;

		foamZonePoints1 = checkData1.checkPoints;
		foamsDictionary1 = new Dictionary<string, Transform> ();

		foamZonePoints2 = checkData2.checkPoints;
		foamsDictionary2 = new Dictionary<string, Transform> ();

		m_comCount1 = Mathf.FloorToInt(foamZonePoints1.Count * completeRate);
		m_comCount2 = Mathf.FloorToInt(foamZonePoints2.Count * completeRate);
	}

	void OnBeginDragAction (SpriteDrag obj) {
		if (!string.IsNullOrEmpty (startDragSoundPath)) {
			AudioManager.Instance.PlaySoundEffect (startDragSoundPath);
		}

		if (!string.IsNullOrEmpty (dragingToolSoundPath)) {
			AudioManager.Instance.PlayMusic (dragingToolSoundPath, 1, true, true);
		}

		if (used) {
			m_render.sprite = used;
		}

		if (tip) {
			tip.SetActive (false);
		}

		if (draggingTip) {
			draggingTip.SetActive (true);
		}
	}

	/// <summary>
	/// Once `Over` has run, dragging adds no more foam.
	/// </summary>
	void OnDragAction (SpriteDrag obj) {

		if (!m_isOver) {
			AddFoam(( obj.triggerPos ? obj.triggerPos : obj.dragTarget).position);
		}
	}

	void OnEndDragAction ( SpriteDrag obj) {
		if (!string.IsNullOrEmpty (dragingToolSoundPath)) {
			AudioManager.Instance.StopMusicByPath (dragingToolSoundPath);
		}

		m_render.sprite = m_default;

		if (draggingTip) {
			draggingTip.SetActive (false);
		}

	}

	/// <summary>
	/// `onComplete` fires only once `m_isOver` is set.
	/// </summary>
	void OnTweenBackAction (SpriteDrag obj) {
		if (m_isOver && this.onComplete != null) {
			this.onComplete ();
		}

		m_render.sprite = m_default;
	}

	void AddFoam ( Vector3 worldPos ) {
		
		// A point is covered when its distance to the pointer, in container space, is under
		// `gridSize.x` × 0.01. A grid width of 50 gives 0.5 units, so one call can cover several
		// points.
		if (!m_zone1IsOver) {

			Vector2 p = foamAddContainer1.InverseTransformPoint (worldPos); 

			for (int i = 0; i < foamZonePoints1.Count; i ++) {
				Vector2 point = foamZonePoints1 [i];
				string key = point.x + "-" + point.y;
				if (!foamsDictionary1.ContainsKey (key)) {

					if (Vector2.Distance (p, point) < checkData1.gridSize.x * 0.01f) {
						Transform foam = Instantiate (foamPrefab);
						foam.parent = foamAddContainer1;
						foam.localScale = Vector3.zero;
						// `childCount` already counts the new foam, so the 5th foam sits at z
						// −0.05, nearer the camera than the ones before it.
						foam.localPosition = new Vector3 (point.x + UnityEngine.Random.Range (-randomOffset, randomOffset), point.y + UnityEngine.Random.Range (-randomOffset, randomOffset), -foamAddContainer1.childCount * 0.01f);
						foam.DOScale (foamPrefab.localScale.x + UnityEngine.Random.Range (-randomScale, randomScale), 0.3f);
						foamsDictionary1 [key] = foam;

						if (!string.IsNullOrEmpty (addFoamSoundPath)) {
							AudioManager.Instance.PlaySoundEffect (addFoamSoundPath);
						}

						if (foamsDictionary1.Count > m_comCount1) {
							m_zone1IsOver = true;
							if (m_zone2IsOver) {
								// Stops the hand-path loop by guid. `Over` stops the drag-path
								// loop by its path.
								if (!string.IsNullOrEmpty (m_dragingToolSoundId)) {
									AudioManager.Instance.StopMusicByGUID (m_dragingToolSoundId);
								}

								// Returning skips the progress report below.
								this.Over ();
								return;
							}
						}
					}
				}
			}
		}

		if (!m_zone2IsOver) {

			Vector2 p = foamAddContainer2.InverseTransformPoint (worldPos); 

			for (int i = 0; i < foamZonePoints2.Count; i ++) {
				Vector2 point = foamZonePoints2 [i];
				string key = point.x + "-" + point.y;
				if (!foamsDictionary2.ContainsKey (key)) {

					if (Vector2.Distance (p, point) < checkData2.gridSize.x * 0.01f) {
						Transform foam = Instantiate (foamPrefab)  ;
						foam.parent = foamAddContainer2;
						foam.localScale = Vector3.zero;
						foam.localPosition = new Vector3 (point.x + UnityEngine.Random.Range (-randomOffset, randomOffset), point.y + UnityEngine.Random.Range (-randomOffset, randomOffset), -foamAddContainer2.childCount * 0.01f);
						foam.DOScale (foamPrefab.localScale.x + UnityEngine.Random.Range (-randomScale, randomScale), 0.3f);
						foamsDictionary2 [key] = foam;

						if (!string.IsNullOrEmpty (addFoamSoundPath)) {
							AudioManager.Instance.PlaySoundEffect (addFoamSoundPath);
						}

						if (foamsDictionary2.Count > m_comCount2) {
							m_zone2IsOver = true;
							if (m_zone1IsOver) {
								if (!string.IsNullOrEmpty (m_dragingToolSoundId)) {
									AudioManager.Instance.StopMusicByGUID (m_dragingToolSoundId);
								}
								this.Over ();
								return;
							}
						}
					}
				}
			}
		}

		// Each zone's count is capped at its threshold, the two are averaged, and 0.03 is taken
		// off. For example, 18/36 and 36/36 give 0.75 − 0.03 = 0.72.
		float progress1 = foamsDictionary1.Count / (float)m_comCount1;
		if (progress1 > 1) {
			progress1 = 1;
		}
		float progress2 = foamsDictionary2.Count / (float)m_comCount2;
		if (progress2 > 1) {
			progress2 = 1;
		}

		if (onProgress != null) {
			onProgress.Invoke ((progress1 + progress2) * 0.5f - 0.03f );
		}

	}

	/// <summary>
	/// Ends lathering: stops the drag loop and dragging, sends the tool back, and removes the
	/// collider so it can no longer be hit.
	/// </summary>
	protected void Over () {

		if (!string.IsNullOrEmpty (dragingToolSoundPath)) {
			AudioManager.Instance.StopMusicByPath (dragingToolSoundPath);
		}

		m_Drager.canDrag = false;

		m_Drager.BackPosition ();

		m_isOver = true;

		Destroy (GetComponent<Collider2D>());

		if (tip) {
			tip.SetActive (false);
		}
		if (draggingTip) {
			draggingTip.SetActive (false);
		}
	}

	/// <summary>
	/// Uses the same keys and container-space distances as `AddFoam`, with the radius in local
	/// units. Removing entries is what lets `IsCleanOver` become true.
	/// </summary>
	public void RemoveFoam ( Vector3 worldPos, float radius ) {

		Vector2 p = foamAddContainer1.InverseTransformPoint (worldPos); 

		for (int i = 0; i < foamZonePoints1.Count; i ++) {
			Vector2 point = foamZonePoints1 [i];
			string key = point.x + "-" + point.y;

			if (foamsDictionary1.ContainsKey (key)) {

				if (Vector2.Distance (p, point) < radius) {
					
					RemoveFoamAnim (foamsDictionary1 [key]);

					foamsDictionary1.Remove (key);

				}
			}
		}

		p = foamAddContainer2.InverseTransformPoint (worldPos); 

		for (int i = 0; i < foamZonePoints2.Count; i ++) {
			Vector2 point = foamZonePoints2 [i];
			string key = point.x + "-" + point.y;
			if (foamsDictionary2.ContainsKey (key)) {

				if (Vector2.Distance (p, point) < radius) {
					
					RemoveFoamAnim (foamsDictionary2 [key]);

					foamsDictionary2.Remove (key);

				}
			}
		}

		if (onProgress != null) {
			// Measured against all check points, not the thresholds. With 80 points and 10 foams
			// left, it reports 0.875.
			onProgress.Invoke (1 - (foamsDictionary1.Count + foamsDictionary2.Count) / (float)(foamZonePoints1.Count + foamZonePoints2.Count));
		}

	}

	/// <summary>
	/// Plays a sound for each foam, shrinks it over 0.25 s, then destroys it.
	/// </summary>
	void RemoveFoamAnim (Transform foam) {
		if (!string.IsNullOrEmpty (removeFoamSoundPath)) {
			AudioManager.Instance.PlaySoundEffect (removeFoamSoundPath);
		}

		foam.DOScale (0, 0.25f).OnComplete(()=>{
			Destroy (foam.gameObject);
		});
	}

	public bool IsCleanOver () {
		return foamsDictionary1.Count == 0 && foamsDictionary2.Count == 0;
	}

	/// <summary>
	/// Only active when `hand` is set and at least one zone is still unfinished.
	/// </summary>
	void Update () {

		if (hand == null) {
			return;
		}

		if (m_zone1IsOver && m_zone2IsOver) {
			return;
		}

		if (Input.GetMouseButtonDown(0)) {

			// A press over UI is ignored, and `m_isMouseDown` stays false so moving won't add
			// foam.
			if (!InputUtil.CheckMouseOnUI ()) {
				m_isMouseDown = true;
			} else {
				return;
			}

			if (!m_isMouseMoved) {
				m_mousePressPos = Input.mousePosition;
				if (tip) {
					tip.SetActive (false);
				}
			}
				
			if (!string.IsNullOrEmpty (startDragSoundPath)) {
				AudioManager.Instance.PlaySoundEffect (startDragSoundPath);
			}

		}

		if (m_isMouseDown && Input.GetMouseButton(0)) {
			// The pointer must move more than 10 pixels before foam starts and the drag loop
			// plays.
			if (!m_isMouseMoved && Vector3.Distance (Input.mousePosition, m_mousePressPos) > 10f) {
				m_isMouseMoved = true;
				if (!string.IsNullOrEmpty (dragingToolSoundPath)) {
					m_dragingToolSoundId = AudioManager.Instance.PlayMusic (dragingToolSoundPath, 1, true, false);
				}
			}


			// The hand follows the pointer and lathers at its own position.
			if (m_isMouseMoved && hand) {
				// The hand keeps its own depth, in front of the camera's near plane.
				Vector3 handPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				handPos.z = hand.position.z;
				hand.position = handPos;
				AddFoam (hand.position);
			}
		}



		// Release clears the press state and stops the hand-path loop.
		if (Input.GetMouseButtonUp(0)) {
			if (m_isMouseMoved ) {
				m_isMouseMoved = false;
			}

			m_isMouseDown = false;

			if (!string.IsNullOrEmpty (m_dragingToolSoundId)) {
				AudioManager.Instance.StopMusicByGUID (m_dragingToolSoundId);
			}

		}
	}
}
