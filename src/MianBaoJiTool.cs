/*
 * Runs a baking step in three stages. AddPieceToBake takes a dropped piece, strips its drag and
 * collision parts, moves it from top down to bottom, then prepares a transparent overlay and
 * enables input. Clicking onoff lowers the switch and fades the overlay in over two seconds.
 * BakeOver then raises the switch, destroys the original piece and lifts the overlay to top before
 * calling onComplete.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class MianBaoJiTool : MonoBehaviour
{
	public Transform top;
	public Transform bottom;
	public Collider2D onoff;
	public SpriteRenderer offFlag;

	public Sprite breakDefault;
	public Sprite breakBaked;

	public Transform bakeBreakPiece;
	public Transform bakeBreakPiece1;
    public Action onComplete;
	public Transform tips;

	private SpriteRenderer m_tempPiece;

	void Start()
	{
	}

	/// <summary>
	/// Acts only when the touched object's name matches onoff's; the input manager is enabled only
	/// after AddPieceToBake has settled a piece.
	/// </summary>
	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		if (evt.pointerOnObject.name == onoff.name) {
            if (tips) {
                tips.GetChild(1).gameObject.SetActive(false);
            }
			AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
			// Input is switched off at once so that repeated clicks on the switch cannot start
			// baking twice.
			GetComponent<SpriteLayerInputManager>().enabled = false;
			AudioManager.Instance.PlaySoundEffect("Tools/bread_maker_on", 1);
			onoff.transform.DOLocalMoveY(-1.0f, 0.5f).SetEase(Ease.OutCubic).OnComplete(()=>{
				offFlag.DOFade(0, 0.25f);
				Invoke("BakeOver", 2.0f);
				// bakeBreakPiece is used when assigned, otherwise bakeBreakPiece1; each stage
				// repeats this choice so all of them act on the same overlay.
				Transform bakeBreakPiece = this.bakeBreakPiece != null ? this.bakeBreakPiece : bakeBreakPiece1;
				bakeBreakPiece.GetComponent<SpriteRenderer>().DOFade(1, 2.0f);
			});
		}
	}

	void BakeOver()
	{
		AudioManager.Instance.PlaySoundEffect("Tools/bread_maker_off", 1);
		onoff.transform.DOLocalMoveY(0.712f, 0.5f).SetEase(Ease.OutCubic).OnComplete(() => {
			offFlag.DOFade(1, 0.25f);
			// Removes the piece stored by AddPieceToBake, leaving only the overlay to rise.
			Destroy(m_tempPiece.gameObject);
			Transform bakeBreakPiece = this.bakeBreakPiece != null ? this.bakeBreakPiece : bakeBreakPiece1;
			bakeBreakPiece.DOLocalMoveY(top.localPosition.y, 0.25f).OnComplete(() => {
				if (onComplete != null) {
					onComplete();
				}
			});
		});
	}

	public void AddPieceToBake(SpriteRenderer piece)
	{
		AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1);
		m_tempPiece = piece;
		// The piece loses its trigger, drag and collider components so the player can no longer
		// move it, and this object's collider is turned off too.
		GetComponent<Collider2D>().enabled = false;
		Destroy(piece.GetComponent<SpriteCollisionTriggerTool>());
		Destroy(piece.GetComponent<SpriteDrag>());
		Destroy(piece.GetComponent<Collider2D>());
		piece.sprite = breakDefault;

		Sequence s = DOTween.Sequence();
		s.Append(piece.transform.DOMove(top.position, 0.3f));
		s.Append(piece.transform.DOMove(bottom.position, 0.5f).SetDelay(0.1f));
		s.Play().OnComplete(()=>{
			if (tips) {
                tips.GetChild(1).gameObject.SetActive(true);
            }
			GetComponent<SpriteLayerInputManager>().enabled = true;
			Transform bakeBreakPiece =  this.bakeBreakPiece != null ? this.bakeBreakPiece : bakeBreakPiece1;
			bakeBreakPiece.gameObject.SetActive(true);
			// The tiny negative z places the overlay just in front of the piece, so its fade-in
			// covers it.
			bakeBreakPiece.transform.position = piece.transform.position + new Vector3(0, 0, -0.00001f);
			bakeBreakPiece.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		});
	}
}
