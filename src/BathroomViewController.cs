/*
 * Sets up the bathroom scene's sprites and runs a two-step click flow. At step 0 only a click on
 * the object named "Bathub" counts, and at step 1 only "Toilet". Each accepted click turns input
 * off and zooms `content` in, then hands control to `CleanBathroomManager`. `ResetShow` moves to
 * the next step and zooms back out, then either shows the next tip or starts dress-up.
 * `ChangeCarpet` removes the dirty carpet overlay and loads the chosen carpet sprite from
 * streaming assets in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BathroomViewController : MonoBehaviour {

	public Transform content;

	public SpriteRenderer carpetRenderer;
	public SpriteRenderer carpetDirtyRenderer;
	public SpriteRenderer floorDirtyRenderer;
	public SpriteRenderer bathubDirtyRenderer;
	public SpriteRenderer toiletDirtyRenderer;

	public ParticleSystem changeCarpetParticle;

	/// <summary>
	/// Indexed by `step`. Only entries 0 and 1 are used, because `ResetShow` shows a tip only while
	/// `m_step` is below 2.
	/// </summary>
	public GameObject[] stepTips;

	/// <summary>
	/// Read-only from outside. Only `ResetShow` changes the underlying value, adding one per call.
	/// </summary>
	public int step {
		get {
			return m_step;
		}
	}

	private int m_step;

	void Start () {
		
	}

	/// <summary>
	/// Every sprite comes from the shared `BasePageManager.cacheSprite` by key. The carpet starts
	/// on the "0" image of the same numbered set that `ChangeCarpet` loads from.
	/// </summary>
	public void Init () {
		carpetRenderer.sprite = BasePageManager.cacheSprite ["Housework4/Carpet/0.png"];
		carpetDirtyRenderer.sprite = BasePageManager.cacheSprite ["Housework4/BathroomCarpetDirty.png"];
		floorDirtyRenderer.sprite = BasePageManager.cacheSprite ["Housework4/BathroomFloorDirty.png"];
		bathubDirtyRenderer.sprite = BasePageManager.cacheSprite ["Housework4/BathroomBathubDirty.png"];
		toiletDirtyRenderer.sprite = BasePageManager.cacheSprite ["Housework4/BathroomToiletDirty.png"];
	}

	void OnClick (SpriteLayerInputManager.TouchEvent evt) {

		// The component is switched off for the whole zoom of each accepted click, so a second
		// click can't start another zoom. Only the end of `ResetShow`'s zoom-out turns it back on.
		if (!this.enabled) {
			return;
		}

		if (step == 0 && evt.pointerOnObject.name == "Bathub" ){
			
			this.enabled = false;

			AudioManager.Instance.PlaySoundEffect ("UI/button_common");

			// Move and scale run together for 1.5 s, and cleaning starts only when the scale tween
			// completes. For the bathtub, `content` ends at (4.88, 1.36) at double size.
			content.transform.DOLocalMove (new Vector3(4.88f, 1.36f , 0), 1.5f);
			content.transform.DOScale (2f, 1.5f).OnComplete (()=>{
				CleanBathroomManager.instance.StartCleanBathub ();
			});

			// The clicked object is destroyed so it can't be picked again, and the current step's
			// tip is hidden.
			Destroy (evt.pointerOnObject);
			stepTips [step].SetActive (false);
		} else if (step == 1 && evt.pointerOnObject.name == "Toilet") {
			
			this.enabled = false;

			AudioManager.Instance.PlaySoundEffect ("UI/button_common");

			content.transform.DOLocalMove (new Vector3(-4.68f, 1.8f , 0), 1.5f);
			content.transform.DOScale (2f, 1.5f).OnComplete (()=>{
				CleanBathroomManager.instance.StartCleanToilet ();
			});

			Destroy (evt.pointerOnObject);
			stepTips [step].SetActive (false);
		}

	}

	public void ResetShow () {
		// The step is raised before the zoom-out, so the tip shown at the end belongs to the next
		// step. After the second call the step is 2, so no tip is shown and dress-up starts
		// instead.
		m_step ++;

		content.transform.DOLocalMove (new Vector3(0f, 0f , 0), 1.5f);
		content.transform.DOScale (1f, 1.5f).OnComplete (()=>{
			this.enabled = true;

			if (m_step < 2) {
				stepTips [step].SetActive (true);
			} else {
				CleanBathroomManager.instance.StartBathroomDress ();
			}

		});
	}

	public void ShowCleanBathub () {
		Destroy (bathubDirtyRenderer.gameObject);
	}

	/// <summary>
	/// Finishing the toilet also clears the floor dirt.
	/// </summary>
	public void ShowCleanToilet () {
		Destroy (toiletDirtyRenderer.gameObject);
		Destroy (floorDirtyRenderer.gameObject);
	}

	public void ChangeCarpet ( int index ) {

		GamePageManager.gamePageInstance.PlayDressRandomSound();

		if (changeCarpetParticle) {
			changeCarpetParticle.Play ();
		}

		// The field is nulled after the destroy, so later carpet changes skip this block.
		if (carpetDirtyRenderer) {
			Destroy (carpetDirtyRenderer.gameObject);
			carpetDirtyRenderer = null;
		}

		// For example, index 3 gives "Housework4/Carpet/3.png", which is appended to
		// `FileUtil.streamingAssetPath`.
		string url = "Housework4/Carpet/" + index + ".png";
		StartCoroutine (LoadAndReplaceSprite (url, carpetRenderer));

	}

	/// <summary>
	/// Waits for the `WWW` request, builds a sprite from the whole texture, frees the renderer's
	/// previous runtime sprite, and then assigns the new one.
	/// </summary>
	IEnumerator LoadAndReplaceSprite ( string url, SpriteRenderer render ) {

		WWW www = new WWW ( FileUtil.streamingAssetPath + url);

		yield return www;

		if (www.isDone) {
			var t = www.textureNonReadable;
			t.wrapMode = TextureWrapMode.Clamp;
			// Uses a centred pivot, 100 pixels per unit and a full-rect mesh, so a 512×256 texture
			// becomes a 5.12×2.56 unit sprite.
			Sprite s = Sprite.Create(t , new Rect(0,0,t.width,t.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect );

			// The old runtime sprite and texture are destroyed to free memory before the new
			// sprite takes their place; a sprite from the page's cache is left to the cache.
			if (render.sprite && render.sprite.texture && !BasePageManager.cacheSprite.ContainsValue (render.sprite)) {
				UnityEngine.Object.DestroyImmediate (render.sprite.texture, false);
				UnityEngine.Object.DestroyImmediate (render.sprite, false);
			}

			render.sprite = s;
		}

		// The request is disposed whether or not a sprite was built.
		www.Dispose ();
	}
}
