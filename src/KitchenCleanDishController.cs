/*
 * Runs a dish-washing minigame in stages. Init parks the shelf and both tools off-screen, and
 * StartGame animates them back in and sets eight dishes bobbing. Tapping a dish swaps it for its
 * "_1" counterpart; that counterpart is held in dirty and passes through every later stage. In the
 * first stage, mianTool scrubs it, and its completion attaches a KitchenDishDirtyController whose
 * tap calls PutToWater. PutToWater reveals "shuidi" children as colliders for maoJingTool, and
 * maoJingTool's completion makes the dish draggable to the shelf. OnShelf counts placed dishes:
 * the eighth ends the game, and any other re-enables dish picking through Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class KitchenCleanDishController : MonoBehaviour {

	/// <summary>
	/// Kept disabled from a dish tap until that dish is shelved, so only one dish is in progress at
	/// a time.
	/// </summary>
	SpriteLayerInputManager m_inputManager;

	public Transform dishContainer;

	public SpriteRenderer mask;

	public KitchenMianTool mianTool;
	public KitchMaoJingTool maoJingTool;

	public Material dishMat;
	public Material dishMaskMat;

	Transform dirty;

	public Collider2D shelf;

	public GameObject penTip;
	public GameObject dragtoshelfTip;
	public GameObject moveToWaterTip;

	public ParticleSystem completeDishParticle;
	public ParticleSystem waterParticle;

	/// <summary>
	/// Counts dishes placed on the shelf; the game ends at 8, one for each of the canju_01 to
	/// canju_08 dishes animated in StartGame.
	/// </summary>
	int m_cleanDishCount = 0;

	/// <summary>
	/// Both tool colliders start disabled and are enabled only during the stage that uses that
	/// tool.
	/// </summary>
	void Start() {
		m_inputManager = GetComponent<SpriteLayerInputManager>();
		m_inputManager.enabled = false;
		mianTool.onComplete = MianToolComplete;
		maoJingTool.onComplete = MaoJingComplete;
		mianTool.GetComponent<Collider2D>().enabled = false;
		maoJingTool.GetComponent<Collider2D>().enabled = false;
	}

	Vector3 m_shelfPos;
	Vector3 m_mianToolPos;
	Vector3 m_maoJingToolPos;

	/// <summary>
	/// Must run before StartGame. StartGame tweens back to the positions saved here, and if they
	/// were never saved it would tween the shelf and tools to the zero vector.
	/// </summary>
	public void Init() {
		m_shelfPos = shelf.transform.localPosition;
		shelf.transform.localPosition = new Vector3(4.5f, m_shelfPos.y, m_shelfPos.z);

		m_mianToolPos = mianTool.transform.localPosition;
		mianTool.GetComponent<Collider2D>().enabled = false;
		mianTool.transform.localPosition = new Vector3(-7f, -4.7f, 0);

		m_maoJingToolPos = maoJingTool.transform.localPosition;
		maoJingTool.GetComponent<Collider2D>().enabled = false;
		maoJingTool.transform.localPosition = new Vector3(-7f, -4.7f, 0);
	}

	public void StartGame() {
		
		// Each pop sound's delay (0.1, 0.6, 1 seconds) matches the delay of the tween it
		// accompanies.
		AudioManager.Instance.PlaySoundEffect("InGame/Clean_it_up");
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.1f);
		shelf.transform.DOLocalMove(m_shelfPos, 0.5f).SetEase(Ease.OutCubic).SetDelay(0.1f);

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.6f);
		mianTool.transform.DOLocalJump(m_mianToolPos, 1.25f, 1, 0.5f).SetDelay(0.6f).SetEase(Ease.OutCubic);

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 1f);
		// Input, the progress bar and the tip appear only when the last tool lands, 1 + 0.5 = 1.5
		// seconds in.
		maoJingTool.transform.DOLocalJump(m_maoJingToolPos, 1.25f, 1, 0.5f).SetDelay(1f).SetEase(Ease.OutCubic).OnComplete(() => {
			m_inputManager.enabled = true;
			KitchenManager.instance.uiController.ShowProgressBarUI();
			penTip.SetActive(true);
		});

		// "canju_0" + i gives canju_01 through canju_08. Each dish bobs down by 0.1 to 0.15 and
		// back forever, with a random 1 to 2 second period, so the dishes drift out of step.
		for (int i = 1; i <= 8; ++i) {
			Transform dish = dishContainer.FindChild("canju_0" + i);
			dish.DOLocalMoveY(dish.localPosition.y - Random.Range(0.1f, 0.15f), Random.Range(1f, 2f)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		}
	}

	void Reset() {
		shelf.enabled = false;
		mianTool.GetComponent<Collider2D>().enabled = false;
		maoJingTool.GetComponent<Collider2D>().enabled = false;
		m_inputManager.enabled = true;

		KitchenManager.instance.uiController.ShowProgressBarUI();
	}

	void OnDown(SpriteLayerInputManager.TouchEvent evt) {

		if (evt.pressObject.name.IndexOf("canju_") > -1) {

			AudioManager.Instance.PlaySoundEffect("UI/button_common");

			// Disabled at once, so a second tap can't start another dish while this one animates.
			m_inputManager.enabled = false;

			Destroy(penTip);

			Transform trans = evt.pressObject.transform;
			// Stops the endless bob loop from StartGame, which would otherwise fight the path
			// tween.
			trans.DOKill();
			// DOPath uses world positions: the dish rises to (0, 1.5, -5) and then settles at (0,
			// 0, -5) over 0.6 seconds.
			trans.DOPath(new Vector3[] { new Vector3(0, 1.5f, -5), new Vector3(0, 0, -5) }, 0.6f, PathType.Linear, PathMode.Full3D, 10);
			trans.DOLocalRotate(Vector3.zero, 0.25f);
			trans.DOScale(1f, 0.6f).OnComplete(() => {
				// For example, canju_03 is replaced by its sibling canju_03_1 at the same spot. If
				// no such sibling exists, dirty keeps its previous value.
				Transform dirtyTrans = trans.parent.FindChild(trans.name + "_1");
				if (dirtyTrans) {
					dirtyTrans.gameObject.SetActive(true);
					dirtyTrans.position = trans.position;
					SetCheckData(dirtyTrans);
					dirty = dirtyTrans;
				}
				Destroy(trans.gameObject);

				mask.DOFade(0.6f, 0.25f);
				// The previous dish's pulse is stopped so loops don't pile up on the tool.
				mianTool.transform.DOKill();
				mianTool.transform.DOScale(0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
				mianTool.GetComponent<Collider2D>().enabled = true;
				maoJingTool.GetComponent<Collider2D>().enabled = false;
			});
		}
	}

	/// <summary>
	/// The positions of children whose names start with "foam" become mianTool's check points on a
	/// 32 by 32 grid. Destroy is deferred to the end of the frame, so childCount stays stable while
	/// the loop runs.
	/// </summary>
	void SetCheckData(Transform trans) {
		ScribbleCheckData checkData = ScribbleCheckData.CreateInstance<ScribbleCheckData>();
		checkData.checkPoints = new List<Vector2>();
		for (int i = 0; i < trans.childCount; ++i) {
			Transform child = trans.GetChild(i);
			if (child.name.IndexOf("foam") == 0) {
				checkData.checkPoints.Add(child.localPosition);
				Destroy(child.gameObject);
			}
		}
		checkData.gridSize = new Vector2(32, 32);
		mianTool.Init(checkData);
		mianTool.foamAddContainer = trans;
	}

	/// <summary>
	/// After the 0.75 second delay and 0.3 second fade, the dish gets a KitchenDishDirtyController,
	/// so the next tap on it calls PutToWater.
	/// </summary>
	void MianToolComplete() {
		if (mianTool.draggingTip) {
			mianTool.draggingTip.SetActive(false);
		}
		if (moveToWaterTip) {
			moveToWaterTip.SetActive(true);
		}
		AudioManager.Instance.PlaySoundEffect("UI/congratulations");
		mianTool.GetComponent<Collider2D>().enabled = false;
		KitchenManager.instance.uiController.SetProgress(1);

		KitchenManager.instance.uiController.GetComponentInChildren<ParticleSystem>().Play();
		mask.DOFade(0, 0.3f).SetDelay(0.75f).OnComplete(() => {
			dirty.gameObject.AddComponent<KitchenDishDirtyController>();
		});

		mianTool.GetComponent<Collider2D>().enabled = false;
		maoJingTool.GetComponent<Collider2D>().enabled = false;
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it silently stops the water effect.
	/// </summary>
	void PlayWaterParticle() {
		AudioManager.Instance.PlaySoundEffect("InGame/dish_put_water");
		waterParticle.Play();
	}

	public void PutToWater() {
		if (mianTool.draggingTip) {
			mianTool.draggingTip.SetActive(false);
		}
		if (moveToWaterTip) {
			Destroy(moveToWaterTip);
		}
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// 0.85 seconds falls inside the 0.6 second descent, which starts at 0.1 + 0.4 = 0.5
		// seconds.
		Invoke("PlayWaterParticle", 0.85f);
		dirty.DOLocalMoveY(2, 0.4f).SetDelay(0.1f).OnComplete(() => {
			Vector3 pos = dirty.localPosition;
			pos.z = -1;
			dirty.localPosition = pos;
			// Includes inactive children, so the "shuidi" drops that are revealed later also get
			// dishMaskMat.
			SpriteRenderer[] sprs = dirty.GetComponentsInChildren<SpriteRenderer>(true);
			foreach (SpriteRenderer spr in sprs) {
				spr.sharedMaterial = dishMaskMat;
			}

			dirty.DOLocalMoveY(-2.5f, 0.6f).OnComplete(() => {
				List<Collider2D> waterDrops = new List<Collider2D>();
				List<GameObject> foams = new List<GameObject>();
				for (int i = 0; i < dirty.childCount; ++i) {
					GameObject child = dirty.GetChild(i).gameObject;
					// Children whose names start with "shuidi" grow from zero back to their own
					// scale after 0.5 seconds, and their colliders go to maoJingTool. Every other
					// child shrinks away.
					if (child.name.IndexOf("shuidi") == 0) {
						child.SetActive(true);
						Vector3 ls = child.transform.localScale;
						child.transform.localScale = Vector3.zero;
						child.transform.DOScale(ls, 0.4f).SetDelay(0.5f);
						Collider2D col = child.GetComponent<Collider2D>();
						if (col) {
							waterDrops.Add(col);
						}
					}
					else {
						child.transform.DOScale(0, 0.35f + Random.Range(0, 0.2f));
						foams.Add(child);
					}
				}
				// The foam is destroyed 0.4 + 0.5 = 0.9 seconds after the split, which is later
				// than the longest shrink of 0.35 + 0.2 = 0.55 seconds.
				dirty.DOLocalMoveY(0.5f, 0.5f).SetDelay(0.4f).SetEase(Ease.OutCubic).OnComplete(()=> {
					pos = dirty.localPosition;
					pos.z = -5;
					dirty.localPosition = pos;
					foreach (GameObject foam in foams) {
						Destroy(foam);
					}

					mask.DOFade(0.6f, 0.25f);
					// The drop count sets up maoJingTool's second stage, and the progress bar
					// restarts at 0.
					maoJingTool.cols = waterDrops.ToArray();
					maoJingTool.Init(waterDrops.Count);
					maoJingTool.GetComponent<Collider2D>().enabled = true;
					maoJingTool.transform.DOKill();
					maoJingTool.transform.DOScale(0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

					mianTool.GetComponent<Collider2D>().enabled = false;
					maoJingTool.GetComponent<Collider2D>().enabled = true;

					KitchenManager.instance.uiController.SetProgress(0);
				});
			});
		});
	}

	/// <summary>
	/// Once the mask fade ends (0.4 second delay plus 0.25 second fade), the dish becomes draggable
	/// on DragLayer and the shelf collider turns on. Only the dish's own renderer returns to
	/// dishMat.
	/// </summary>
	void MaoJingComplete() {
		if (mianTool.draggingTip) {
			Destroy(mianTool.draggingTip);
		}
		AudioManager.Instance.PlaySoundEffect("UI/congratulations");
		KitchenManager.instance.uiController.SetProgress(1);
		maoJingTool.GetComponent<Collider2D>().enabled = false;
		KitchenManager.instance.uiController.GetComponentInChildren<ParticleSystem>().Play();
		mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() => {
			dirty.GetComponent<SpriteDrag>().enabled = true;
			dirty.GetComponent<Collider2D>().enabled = true;
			dirty.gameObject.layer = LayerMask.NameToLayer("DragLayer");
			shelf.enabled = true;
			SpriteRenderer spr = dirty.GetComponent<SpriteRenderer>();
			spr.sharedMaterial = dishMat;
			spr.sortingOrder = 2;
			if (dragtoshelfTip) {
				dragtoshelfTip.SetActive(true);
			}
		});

		mianTool.GetComponent<Collider2D>().enabled = false;
		maoJingTool.GetComponent<Collider2D>().enabled = false;
	}

	/// <summary>
	/// The dish's drag, trigger and collider are removed so it can't be picked up again. It flies
	/// to the shelf child with the same name, for example canju_03_1, which then springs in while
	/// the dragged dish is destroyed.
	/// </summary>
	public void OnShelf(Transform go) {
		if (dragtoshelfTip) {
			Destroy(dragtoshelfTip);
		}

		AudioManager.Instance.PlaySoundEffect("Tools/put_dish");
		AudioManager.Instance.PlaySoundEffect("Tools/comm_place");


		Destroy(go.GetComponent<SpriteCollisionTriggerTool>());
		Destroy(go.GetComponent<SpriteDrag>());
		Destroy(go.GetComponent<Collider2D>());
		Transform shelfChild = shelf.transform.FindChild(go.name);
		go.DOKill();
		go.DOMove(shelfChild.position, 0.4f).OnComplete(() => {
			shelfChild.gameObject.SetActive(true);
			Vector3 ls = shelfChild.localScale;
			shelfChild.localScale = Vector3.zero;

			shelfChild.DOScale(ls, 0.6f).SetEase(Ease.OutElastic);
			Destroy(go.gameObject);

			GamePageManager.gamePageInstance.PlayToolRandomSound();

			m_cleanDishCount++;
			if (m_cleanDishCount == 8) {
				if (completeDishParticle) {
					completeDishParticle.Play();
				}
				KitchenManager.instance.uiController.HideProgressBarUI(2.5f);
				AudioManager.Instance.PlaySoundEffect("UI/congratulations");
				// Called by name after 2 seconds, while the progress bar hides.
				Invoke("Over", 2f);
			}
			else {
				Reset();
			}
		});
	}

	void Over() {
		KitchenManager.instance.GameOver();
	}
}
